// Stand-in for the Unity engine (UnityEngine): not Unity, only the members that the project's code
// calls, and Engine, the frame loop that the example runs in the host's place.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;

namespace UnityEngine {
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum KeyCode { Escape }

	public class Object {
		public string name;
		internal bool destroyed;

		public static implicit operator bool(Object _o){ return _o != null && !_o.destroyed; }

		internal Object clone(){ return (Object)MemberwiseClone(); }

		public static GameObject Instantiate(GameObject _original){
			GameObject copy = _original.copy(null);
			copy.name += "(Clone)";
			copy.awake();
			return copy;
		}

		/// <summary>
		/// This stub destroys immediately: the object, its children and their components leave
		/// GameObject.Find and the scripts' lists at once. Unity instead destroys them at the end
		/// of the current frame.
		/// </summary>
		public static void Destroy(Object _o){
			GameObject go = _o as GameObject;
			if(go != null){
				foreach(Transform child in go.transform.children.ToArray()) Destroy(child.gameObject);
				foreach(Component c in go.components) c.destroyed = true;
				go.transform.destroyed = true;
				go.transform.parent = null;
				GameObject.all.Remove(go);
			}
			_o.destroyed = true;
		}

		/// <summary>The scripts of type T on objects active in the hierarchy: the host reads the scene with it.</summary>
		public static T[] FindObjectsOfType<T>() where T : Component {
			return GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
		}
	}

	public class GameObject : Object {
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		public readonly Transform transform = new Transform();
		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;

		public GameObject(string _name){
			name = _name;
			transform.gameObject = this;
			all.Add(this);
		}

		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool _value){
			activeSelf = _value;
			awake();
		}

		internal void awake(){
			foreach(MonoBehaviour m in GetComponents<MonoBehaviour>()) m.awake();
			foreach(Transform child in transform.children.ToArray()) child.gameObject.awake();
		}

		internal GameObject copy(Transform _parent){
			GameObject go = new GameObject(name){ tag = tag, activeSelf = activeSelf };
			go.transform.parent = _parent;
			foreach(Component c in components.Where(c => !c.destroyed)){
				Component k = (Component)c.clone();
				k.gameObject = go;
				go.add(k);
			}
			foreach(Transform child in transform.children) child.gameObject.copy(go.transform);
			return go;
		}

		void add(Component _c){
			components.Add(_c);
			MonoBehaviour m = _c as MonoBehaviour;
			if(m != null){
				m.awoken = m.started = false;
				Engine.behaviours.Add(m);
			}
		}

		public T AddComponent<T>() where T : Component, new() {
			T c = new T{ gameObject = this };
			add(c);
			(c as MonoBehaviour)?.awake();
			return c;
		}

		public T GetComponent<T>() where T : Component { return GetComponents<T>().FirstOrDefault(); }

		public T[] GetComponents<T>() where T : Component { return components.OfType<T>().Where(c => !c.destroyed).ToArray(); }

		public void SendMessage(string _method, SendMessageOptions _options){ SendMessage(_method, null, _options); }

		/// <summary>Calls the named method, public or private, of each script on the object.</summary>
		public void SendMessage(string _method, object _value = null, SendMessageOptions _options = SendMessageOptions.RequireReceiver){
			bool received = false;
			foreach(MonoBehaviour m in GetComponents<MonoBehaviour>()) received |= Engine.call(m, _method, _value);
			if(!received && _options == SendMessageOptions.RequireReceiver) Debug.Log("SendMessage " + _method + " has no receiver!");
		}

		public static GameObject Find(string _name){ return all.Find(g => g.name == _name && g.activeInHierarchy); }

