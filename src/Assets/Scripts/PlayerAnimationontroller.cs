/*
 * Aims the "TargetShooter" emitter from the first touch's drag delta each frame and drives the
 * "Work" animation speed from horizontal drag. The larger drag axis sets a look point one unit off
 * the emitter on that axis. _targetRotation looks at that point, and the emitter slerps toward it
 * at a rate scaled by the drag. Afterwards the emitter's Euler angles are snapped back into fixed
 * bounds.
 */
using UnityEngine;

public class PlayerAnimationontroller : MonoBehaviour {

	public Transform _targetRotation;

	Transform emiter;
	Vector3 direction;

	Vector3 _from=Vector3.zero;
	Vector3 _to=Vector3.zero;
	public float slow=16F;
	public float fast=8F;
	

	// Use this for initialization
	void Start () {
		emiter = GameObject.Find ("TargetShooter").transform;
		
		// Fixed starting aim for the emitter.
		emiter.eulerAngles= new Vector3(270,180,0);
	}

	/// <summary>
	/// On a moving first touch, stores in _from, with z set to 0, where a ray from the mouse
	/// position hits within 50 units.
	/// </summary>
	void GetStartTouch(){
		if (Input.touches.Length > 0 && Input.touches[0].phase == TouchPhase.Moved) {
			Ray ray = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if(Physics.Raycast(ray, out hit, 50.0F)){
				_from = new Vector3(hit.point.x, hit.point.y,0);
			}
			
		}
	}
	
	void LateUpdate () {
		
		if (Input.touches.Length > 0) {
			if(Input.touches[0].phase == TouchPhase.Moved || Input.touches[0].phase == TouchPhase.Stationary){
				// Horizontal drag sets the playback speed and direction, clamped to ±1.2; with no
				// touch the animation stops.
				animation["Work"].normalizedSpeed=Mathf.Clamp(Input.touches[0].deltaPosition.x, -1.2f, 1.2f);
					if(Mathf.Abs(Input.touches[0].deltaPosition.y)>=Mathf.Abs(Input.touches[0].deltaPosition.x)){
						_targetRotation.LookAt(emiter.position+new Vector3(0, Mathf.Clamp(Input.touches[0].deltaPosition.y, -1f, 1f),0), Vector3.forward);
				// The rate grows with drag; example: a 4-unit vertical delta at 60 fps gives
				// 2·(1/60)·4/16 ≈ 0.008.
				emiter.rotation=Quaternion.Slerp(emiter.rotation, _targetRotation.rotation, 2 * Time.deltaTime * Mathf.Abs(Input.touches[0].deltaPosition.y)/slow);
	
						}else{
				_targetRotation.LookAt(emiter.position+new Vector3(Mathf.Clamp(Input.touches[0].deltaPosition.x, -1f, 1f),0,0), Vector3.forward);


							// With the defaults slow = 16 and fast = 8, both branches give
							// dt·|dx|/8; they differ only if those values are changed.
							if(Mathf.Abs(Input.touches[0].deltaPosition.x)<17){
				emiter.rotation=Quaternion.Slerp(emiter.rotation, _targetRotation.rotation,2*Time.smoothDeltaTime * Mathf.Abs(Input.touches[0].deltaPosition.x)/slow);
							}else{
					emiter.rotation=Quaternion.Slerp(emiter.rotation, _targetRotation.rotation, Time.smoothDeltaTime * Mathf.Abs(Input.touches[0].deltaPosition.x)/fast);
							}
			}
			}
		}else{
			animation["Work"].normalizedSpeed=0;
		}

		// Yaw between 50 and 150 snaps to 90, and between 220 and 300 to 270, with z set to match.
		if(emiter.eulerAngles.y<150 && emiter.eulerAngles.y>50){emiter.eulerAngles=new Vector3(emiter.eulerAngles.x, 90,90);}
		if(emiter.eulerAngles.y<300 && emiter.eulerAngles.y>220){emiter.eulerAngles=new Vector3(emiter.eulerAngles.x, 270,270);}

		// At those yaws, pitch outside 250..346 is pinned to 346.
		if((emiter.eulerAngles.x>346 || emiter.eulerAngles.x<250) && (int)emiter.eulerAngles.y==90)
		{emiter.eulerAngles=new Vector3(346, 90,90);}
		if((emiter.eulerAngles.x>346 || emiter.eulerAngles.x<250) && (int)emiter.eulerAngles.y==270)
		{emiter.eulerAngles=new Vector3(346, 270,270);}

		// Any remaining pitch below 250 is pinned to 346, with the side chosen by whether yaw is
		// below or above 100.
		if(emiter.eulerAngles.x<250 && (int)emiter.eulerAngles.y<100)
		{emiter.eulerAngles=new Vector3(346, 90,90);}

		if(emiter.eulerAngles.x<250 && (int)emiter.eulerAngles.y>100)
		{emiter.eulerAngles=new Vector3(346, 270,270);}
	}
}
