/*
 * Holds only an initial level name, "Bootstrap" by default, and a disable flag; it has no
 * behaviour of its own.
 */
using UnityEngine;

public class RefreshGame : MonoBehaviour
{
	public string initLevel = "Bootstrap";
	public bool disable;
}
