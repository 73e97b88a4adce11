// Stand-in for NGUI and its HUD Text add-on: only the members that the project's code calls. It draws nothing.
using System.Collections.Generic;
using UnityEngine;

public class UILabel : MonoBehaviour {
	public string text = "";
}

public class UIRoot : MonoBehaviour {
	public enum Scaling { Flexible, Constrained, ConstrainedOnMobiles }

	public Scaling scalingStyle;
}

public class UISlider : MonoBehaviour {
	public List<EventDelegate> onChange = new List<EventDelegate>();
	float current;

	/// <summary>Moving the slider runs onChange.</summary>
	public float value {
		get { return current; }
		set {
			current = value;
			foreach(EventDelegate d in onChange.ToArray()) d.Execute();
		}
	}
}

public class EventDelegate {
	public delegate void Callback();

	Callback callback;

	public static void Add(List<EventDelegate> _list, Callback _callback){ _list.Add(new EventDelegate{ callback = _callback }); }

	public void Execute(){ callback(); }
}

public class HUDRoot : MonoBehaviour {}
