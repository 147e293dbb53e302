// Part of the engine stand-in for Unity (UnityEngine.TextMesh): keeps the text; its renderer's bounds follow text and font size.
namespace UnityEngine
{
	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public int fontSize { get; set; }

		// Lines are a tenth of the font size high, characters half as wide.
		internal Vector3 size
		{
			get
			{
				string[] lines = (text ?? "").Split('\n');
				int longest = 0;
				foreach (string line in lines)
					longest = Mathf.Max(longest, line.Length);
				float lineHeight = Mathf.Max(fontSize, 0) * 0.1f;
				return new Vector3(longest * lineHeight * 0.5f, lines.Length * lineHeight, 0f);
			}
		}
	}
}
