/*
 * Girl helper that adds to a counter through UpdateGirl and, once the counter reaches the
 * threshold, wakes up holding a random extra bubble. GetExtraBubble takes the bubble back and puts
 * her to sleep with the counter cleared.
 */
using UnityEngine;

public class GirlControler : MonoBehaviour
{

    public GameObject haamakObject;
    public GameObject _girlSleep;
    public GameObject _girlBubble;
    public GameObject _bubble;
    public PlayerControler _playerController;
    public LevelGridLoader _levelGrid;

    public int actualCounter = 0;
    public int requiredValue = 4;

    public bool haveBubble = false;

    public GamePlayUserData _userData;

    public bool isActive = true;
	// Use this for initialization
	void Start () {

        if (GamePlayUserData.girlOnStart != 0)
        {
            // The start-with-girl value halves the threshold with integer division, so 4 becomes
            // 2.
            requiredValue = requiredValue/2;
        }

            haamakObject.SetActive(true);
            _girlSleep.SetActive(true);
	}
	
	// Update is called once per frame
	void Update () {
        // The W key sets the counter to 20 and adds 1, which passes any threshold, so it forces
        // the bubble to appear when none is held.
        if (Input.GetKeyDown(KeyCode.W))
        { actualCounter = 20; UpdateGirl(1); };
	}

    public void UpdateGirl(int _value) {

        // While a bubble is held, calls are ignored and nothing accumulates.
        if (!haveBubble)
        {
            actualCounter +=_value;
            if (actualCounter >= requiredValue)
            {
                // Integer Random.Range excludes its upper bound, so the index stored in
                // RandomExtraBubbleID runs from 0 to existingBubblesCounter - 1.
                int randomNumber = Random.Range(0, _levelGrid.existingBubblesCounter);
                _bubble.renderer.material = LevelGridLoader._listOfBubbles[Random.Range(0, LevelGridLoader._listOfBubbles.Count)];
                _levelGrid.RandomExtraBubbleID = randomNumber;
                _bubble.SetActive(true);
                _girlSleep.SetActive(false);
                _girlBubble.SetActive(true);
                haveBubble = true;
                actualCounter = 0;
                GameObject.Find("-Tutorial").SendMessage("CheckGirlTutorial");

				if(!SoundsArray.isMute){
                audio.Play ();
					}

            }
        }
    }

    public void GetExtraBubble() {

        GameObject.Find("-Tutorial").SendMessage("CheckGirlTutorial");
        _girlSleep.SetActive(true);
        _girlBubble.SetActive(false);
        _bubble.SetActive(false);
        haveBubble = false;
        actualCounter = 0;
    }
}
