/*
 * Sets each idle clip's speed at Start; PlayIdleUpAnimation crossfades to lPanelOutIdle,
 * PlayIdleDownAnimation to lPanelIdle.
 */
using UnityEngine;

public class LeftHudAnimationControl : MonoBehaviour
{
	public float idleSpeedIn = 1f;

	public float idleSpeedOut = 1f;

	private void Start()
	{
		animation["lPanelIdle"].speed = idleSpeedIn;
		animation["lPanelOutIdle"].speed = idleSpeedOut;
	}

	public void PlayIdleUpAnimation()
	{
		animation.CrossFade("lPanelOutIdle");
	}

	public void PlayIdleDownAnimation()
	{
		animation.CrossFade("lPanelIdle");
	}
}
