/*
 * Reads JSON atlas descriptors from Resources into one table of sprite rectangles, keyed by frame
 * name, in 0–1 texture space. It then writes those rectangles as mesh UVs. ApplySprite loads its
 * atlas on demand, and an atlas path already seen is not parsed again. Sprite names share one
 * table across all atlases. ClearAll forgets everything, so the next ApplySprite reparses.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using MiniJSON;

public class AtlasManager : Singleton<AtlasManager>
{	
	private Dictionary<string, TextureInfo> _texturesDetails = new Dictionary<string, TextureInfo>();
	private Dictionary<string, bool> _atlasesDetails = new Dictionary<string, bool>();
	
	public void AddAtlas(string atlasPath)
	{
		if(!_atlasesDetails.ContainsKey(atlasPath))
		{	
			TextAsset json = Resources.Load(atlasPath, typeof(TextAsset)) as TextAsset;
			
			string jsonData = json.text;
			
			_atlasesDetails.Add(atlasPath, true);

			Hashtable atlasJson = new Hashtable(Json.Deserialize(jsonData) as IDictionary);

			IDictionary frames = (IDictionary)atlasJson["frames"];

			IDictionary meta = (IDictionary)atlasJson["meta"];
			// Only the atlas width is read, and both axes are divided by it below, so positions
			// and sizes are normalised by the width alone.
			float metaSize = float.Parse(((IDictionary)meta["size"])["w"].ToString());

			IDictionary frame;

			TextureInfo textureInfo;

			float x;
			float y;
			float width;
			float height;

			foreach(DictionaryEntry entry in frames)
			{
				textureInfo = new TextureInfo();

				frame = (IDictionary)((IDictionary)entry.Value)["frame"];

				x = float.Parse(frame["x"].ToString());
 				y = float.Parse(frame["y"].ToString());
				width = float.Parse(frame["w"].ToString());
				height = float.Parse(frame["h"].ToString());

				textureInfo.atlasName = atlasPath;
				// In a 1024-wide atlas, a frame at (256, 128) sized 64×64 gives position (0.25,
				// 0.125) and size (0.0625, 0.0625).
				textureInfo.position = new Vector2(x / metaSize, y / metaSize);
				textureInfo.size = new Vector2(width / metaSize, height / metaSize);
				textureInfo.rotated = (bool)((IDictionary)entry.Value)["rotated"];
				textureInfo.trimmed = (bool)((IDictionary)entry.Value)["trimmed"];

				// Dictionary.Add throws if the same frame name appears again, whether in this
				// atlas or one loaded earlier.
				_texturesDetails.Add(entry.Key.ToString(), textureInfo); 
			}
			
			// The parsed data is now held in the dictionaries, which lets the loaded text asset be
			// released.
			Resources.UnloadUnusedAssets();
		}
	}
	
	public void removeAtlas(string atlasPath)
	{
		
	}
	
	
	public void ApplySprite(string atlasPath, string spriteName, Mesh mesh)
	{
		AddAtlas(atlasPath);
		
		TextureInfo textureInfo;
		
		Vector2[] uvMap = new Vector2[4];
		
		if(_texturesDetails.TryGetValue(spriteName, out textureInfo) == true)
		{
			
			// Y values are negated because atlas y grows downward. Indices 0, 1, 3 and 2 hold the
			// top-left, top-right, bottom-right and bottom-left corners, so the mesh's vertices
			// must follow that order.
			uvMap[0] = new Vector2(textureInfo.position.x, -textureInfo.position.y);
			uvMap[1] = new Vector2(textureInfo.position.x + textureInfo.size.x, -textureInfo.position.y);
			uvMap[3] = new Vector2(textureInfo.position.x + textureInfo.size.x, -(textureInfo.position.y + textureInfo.size.y));
			uvMap[2] = new Vector2(textureInfo.position.x, -(textureInfo.position.y + textureInfo.size.y));	
			
			mesh.uv = uvMap;
		}
		else
		{
			throw new UnityException("Sprite with such name does not exist in current atlasses");
		}
	}
	
	public void ClearAll()
	{
		_texturesDetails.Clear();
		_atlasesDetails.Clear();
	}
	
}
