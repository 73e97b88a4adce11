// Stand-in for the water renderer on "BBUnityWater": it draws nothing and keeps the mode that
// setWaterMode sends it (0 simple, 1 reflective, 2 refractive, the mode the water starts in).
using UnityEngine;

public class Water : MonoBehaviour {
	public int waterMode = 2;

	void setWaterMode(int _mode){ waterMode = _mode; }
}
