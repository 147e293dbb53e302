/*
 * Tracks a pet level from 0 to 6 in dinoCounter. IncreaseDino raises it, showing the blue pets
 * first, then the flying ones, then the red ones, each red pet replacing a blue one. DecreaseDino
 * reverses the step for the current level. While playerData.stoneOfDinoMastery is above zero, it
 * takes two calls to lower the level by one. Start shows the full set when the player has
 * stoneOfDino. It leaves every pet collider off until ActivateDinoColliders is called.
 */
using UnityEngine;

public class PetsMainContoller : MonoBehaviour {

	public GamePlaySoundCintroller _sound;
	private int dinoCounter=0;

	public GamePlayUserData playerData;
	
	public FlyingPets flyingDino_01;
	public FlyingPets flyingDino_02;
	
	public DinoPets blueDino_01;
	public DinoPets blueDino_02;

	public DinoPets redDino_01;
	public DinoPets redDino_02;
	
	
	int stoneOfDinoMasteryCounter=0;

	// Use this for initialization
	void Start () {
		// Starts at level 6 with the flying and red pets shown and the blue ones hidden, the same
		// state six IncreaseDino calls reach.
		if(playerData.stoneOfDino>0){
			flyingDino_01.SetActivity(true);
			// Played directly as well, so the entry animation starts even when SetActivity's
			// condition skipped it.
			flyingDino_01.gameObject.animation.Play("In");
			_sound.PlayDino_2_Sound();


			flyingDino_02.SetActivity(true);
			flyingDino_02.gameObject.animation.Play("In");

			redDino_01.SetActivity(true);
			redDino_01.gameObject.animation.Play("IN");

			redDino_02.SetActivity(true);
			redDino_02.gameObject.animation.Play("IN");

			dinoCounter=6;
		}
		// Runs after the SetActivity calls above, which enable colliders, so every collider ends
		// up off here.
		flyingDino_01.gameObject.collider.enabled=false;
		flyingDino_02.gameObject.collider.enabled=false;
		redDino_01.gameObject.collider.enabled=false;
		redDino_02.gameObject.collider.enabled=false;
		blueDino_02.gameObject.collider.enabled=false;
		blueDino_01.gameObject.collider.enabled=false;
	}

	public void ActivateDinoColliders(){
		flyingDino_01.gameObject.collider.enabled=true;
		flyingDino_02.gameObject.collider.enabled=true;
		redDino_01.gameObject.collider.enabled=true;
		redDino_02.gameObject.collider.enabled=true;
		blueDino_02.gameObject.collider.enabled=true;
		blueDino_01.gameObject.collider.enabled=true;
	}



	public void IncreaseDino(){
		// Any increase discards a pending first DecreaseDino call under mastery.
		stoneOfDinoMasteryCounter=0;
		if(dinoCounter<6){
			dinoCounter++;
			// Switches on the new value; example: going from 4 to 5 shows redDino_01 and hides
			// blueDino_02.
			switch(dinoCounter){
			
			case 1:
				blueDino_01.SetActivity(true);
				_sound.PlayDino_1_Sound();
				break;
			case 2:
				blueDino_02.SetActivity(true);
				_sound.PlayDino_1_Sound();
				break;
				
			case 3:
				flyingDino_01.SetActivity(true);
				_sound.PlayDino_3_Sound();
				break;
			case 4:
				flyingDino_02.SetActivity(true);
				_sound.PlayDino_3_Sound();
				break;
				
			case 5:
				redDino_01.SetActivity(true);
				blueDino_02.SetActivity(false);
				_sound.PlayDino_2_Sound();
				break;
			case 6:
				redDino_02.SetActivity(true);
				blueDino_01.SetActivity(false);
				_sound.PlayDino_2_Sound();
				break;
			}
		}
	}

	public void DecreaseDino(){
		if(dinoCounter>0 && playerData.stoneOfDinoMastery==0){
			
			dinoCounter--;
			
			// Switches on the lowered value; example: going from 5 to 4 hides redDino_01 and
			// brings back blueDino_02.
			switch(dinoCounter){
			
			case 0:
				blueDino_01.SetActivity(false);
				
				_sound.PlayDino_1_Sound();
				break;
			case 1:
				blueDino_02.SetActivity(false);
				_sound.PlayDino_1_Sound();
				break;
				
			case 2:
				flyingDino_01.SetActivity(false);
				_sound.PlayDino_2_Sound();
				break;
			case 3:
				flyingDino_02.SetActivity(false);
				_sound.PlayDino_3_Sound();
				break;
				
			case 4:
				redDino_01.SetActivity(false);
				blueDino_02.SetActivity(true);
				_sound.PlayDino_2_Sound();
				break;
			case 5:
				redDino_02.SetActivity(false);
				blueDino_01.SetActivity(true);
				_sound.PlayDino_2_Sound();
				break;
			}
			
			
		}else if(dinoCounter>0 && playerData.stoneOfDinoMastery>0){
			// Under mastery, the first call only counts; the second lowers the level, with no
			// sound played.
			stoneOfDinoMasteryCounter++;

			if(stoneOfDinoMasteryCounter==2){
			dinoCounter--;
				stoneOfDinoMasteryCounter=0;
			switch(dinoCounter){
				
			case 0:
				blueDino_01.SetActivity(false);
				break;
			case 1:
				blueDino_02.SetActivity(false);
				break;
				
			case 2:
				flyingDino_01.SetActivity(false);
				break;
			case 3:
				flyingDino_02.SetActivity(false);
				break;
				
			case 4:
				redDino_01.SetActivity(false);
				blueDino_02.SetActivity(true);
				break;
			case 5:
				redDino_02.SetActivity(false);
				blueDino_01.SetActivity(true);
				break;
			}
			}
		}
	}
}
