// Stand-in for the Unity engine, written from the scripts' calls: objects, components and the
// transform hierarchy. Not Unity's code; only the members the scripts, the start and the tests use.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		public virtual string name { get; set; }
		
		/// <summary>
		/// Only a null reference is false here; in Unity a destroyed object also tests false.
		/// </summary>
		public static implicit operator bool(Object obj) {
			return (object)obj != null;
		}
	}
	
	public class GameObject : Object {
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		
		private bool m_active = true;
		
		public string tag { get; set; } = "Untagged";
		public Transform transform { get; private set; }
		
		public GameObject(string name) {
			this.name = name;
			all.Add(this);
			transform = AddComponent<Transform>();
		}
		
		public bool activeInHierarchy {
			get { return m_active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		
		/// <summary>
		/// Only a flag is set; Unity also sends OnEnable or OnDisable to the object's scripts.
		/// </summary>
		public void SetActive(bool value) {
			m_active = value;
		}
		
		// Awake is sent as soon as the component is added.
		public T AddComponent<T>() where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			MonoBehaviour script = component as MonoBehaviour;
			if(script != null) {
				Engine.behaviours.Add(script);
				Engine.Send(script, "Awake");
			}
			return component;
		}
		
		public T GetComponent<T>() where T : Component {
			foreach(Component component in components) {
				if(component is T) {
					return (T)component;
				}
			}
			return null;
		}
		
		public bool CompareTag(string tag) {
			return this.tag == tag;
		}
		
		/// <summary>
		/// If no script has the method, nothing happens; Unity's SendMessage by default logs an
		/// error when a message has no receiver.
		/// </summary>
		public void SendMessage(string methodName, object value) {
			foreach(Component component in components.ToArray()) {
				if(component is MonoBehaviour) {
					Engine.Send(component, methodName, value);
				}
			}
		}
		
		// Like Unity, finds active objects only.
		public static GameObject Find(string name) {
			return all.Find(go => go.name == name && go.activeInHierarchy);
		}
	}
	
	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		
		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}
		public Transform transform {
			get { return gameObject.transform; }
		}
		public Collider collider {
			get { return GetComponent<Collider>(); }
		}
		public Rigidbody rigidbody {
			get { return GetComponent<Rigidbody>(); }
		}
		public Renderer renderer {
			get { return GetComponent<Renderer>(); }
		}
		public Camera camera {
			get { return GetComponent<Camera>(); }
		}
		
		public T GetComponent<T>() where T : Component {
			return gameObject.GetComponent<T>();
		}
		
		public bool CompareTag(string tag) {
			return gameObject.CompareTag(tag);
		}
	}
	
	public class Behaviour : Component {
		public bool enabled { get; set; } = true;
	}
	
	public class MonoBehaviour : Behaviour {
	}
	
	// A child moves with its parent; rotation is only stored.
	public class Transform : Component, IEnumerable {
		private Transform m_parent;
		private readonly List<Transform> m_children = new List<Transform>();
		
		public Vector3 localPosition { get; set; }
		public Quaternion rotation { get; set; } = Quaternion.identity;
		
		public Vector3 position {
			get { return m_parent == null ? localPosition : m_parent.position + localPosition; }
			set { localPosition = m_parent == null ? value : value - m_parent.position; }
		}
		
		// Setting the parent keeps the world position.
		public Transform parent {
			get { return m_parent; }
			set {
				Vector3 worldPosition = position;
				if(m_parent != null) {
					m_parent.m_children.Remove(this);
				}
				m_parent = value;
				if(value != null) {
					value.m_children.Add(this);
				}
				position = worldPosition;
			}
		}
		
		/// <summary>
		/// Matches the names of direct children only; Unity's Find also accepts a path split by
		/// slashes.
		/// </summary>
		public Transform Find(string name) {
			return m_children.Find(child => child.name == name);
		}
		
		public IEnumerator GetEnumerator() {
			return m_children.GetEnumerator();
		}
	}
}
