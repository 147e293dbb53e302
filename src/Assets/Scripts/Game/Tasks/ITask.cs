/// <summary>
/// A step that TaskManager runs in turn; it reports success or failure through its events.
/// </summary>
public delegate void OnTaskDelegate(ITask task);

public interface ITask {

	event OnTaskDelegate complete;
	event OnTaskDelegate fail;

	void Execute();
}
