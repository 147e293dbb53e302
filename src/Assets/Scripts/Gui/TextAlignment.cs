/*
 * Shrinks a TextMesh's font one point at a time until the rendered text is no wider than the
 * collider, stopping at size 1. It restores the starting font size once the text would fit at that
 * size with a 0.5 margin. Start must run first to record that size.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class TextAlignment : MonoBehaviour 
{	
	private float textBoundsX;
	private float colliderBoundsX;
	private int maxFontSize;
	
	private static float COLLIDER_OFFSET_X = 0.5f;
	
	TextMesh textMesh;
	
	
	void Start()
	{	
		if(gameObject.renderer == null)
		{
			throw new UnityException("Seriously, you need add rendere");
		}
		
		textMesh = gameObject.GetComponent<TextMesh>();
		maxFontSize = textMesh.fontSize;
	}
	
	void Update()
	{		
		textBoundsX = gameObject.renderer.bounds.size.x;
		colliderBoundsX = gameObject.collider.bounds.size.x;
		
		while(textBoundsX > colliderBoundsX && textMesh.fontSize > 1)
		{
			textMesh.fontSize--;
			
			textBoundsX = gameObject.renderer.bounds.size.x;
			colliderBoundsX = gameObject.collider.bounds.size.x;
		}
		
		// Width is taken as proportional to font size. Text 2 units wide at size 20, with a
		// maximum of 40, estimates 4 units, so the size goes back to 40 only if the collider is
		// wider than 4.5.
		if(textBoundsX * maxFontSize / textMesh.fontSize < colliderBoundsX - COLLIDER_OFFSET_X)
		{
			textMesh.fontSize = maxFontSize;
		}
	}
	
}
