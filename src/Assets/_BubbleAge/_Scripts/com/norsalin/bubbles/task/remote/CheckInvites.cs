using UnityEngine;

// GameToMap's and PromoToMap's last task, run once the map has loaded
public class CheckInvites : BaseBehaviour, ITask
{
	public event OnTaskDelegate complete;
	public event OnTaskDelegate fail;

	public void Execute()
	{
		complete(this);
		Destroy(this);
	}
}
