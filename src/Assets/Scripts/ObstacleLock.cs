/*
 * LockNeightbors marks as obstacles the bubbles in the six hexagonal neighbour cells: 0.5 to
 * either side, and 0.25 across by 0.45 up or down. It remembers them, and UnlockNeightbors clears
 * the mark on those still alive and forgets them all.
 */
using UnityEngine;
using System.Collections.Generic;

// lock: holds the bubbles around it as obstacles until it is unlocked
public class ObstacleLock : MonoBehaviour {

	private List<DropTest> lockedNeightbors = new List<DropTest>();

	public void LockNeightbors () {
		Vector3 p = transform.position;
		Vector3[] neightborsOfCollider = { new Vector3(p.x + 0.5f, p.y, p.z), new Vector3(p.x - 0.5f, p.y, p.z), new Vector3(p.x + 0.25f, p.y + 0.45f, p.z), new Vector3(p.x + 0.25f, p.y - 0.45f, p.z), new Vector3(p.x - 0.25f, p.y + 0.45f, p.z), new Vector3(p.x - 0.25f, p.y - 0.45f, p.z) };
		foreach (Vector3 v in neightborsOfCollider) {
			Collider[] tmp = Physics.OverlapSphere(v, 0.01f);
			if (tmp.Length > 0 && tmp[0].GetComponent<DropTest>()) {
				tmp[0].GetComponent<DropTest>().isObstacle = true;
				lockedNeightbors.Add(tmp[0].GetComponent<DropTest>());
			}
		}
	}

	public void UnlockNeightbors () {
		foreach (DropTest drop in lockedNeightbors) {
			// A popped neighbour is skipped, since a destroyed object compares as false.
			if (drop) {
				drop.isObstacle = false;
			}
		}
		lockedNeightbors.Clear();
		GameObject.Find("-Sounds").GetComponent<GamePlaySoundCintroller>().PlayUnlockSound();
	}
}
