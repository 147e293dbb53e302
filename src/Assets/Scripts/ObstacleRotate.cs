/*
 * Turns the six hexagonal-grid neighbours of this obstacle one slot clockwise around it.
 * RotateNeightbors finds the object at each of six points around the obstacle and gives it the
 * next point as its target. It then plays the rotate animation and sets changePosidion. While that
 * flag holds, Update eases the objects toward their targets, keeps shooting frozen and stops the
 * scroll. CheckFreeBubbles snaps them into place after 0.15 s, re-enables their colliders and
 * unfreezes shooting. About 0.35 s later it resets the DropTest entries queued in PlayerControler.
 */
using UnityEngine;
using System.Collections;

public class ObstacleRotate : MonoBehaviour {

	private GamePlaySoundCintroller _sound;

	private bool isActive=true;
	private GameObject[] neightbors=new GameObject[6];
	private Vector3[] neightborsOfCollider=new Vector3[6];
	Collider[] tmp;

	private switchPositions[] Targets=new switchPositions[6];

	private struct switchPositions{
		public GameObject _object;
		public Vector3 _position;
	}

	private bool changePosidion=false;
	private LevelControl _levelControl;
	// Use this for initialization
	void Start () {
		_sound=GameObject.Find("-Sounds").GetComponent<GamePlaySoundCintroller>();
		_levelControl=GameObject.Find("-MainComponents").GetComponent<LevelControl>();
	}
	
	public void RotateNeightbors(){

	
		// Acts only below y = 0 and ignores calls while a rotation is still running.
		if (transform.position.y<0 && isActive) {
			if(!changePosidion){
				_sound.PlayRotateSound();
				// A fresh array, so slots where nothing is found keep a null _object and are
				// skipped later.
				Targets=new switchPositions[6];
				PlayerControler.freezeShoot=true;
				_levelControl.StopActualScroll();
				// Slots in order: right, lower right, lower left, left, upper left, upper right.
				neightborsOfCollider [0] = new Vector3 (transform.position.x + 0.5f, transform.position.y, transform.position.z);
				neightborsOfCollider [1] = new Vector3 (transform.position.x + 0.25f, transform.position.y - 0.45f, transform.position.z);
				neightborsOfCollider [2] = new Vector3 (transform.position.x - 0.25f, transform.position.y - 0.45f, transform.position.z);
				neightborsOfCollider [3] = new Vector3 (transform.position.x - 0.5f, transform.position.y, transform.position.z);
				neightborsOfCollider [4] = new Vector3 (transform.position.x - 0.25f, transform.position.y + 0.45f, transform.position.z);
				neightborsOfCollider [5] = new Vector3 (transform.position.x + 0.25f, transform.position.y + 0.45f, transform.position.z);
				for (int i = 0; i < 6; i++) {
					// The tiny radius only catches a collider covering the exact point; the first
					// hit is the one moved.
					tmp=Physics.OverlapSphere(neightborsOfCollider[i],0.001f);
					if(tmp.Length>0){
						// Example: the object at slot 5 (upper right) wraps around to slot 0
						// (right).
						int next=i+1;
						if(next== 6 ){next=0;}
						Targets[i]._object=tmp[0].gameObject;
						Targets[i]._position=neightborsOfCollider[next];
					}
				}
				animation.Play("rotate");
				changePosidion=true;
				StartCoroutine(CheckFreeBubbles());
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(changePosidion){
			_levelControl.StopActualScroll();
			for (int i = 0; i < 6; i++) {
				if(Targets[i]._object){
					// At 60 fps the factor is about 0.17 per frame, so the move eases out before
					// the snap in CheckFreeBubbles.
					Targets[i]._object.transform.position=Vector3.Slerp(Targets[i]._object.transform.position, Targets[i]._position, Time.deltaTime*10);
				}
			}
			PlayerControler.freezeShoot=true;
		}
	}

	IEnumerator CheckFreeBubbles(){
		PlayerControler.freezeShoot=true;
		yield return new WaitForSeconds(0.15f);
		changePosidion=false;
		for (int i = 0; i < 6; i++) {
			if(Targets[i]._object){
					Targets[i]._object.transform.position=Targets[i]._position;
					Targets[i]._object.collider.enabled=true;
			}
		}
		PlayerControler.freezeShoot=false;
		yield return new WaitForSeconds(0.35f);
		foreach (DropTest item in PlayerControler.DropTestToResetList) {
			item.isChecked=false;
		}
		PlayerControler.DropTestToResetList.Clear();
	}

}
