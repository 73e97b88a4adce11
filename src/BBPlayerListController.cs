using UnityEngine;

public class BBPlayerListController : MonoBehaviour {

	// The level's fleet and damages, as the scene sets them.
	public GameObject[] playerShips;
	public float pirateCannonApplyDamage;
	public float playerCannonApplyDamage;
	public float pirateShipVelocity;
}
