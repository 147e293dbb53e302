// Part of the engine stand-in for Unity (UnityEngine.Material, Shader, Texture, Texture2D, Mesh): blank placeholders that keep their values.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		/// <summary>
		/// Only the width and height are kept here, whereas Unity's constructor also creates an
		/// RGBA32 texture with mipmaps whose pixels can be read and written.
		/// </summary>
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Mesh : Object
	{
		public Vector2[] uv { get; set; }
	}

	public class Material : Object
	{
		private Dictionary<string, Color> _colors = new Dictionary<string, Color>();

		internal Renderer owner;

		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureScale { get; set; } = new Vector2(1f, 1f);

		internal Material()
		{
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			mainTexture = source.mainTexture;
			mainTextureScale = source.mainTextureScale;
			_colors = new Dictionary<string, Color>(source._colors);
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public void SetColor(string propertyName, Color value)
		{
			_colors[propertyName] = value;
		}

		public Color GetColor(string propertyName)
		{
			Color value;
			return _colors.TryGetValue(propertyName, out value) ? value : Color.white;
		}
	}
}
