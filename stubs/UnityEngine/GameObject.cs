// Part of the engine stand-in for Unity (UnityEngine.GameObject), not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Holds a scene object's components and child tree and answers lookups, messages, activation
	/// and destruction over that tree.
	/// </summary>
	public sealed class GameObject : Object
	{
		// Scene objects in creation order; prefab assets (Resources) are not in it.
		internal static readonly List<GameObject> all = new List<GameObject>();

		internal readonly List<Component> components = new List<Component>();
		internal bool asset, keepOnLoad;
		internal bool _activeSelf = true;
		string _tag = "Untagged";
		Transform _transform;

		/// <summary>
		/// This is a plain field with no range check, so any int is kept; Unity rejects a layer
		/// outside 0 to 31.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			this.asset = asset;
			_transform = new Transform();
			_transform._gameObject = this;
			components.Add(_transform);
			if (!asset) all.Add(this);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }

		/// <summary>
		/// The setter takes any string, while Unity refuses a tag that is not defined in the
		/// project.
		/// </summary>
		public string tag { get { return _tag; } set { _tag = value; } }

		// The Unity 4 shortcuts: this object's component of that kind, or null.
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

		public bool activeSelf { get { return _activeSelf; } }
		public bool activeInHierarchy
		{
			get { return _activeSelf && (_transform._parent == null || _transform._parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			_activeSelf = value;
			RefreshTree();
		}

		// Brings every behaviour below this object in line with its active state (Awake, OnEnable, OnDisable).
		internal void RefreshTree()
		{
			if (asset || destroyed) return;
			foreach (Component c in components.ToArray())
				if (c is Behaviour) ((Behaviour)c).Refresh();
			foreach (Transform child in _transform.children.ToArray()) child.gameObject.RefreshTree();
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (c is Behaviour) ((Behaviour)c).Refresh();
			return c;
		}

		internal void Attach(Component c)
		{
			c._gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour && !asset) MonoBehaviour.all.Add((MonoBehaviour)c);
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				if (c.GetType().Name == type && !c.destroyed) return c;
			return null;
		}
		public T[] GetComponents<T>() where T : Component { return (T[])GetComponents(typeof(T)); }
		public Component[] GetComponents(Type type)
		{
			List<Component> found = new List<Component>();
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
			return ToArray(found, type);
		}

		public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }
		public Component GetComponentInChildren(Type type)
		{
			if (!activeInHierarchy) return null;
			Component c = GetComponent(type);
			if (c != null) return c;
			foreach (Transform child in _transform.children)
			{
				c = child.gameObject.GetComponentInChildren(type);
				if (c != null) return c;
			}
			return null;
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
		{
			return (T[])GetComponentsInChildren(typeof(T), includeInactive);
		}
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Component> found = new List<Component>();
			CollectInChildren(type, includeInactive, found);
			return ToArray(found, type);
		}
		void CollectInChildren(Type type, bool includeInactive, List<Component> found)
		{
			if (!includeInactive && !activeInHierarchy) return;
			found.AddRange(GetComponents(type));
			foreach (Transform child in _transform.children) child.gameObject.CollectInChildren(type, includeInactive, found);
		}

		static Component[] ToArray(List<Component> found, Type type)
		{
			Component[] result = (Component[])Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) result[i] = found[i];
			return result;
		}

		// Active objects by name; a name with '/' is a path from a root object.
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string path = name.TrimStart('/');
				int slash = path.IndexOf('/');
				string rootName = slash < 0 ? path : path.Substring(0, slash);
				foreach (GameObject go in all)
				{
					if (go.destroyed || go._transform._parent != null || go.name != rootName) continue;
					Transform t = slash < 0 ? go._transform : go._transform.Find(path.Substring(slash + 1));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			foreach (GameObject go in all)
				if (!go.destroyed && go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			GameObject[] found = FindGameObjectsWithTag(tag);
			return found.Length > 0 ? found[0] : null;
		}
		/// <summary>
		/// A tag that no object uses gives an empty array here, whereas Unity throws for a tag that
		/// is not defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in all)
				if (!go.destroyed && go._tag == tag && go.activeInHierarchy) found.Add(go);
			return found.ToArray();
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Messages.Deliver(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			if (!Broadcast(methodName, parameter) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
		bool Broadcast(string methodName, object parameter)
		{
			bool received = Messages.Deliver(this, methodName, parameter);
			foreach (Transform child in _transform.children.ToArray())
				received |= child.gameObject.Broadcast(methodName, parameter);
			return received;
		}

		public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			for (Transform t = _transform; t != null; t = t._parent)
				received |= Messages.Deliver(t.gameObject, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		internal override void DestroyNow()
		{
			if (destroyed) return;
			foreach (Component c in components.ToArray())
				if (c is Behaviour) ((Behaviour)c).Disable();
			foreach (Transform child in _transform.children.ToArray()) child.gameObject.DestroyNow();
			foreach (Component c in components.ToArray()) c.Unload();
			components.Clear();
			if (_transform._parent != null) RemoveRef(_transform._parent.children, _transform);
			destroyed = true;
			RemoveRef(all, this);
		}
	}
}