		public static GameObject[] FindGameObjectsWithTag(string _tag){ return all.FindAll(g => g.tag == _tag && g.activeInHierarchy).ToArray(); }
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
	}

	public class Transform : Component {
		internal List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Transform parent {
			get { return parentTransform; }
			set {
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public Transform root { get { return parent == null ? this : parent.root; } }

		public Transform FindChild(string _name){ return children.Find(c => c.gameObject.name == _name); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		internal bool live { get { return awoken && enabled && !destroyed && gameObject.activeInHierarchy; } }

		internal void awake(){
			if(awoken || Engine.loading || destroyed || !gameObject.activeInHierarchy) return;
			awoken = true;
			Engine.call(this, "Awake");
		}

		/// <summary>Runs the coroutine, and those it waits for, to its end at once.</summary>
		public object StartCoroutine(IEnumerator _routine){
			// No yield waits here, so code after a yield runs inside the call that started the
			// coroutine. In Unity, each yield waits for a later frame or for the yielded
			// operation.
			while(_routine.MoveNext()){
				IEnumerator inner = _routine.Current as IEnumerator;
				if(inner != null) StartCoroutine(inner);
			}
			return null;
		}

		public void Invoke(string _method, float _delay){ InvokeRepeating(_method, _delay, 0); }

		public void InvokeRepeating(string _method, float _delay, float _rate){
			Engine.invokes.Add(new Engine.Invoked{ target = this, method = _method, due = Engine.time + _delay, rate = _rate });
		}

		public void CancelInvoke(string _method){ Engine.invokes.RemoveAll(i => i.target == this && i.method == _method); }
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60;

		public static Camera main { get { return GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled); } }
	}

	public class AudioSource : Behaviour {}

	public class NavMeshAgent : Behaviour {}

	public class WaitForEndOfFrame {}

	public static class Debug {
		/// <summary>
		/// This stub writes to standard output, where the host and tests read it. Unity writes to
		/// its console and log file instead.
		/// </summary>
		public static void Log(object _message){ Console.WriteLine(_message); }
	}

	/// <summary>Saved settings, kept in memory.</summary>
	public static class PlayerPrefs {
		static Dictionary<string, object> prefs = new Dictionary<string, object>();

		public static bool HasKey(string _key){ return prefs.ContainsKey(_key); }
		public static int GetInt(string _key){ object v; return prefs.TryGetValue(_key, out v) && v is int ? (int)v : 0; }
		public static string GetString(string _key){ object v; prefs.TryGetValue(_key, out v); return v as string ?? ""; }
		public static void SetInt(string _key, int _value){ prefs[_key] = _value; }
		public static void SetString(string _key, string _value){ prefs[_key] = _value; }
		public static void DeleteAll(){ prefs.Clear(); }
	}

	public static class Input {
		public static HashSet<KeyCode> held = new HashSet<KeyCode>();

		public static bool GetKey(KeyCode _key){ return held.Contains(_key); }
	}

	public static class QualitySettings {
		public static int level;

		public static int GetQualityLevel(){ return level; }
	}

	public static class Application {
		/// <summary>The scenes by build index, and the one asked for, which the host loads when the frame ends.</summary>
		public static string[] levelNames = {};
		public static string levelToLoad;
		public static int loadedLevel;

		public static void LoadLevel(string _name){ levelToLoad = _name; }
		public static void LoadLevel(int _index){ levelToLoad = levelNames[_index]; }
	}

	public class WWWForm {
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string _name, string _value){ fields.Add(new KeyValuePair<string, string>(_name, _value)); }
		public void AddField(string _name, int _value){ AddField(_name, _value.ToString()); }
	}

	/// <summary>Posts the form at once; text is the answer, error what went wrong.</summary>
	public class WWW {
		static readonly HttpClient client = new HttpClient();
		public readonly string text = "", error;

		/// <summary>
		/// This stub finishes the post inside the constructor. Unity's WWW runs in the background
		/// until isDone, so here a yield on it finds the answer already set.
		/// </summary>
		public WWW(string _url, WWWForm _form){
			try{
				HttpResponseMessage answer = client.PostAsync(_url, new FormUrlEncodedContent(_form.fields)).Result;
				text = answer.Content.ReadAsStringAsync().Result;
				if(!answer.IsSuccessStatusCode) error = (int)answer.StatusCode + " " + answer.ReasonPhrase;
			}catch(Exception e){
				error = e.GetBaseException().Message;
			}
		}
	}

	/// <summary>The host's loop: loads a scene, runs frames, fires what was Invoke'd when it is due.</summary>
	public static class Engine {
		internal class Invoked { public MonoBehaviour target; public string method; public double due; public float rate; }

		internal static double time;
		internal static bool loading;
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Invoked> invokes = new List<Invoked>();

		/// <summary>Takes the scene out of play and builds the next; its scripts wake once it is whole.</summary>
		public static void load(Action _build){
			foreach(GameObject g in GameObject.all.Where(g => g.transform.parent == null).ToArray()) Object.Destroy(g);
			invokes.Clear();
			behaviours.Clear();
			loading = true;
			_build();
			loading = false;
			foreach(MonoBehaviour m in behaviours.ToArray()) m.awake();
		}

		public static void frame(float _seconds){
			time += _seconds;
			behaviours.RemoveAll(m => m.destroyed);
			foreach(MonoBehaviour m in behaviours.ToArray()){
				if(m.live && !m.started){
					m.started = true;
					call(m, "Start");
				}
			}
			foreach(MonoBehaviour m in behaviours.ToArray()) if(m.live && m.started) call(m, "Update");
			Invoked due;
			while((due = invokes.Where(i => i.due <= time).OrderBy(i => i.due).FirstOrDefault()) != null){
				if(due.rate > 0 && due.target) due.due += due.rate; else invokes.Remove(due);
				if(due.target) call(due.target, due.method);
			}
		}

		/// <summary>Calls a script's method, as Unity does: what it throws is logged, and a returned IEnumerator runs as a coroutine.</summary>
		internal static bool call(MonoBehaviour _m, string _method, object _value = null){
			MethodInfo method = _m.GetType().GetMethod(_method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if(method == null) return false;
			try{
				IEnumerator routine = method.Invoke(_m, method.GetParameters().Length == 0 ? null : new[]{ _value }) as IEnumerator;
				if(routine != null) _m.StartCoroutine(routine);
			}catch(Exception e){
				Debug.Log(e.GetBaseException());
			}
			return true;
		}
	}
}
