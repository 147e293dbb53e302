using UnityEngine;

// the pre-level popup's invite button; the popup hands it the game model
public class InviteAllButton : MonoBehaviour {
	private GameModel _gameModel;

	public void setGameModel(GameModel gameModel) {
		_gameModel = gameModel;
	}
}
