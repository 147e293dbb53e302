/*
 * Spawns the destroy-effect prefab at this object's position and rotation when called.
 */
using UnityEngine;

public class FxControler : MonoBehaviour
{
    public GameObject _destroyEffect;
    public GameObject ScoreFx;
	public static bool isQuitting = false;
	
	public void CreateDestroyExplosion()
	{
		Instantiate(_destroyEffect,transform.position, transform.rotation);
	}
}
