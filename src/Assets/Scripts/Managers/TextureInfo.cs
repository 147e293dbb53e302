using UnityEngine;

// where a sprite lies in its atlas, in texture coordinates
public struct TextureInfo
{
	public string atlasName;
	public Vector2 position;
	public Vector2 size;
	public bool rotated;
	public bool trimmed;
}
