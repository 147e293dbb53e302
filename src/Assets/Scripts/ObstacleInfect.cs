/*
 * Each StartInfection call picks a random start, either the source or one of its infected bubbles,
 * and a random neighbour direction. It infects the bubble found there if that bubble is plain
 * (type below 6) and not yet infected. Every draw, whether it infects or not, uses one of
 * tryCounter's tries, and nothing here gives them back.
 */
using UnityEngine;
using System.Collections.Generic;

// infection source: each turn infects one plain bubble beside it or beside a bubble it has infected
public class ObstacleInfect : MonoBehaviour {

	public List<ObstacleInfectChild> listOfChilds = new List<ObstacleInfectChild>();
	public int tryCounter = 12;

	private Vector3[] directions = { new Vector3(0.5f, 0, 0), new Vector3(0.25f, -0.45f, 0), new Vector3(-0.25f, -0.45f, 0), new Vector3(-0.5f, 0, 0) };

	public void StartInfection () {
		while (tryCounter > 0) {
			tryCounter--;
			Transform from = transform;
			// The upper bound is exclusive, so an index equal to Count picks the source itself. A
			// destroyed child also falls back to the source.
			int index = Random.Range(0, listOfChilds.Count + 1);
			if (index < listOfChilds.Count && listOfChilds[index]) {
				from = listOfChilds[index].transform;
			}
			Collider[] tmp = Physics.OverlapSphere(from.position + directions[Random.Range(0, 4)], 0.01f);
			if (tmp.Length > 0 && tmp[0].tag == "bubble" && tmp[0].GetComponent<DropTest>() && tmp[0].GetComponent<DropTest>().BUBLE_TYPE < 6 && !tmp[0].GetComponent<ObstacleInfectChild>()) {
				Infect(tmp[0].gameObject);
				return;
			}
		}
	}

	void Infect (GameObject bubble) {
		ObstacleInfectChild child = GameObject.Find("-MainComponents").GetComponent<LevelGridLoader>().InfectBubble(bubble, bubble.renderer.sharedMaterial);
		child.infectedParent = this;
		child.isVisited = true;
		listOfChilds.Add(child);
		bubble.GetComponent<DropTest>().BUBLE_TYPE += 33;
		LevelGridLoader.STATISTIC_INFECT++;
		GameObject.Find("-Sounds").GetComponent<GamePlaySoundCintroller>().PlayInfectionSound();
	}
}
