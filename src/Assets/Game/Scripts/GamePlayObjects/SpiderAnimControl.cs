/*
 * FreezeShoot raises the static FREEZE flag. UnfreezeShoot uses up one player bubble, clears the
 * flag and shows or hides the next-ball display. PlaySound forwards to the gameplay sound
 * controller. Start must run first, because it finds the scene objects these methods use.
 */
using UnityEngine;

public class SpiderAnimControl : MonoBehaviour
{
    private GamePlaySoundCintroller _sound;
    public static bool FREEZE = false;
    private GamePlayUserData _userData;
    public PlayerControler _player;
    void Start()
    {
        _userData = GameObject.Find("-MainComponents").GetComponent<GamePlayUserData>();
        _sound = GameObject.Find("-Sounds").GetComponent<GamePlaySoundCintroller>();
        _player=GameObject.Find("-Player_Prefab").GetComponent <PlayerControler>();
    }

    public void FreezeShoot()
    {
        FREEZE = true;
    }

    public void UnfreezeShoot()
    {
        _userData.DecreasePlayerBubbles();
        FREEZE = false;
        // If more than one bubble is left after the decrement, both balls and the switch plane are
        // shown; otherwise only the switch plane is disabled, and the ball renderers keep their
        // current state.
        if (_userData.playerBubbles > 1)
        {
			_player.nextBall.renderer.enabled=true;
			_player.firstBall.renderer.enabled=true;
			_player.SwithPlane.enabled=true;
        }
        else
        {
            _player.SwithPlane.enabled = false;
        }
    }
    public void PlaySound()
    {
        _sound.PlaySpiderSound();
    }
}
