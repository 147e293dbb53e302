/*
 * A friend row reads and writes its name, place and score through the TextMesh of the child with
 * that name, and can replace its photo with a downloaded one. Init takes the Game model from the
 * main controller, which setFacebookConnectionText needs for its text, and Clean drops it.
 */
using UnityEngine;
using System.Collections;

// a row of the high-score list in the pre-level and result popups: place, name, score and photo
public class FriendSlot : BaseBehaviour
{
	public string FbId;
	public string senderFBId;
	private GameModel _gameModel;

	protected override void Init()
	{
		_gameModel = _mainController.GetModel("Game") as GameModel;
	}

	protected override void Clean()
	{
		_gameModel = null;
	}

	public string Name
	{
		get { return text("nameText").text; }
		set { text("nameText").text = value; }
	}

	public string position
	{
		set { text("positionText").text = value; }
	}

	public string score
	{
		get { return text("scoreText").text; }
		set { text("scoreText").text = value; }
	}

	public void setFacebookConnectionText()
	{
		Name = _gameModel.GetText("mobile_cwfacebook");
		// The score text is emptied so that the row shows only the Facebook prompt.
		score = string.Empty;
	}

	// an empty path leaves the placeholder photo
	public void addPhoto(string photoPath)
	{
		if(photoPath != null && photoPath != string.Empty)
		{
			StartCoroutine(loadImage(photoPath));
		}
	}

	private IEnumerator loadImage(string photoPath)
	{
		WWW photoLoader = new WWW(photoPath);
		yield return photoLoader;

		// The photo is replaced only by a texture wider and taller than 10 pixels; an 8 by 8 one
		// leaves the current photo in place.
		if(photoLoader.texture.width > 10 && photoLoader.texture.height > 10)
		{
			gameObject.transform.FindChild("photo").renderer.material.mainTexture = photoLoader.texture;
		}
	}

	private TextMesh text(string child)
	{
		return gameObject.transform.FindChild(child).GetComponent<TextMesh>();
	}
}
