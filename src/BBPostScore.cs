/*
 * Sends a score to url as a form with the saved PlayerNickName and a table name, then logs either
 * the server's answer or its error.
 */
using UnityEngine;
using System.Collections;

public class BBPostScore : MonoBehaviour {

	// The score server's address, set in the scene.
	public string url;

	public IEnumerator postScoreMessage(int _score,string _table){
		WWWForm form = new WWWForm();
		form.AddField("name",PlayerPrefs.GetString("PlayerNickName"));
		form.AddField("score",_score);
		form.AddField("table",_table);
		WWW www = new WWW(url,form);
		yield return www;
		if(string.IsNullOrEmpty(www.error)){
			Debug.Log("[BBPostScore] "+www.text);
		}else{
			Debug.Log("[BBPostScore] error : "+www.error);
		}
	}
}
