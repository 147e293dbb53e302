using UnityEngine;

// an infected bubble (or the source itself); lastMaterial is put back when it is cured
public class ObstacleInfectChild : MonoBehaviour {

	public bool isVisited = false;
	public Material lastMaterial;
	public ObstacleInfect infectedParent;
}
