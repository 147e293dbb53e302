using UnityEngine;

// a message with a title and a description; its close button as the connection-fail popup's
public class InfoPopup : ConnectionFailPopup {
	/// <summary>
	/// Set in the inspector; the inherited Start does not fill them.
	/// </summary>
	public TextMesh titleText;
	public TextMesh descriptionText;
}
