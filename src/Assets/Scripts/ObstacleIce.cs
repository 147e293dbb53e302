/*
 * Every second DecreaseCouter call runs StartInfection, which walks down the bubble cells below
 * the crystal and freezes the first one that isn't frozen. A bubble frozen for the first time gets
 * an ObstacleIceChild that keeps its old material, and its type rises by 11 to pick the frozen
 * material. A thawed bubble is only given that material again.
 */
using UnityEngine;
using System.Collections.Generic;

// crystal: freezes the bubbles below it, one a turn, down a diagonal going right and left by turns
public class ObstacleIce : MonoBehaviour {

	public static bool isFreezed = false;
	public List<ObstacleIceChild> listOfChilds = new List<ObstacleIceChild>();
	public int counter = 2;

	private LevelGridLoader _levelGrid;
	private GamePlaySoundCintroller _sound;

	void Start () {
		_levelGrid = GameObject.Find("-MainComponents").GetComponent<LevelGridLoader>();
		_sound = GameObject.Find("-Sounds").GetComponent<GamePlaySoundCintroller>();
		if (listOfChilds.Count == 0) {
			listOfChilds.Add(GetComponent<ObstacleIceChild>());
		}
	}

	public void StartInfection () {
		for (int i = 0; ; i++) {
			// Step i probes 0.45·i below the crystal, shifted 0.25 right on odd steps and 0.25
			// left on even ones: i=1 probes (+0.25, -0.45) and i=2 probes (-0.25, -0.9).
			Collider[] tmp = Physics.OverlapSphere(transform.position + new Vector3(i == 0 ? 0 : (i % 2 == 1 ? 0.25f : -0.25f), -0.45f * i, 0), 0.01f);
			if (tmp.Length == 0 || tmp[0].tag != "bubble" || !tmp[0].GetComponent<DropTest>()) {
				return;
			}
			DropTest drop = tmp[0].GetComponent<DropTest>();
			ObstacleIceChild child = tmp[0].GetComponent<ObstacleIceChild>();
			// An unfrozen bubble whose type is above 5 ends the walk without freezing anything.
			if (child == null && drop.BUBLE_TYPE > 5) {
				return;
			}
			if (child == null || !child.isActive) {
				if (child == null) {
					child = tmp[0].gameObject.AddComponent<ObstacleIceChild>();
					child.lastMaterial = tmp[0].renderer.sharedMaterial;
					child.infectedParent = this;
					child.left = i % 2 == 0;
					drop.BUBLE_TYPE += 11;
					drop.haveIce = true;
					listOfChilds.Add(child);
				}
				tmp[0].renderer.sharedMaterial = _levelGrid.BubblesMaterialsTemplate[drop.BUBLE_TYPE];
				child.isActive = true;
				isFreezed = true;
				_sound.PlayCrystalSound();
				return;
			}
		}
	}

	public void DecreaseCouter () {
		counter--;
		if (counter <= 0) {
			counter = 2;
			StartInfection();
		}
	}
}
