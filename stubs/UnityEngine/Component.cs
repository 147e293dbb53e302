// Part of the engine stand-in for Unity (UnityEngine.Component), not Unity's code.
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject _gameObject;

		public GameObject gameObject { get { return _gameObject; } }
		public Transform transform { get { return _gameObject.transform; } }
		public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }

		// The Unity 4 shortcuts: the object's component of that kind, or null.
		public Renderer renderer { get { return _gameObject.renderer; } }
		public Collider collider { get { return _gameObject.collider; } }
		public Rigidbody rigidbody { get { return _gameObject.rigidbody; } }
		public Animation animation { get { return _gameObject.animation; } }
		public AudioSource audio { get { return _gameObject.audio; } }

		public T GetComponent<T>() where T : Component { return _gameObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component { return _gameObject.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName, object value) { _gameObject.SendMessage(methodName, value); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { _gameObject.BroadcastMessage(methodName, parameter, options); }
		public void SendMessageUpwards(string methodName, object value) { _gameObject.SendMessageUpwards(methodName, value); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { _gameObject.SendMessageUpwards(methodName, value, options); }

		internal override void DestroyNow()
		{
			if (destroyed || _gameObject == null) return;
			if (this is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + name + "'.");
				return;
			}
			if (this is Behaviour) ((Behaviour)this).Disable();
			Unload();
			RemoveRef(_gameObject.components, this);
		}

		// The last step of destroying: OnDestroy for a behaviour that woke, then the component is gone.
		internal virtual void Unload() { destroyed = true; }
	}
}
