/// <summary>
/// An in and out cover for a scene change; each phase announces its start and its finish.
/// </summary>
public delegate void OnTrasitionDelegate();

public interface ITransition {

	event OnTrasitionDelegate startInHandler;
	event OnTrasitionDelegate finishInHandler;
	event OnTrasitionDelegate startOutHandler;
	event OnTrasitionDelegate finishOutHandler;

	void TransitionIn();
	void TransitionOut();
}
