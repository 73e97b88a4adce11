using UnityEngine;

public class BBStaticVariable {

	// The mission chosen in the main menu. Until then it is group 1, level 1.
	public static int currentLevelGroupMission = 1;
	public static int currentLevelMission = 1;

	// Handed on by the level's BBPlayerListController when the level starts.
	public static float f_cannonBallEnemyApplyDamage;
	public static float f_cannonBallPlayerApplyDamage;
	public static float f_pirateShipVelocity;

	public static string getLevelInfo(int _group,int _level){
		return "Group "+_group.ToString()+" - Level "+_level.ToString()+"\n";
	}

	public static void BBLoadlevel(string _name){
		Application.LoadLevel(_name);
	}
}
