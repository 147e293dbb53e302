// Part of the engine stand-in for Unity (UnityEngine.Renderer, MeshRenderer, LineRenderer): draws nothing, keeps what the scripts set and read.
namespace UnityEngine
{
	public class Renderer : Component
	{
		private Material _sharedMaterial;

		public bool enabled { get; set; } = true;

		public Material sharedMaterial
		{
			get
			{
				if (_sharedMaterial == null)
					_sharedMaterial = new Material { name = "Default-Material" };
				return _sharedMaterial;
			}
			set { _sharedMaterial = value; }
		}

		// As in Unity: the first read gives this renderer its own copy, named "<name> (Instance)".
		public Material material
		{
			get
			{
				Material shared = sharedMaterial;
				if (shared.owner != this)
				{
					_sharedMaterial = new Material(shared) { name = shared.name + " (Instance)", owner = this };
				}
				return _sharedMaterial;
			}
			set { _sharedMaterial = value; }
		}

		// A unit quad scaled by the transform; a text mesh's size follows its text and font size.
		public Bounds bounds
		{
			get
			{
				TextMesh text = GetComponent<TextMesh>();
				Vector3 size = text != null ? text.size : Vector3.one;
				Vector3 scale = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(size.x * Mathf.Abs(scale.x), size.y * Mathf.Abs(scale.y), size.z * Mathf.Abs(scale.z)));
			}
		}

		public bool isVisible
		{
			get
			{
				if (!enabled || !gameObject.activeInHierarchy)
					return false;
				Bounds b = bounds;
				foreach (Camera camera in Camera.allCameras)
				{
					if (camera.Sees(b))
						return true;
				}
				return false;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class LineRenderer : Renderer
	{
		private Vector3[] _positions = new Vector3[2];

		public void SetVertexCount(int count)
		{
			System.Array.Resize(ref _positions, count);
		}

		// Unity reports an index past the vertex count and draws on; so does this.
		public void SetPosition(int index, Vector3 position)
		{
			if (index >= 0 && index < _positions.Length)
				_positions[index] = position;
			else
				Debug.LogError("LineRenderer.SetPosition index out of bounds!");
		}
	}
}
