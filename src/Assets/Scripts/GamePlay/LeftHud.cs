/*
 * Toggles the left panel per click: with _stan 1 a click plays lPanelOut and arrodDown and sets 0,
 * with 0 it plays the in clips and sets 1; reverse swaps the clips.
 */
using UnityEngine;

public class LeftHud : MonoBehaviour
{
	private int _stan;
	public Animation hud_animation;
	public Animation arrowAnimation;
	public bool reverse;

	private void Start()
	{
		_stan = 1;
	}

	private void OnMouseDown()
	{
		if (_stan == 0)
		{
			_stan = 1;
			if (!reverse)
			{
				hud_animation.CrossFade("lPanelIn");
				arrowAnimation.Play("arrodUp");
			}
			else
			{
				hud_animation.CrossFade("lPanelOut");
				arrowAnimation.Play("arrodDown");
			}
		}
		else if (_stan == 1)
		{
			_stan = 0;
			if (!reverse)
			{
				hud_animation.CrossFade("lPanelOut");
				arrowAnimation.Play("arrodDown");
			}
			else
			{
				hud_animation.CrossFade("lPanelIn");
				arrowAnimation.Play("arrodUp");
			}
		}
	}
}
