using UnityEngine;

// a frozen bubble (or the crystal itself): thaws back to its own material
public class ObstacleIceChild : MonoBehaviour {

	public bool isActive = false;
	public Material lastMaterial;
	public ObstacleIce infectedParent;
	public bool left = false;

	// thaws when a bubble beside it pops; the crystal freezes it again on its turn
	public void RestartTmp () {
		if (isActive) {
			isActive = false;
			renderer.sharedMaterial = lastMaterial;
			GameObject.Find("-Sounds").GetComponent<GamePlaySoundCintroller>().PlayUnfreezeSound();
		}
	}

	// thawed by the burst helper: leaves the crystal's chain
	public void Restart () {
		RestartTmp();
		if (infectedParent) {
			infectedParent.listOfChilds.Remove(this);
		}
	}
}
