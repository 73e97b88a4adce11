using UnityEngine;

public class BBShipController : MonoBehaviour {

	// Only the ship under input control follows the player's commands.
	public bool controlledByInput;
}
