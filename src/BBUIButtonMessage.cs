using UnityEngine;

public class BBUIButtonMessage : MonoBehaviour {

	public GameObject target;
	public string functionName;

	// A tap sends functionName to the target with the button's own object.
	void OnClick(){
		if(target){
			target.SendMessage(functionName,gameObject,SendMessageOptions.DontRequireReceiver);
		}
	}

	public void setNewTarget(GameObject _target){
		target = _target;
	}
}
