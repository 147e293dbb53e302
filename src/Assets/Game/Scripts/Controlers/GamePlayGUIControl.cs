/*
 * Writes the score and the remaining-bubble count into their TextMeshes.
 */
using UnityEngine;

public class GamePlayGUIControl : MonoBehaviour
{
	public TextMesh _scoreText;
    public TextMesh _playerBubbles;

    private PlayerControler player;


	// Use this for initialization
	void Awake () 
	{
	
		player = GameObject.Find("-Player_Prefab").GetComponent<PlayerControler>();
	}
	
	public void SetScore(int _value)
	{
		// The score gets comma separators from ConversionUtils.
		_scoreText.text = ConversionUtils.addSeparateCharToValue(_value , ",");
	}
	
	public void SetPlayerBubbles(int _value)
	{
        // More than 3 bubbles turns on every slot mesh. The counter shows one less than the count,
        // so 5 shows "4", and 0 or less shows "0".
        if (_value > 3)
        {
            player.TurnOnAllMeshesInSlots();
        }

        if (_value > 0)
        {
            _playerBubbles.text = (_value - 1).ToString();
        }
        else
        {
            _playerBubbles.text = 0.ToString();
        }
	}
}
