/*
 * Loads a texture from Resources into the renderer's material. This happens in Awake and again in
 * every OnEnable while isAutoApply is set, so the first activation applies it twice. The path is
 * the root, then the device graphic prefix only when multi-resolution is on and the prefix is
 * non-empty, then the optional sub-path, then the name.
 */
using UnityEngine;

public class SingleSprite : MonoBehaviour 
{	
	public string assetRoot = "Graphics";
	public string assetPath = string.Empty;
	public string assetName;
	
	public bool isMultiResolutionSupport = false;
	public bool isAutoApply = true;
	
	protected Renderer _renderer;
	private string _cachedPath;
	
	void Awake()
	{	
		_renderer = gameObject.renderer;
		
		if(_renderer == null)
		{
			throw new UnityException("Need renderer for object");
		}
		
		if(isAutoApply == true)
		{
			Apply();
		}
	}
	
	public virtual void Apply()
	{
		string path = createPath(assetName);
		
		Texture2D texture = Resources.Load(path, typeof(Texture2D)) as Texture2D;
		
		// When no texture is found at the path, the current texture stays, without an error.
		if(texture != null)
		{
			_renderer.material.mainTexture = texture;
		}
	}
	
	void OnEnable()
	{
		if(isAutoApply == true)
		{
			Apply();
		}
	}
	
	protected string createPath(string fileName)
	{	
		string path = assetRoot;
		
		if(isMultiResolutionSupport == true && DeviceSupportInfo.GraphicPrefix != string.Empty)
		{
			path += "/" + DeviceSupportInfo.GraphicPrefix;			
		}
		
		if(assetPath != string.Empty)
		{
			path += "/" + assetPath;
		}
		
		// With root "Graphics", an empty assetPath and multi-resolution off, name "bg" gives
		// Graphics/bg.
		return path + "/" + fileName;
	}
}
