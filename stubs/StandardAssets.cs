// Stand-in for Unity's Standard Assets: the cross-platform input and the camera's follow script, only
// the members that the project's code calls, and SetButtonDown/SetButtonUp for the host.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput {
	public static class CrossPlatformInputManager {
		static HashSet<string> down = new HashSet<string>();

		public static bool GetButtonDown(string _name){ return down.Contains(_name); }
		public static void SetButtonDown(string _name){ down.Add(_name); }
		public static void SetButtonUp(string _name){ down.Remove(_name); }
	}
}

namespace UnityStandardAssets.Utility {
	public class SmoothFollow : MonoBehaviour {
		public Transform target;
	}
}
