using UnityEngine;

// a slot of the pre-level popup holding a chosen power-up: a tap hands it back to the popup, which empties it
[RequireComponent(typeof(Button))]
public class PowerUpSlot : MonoBehaviour
{
	public int index;
	public bool isLock;
	public bool isEmpty = true;
	public string powerUpName = string.Empty;
	public PowerUp currentPowerUp;

	void Start()
	{
		gameObject.GetComponent<Button>().onTapEnd += unselect;
	}

	public void addSlotGraph(PowerUp powerUp, int slotIndex)
	{
		currentPowerUp = powerUp;
		powerUpName = powerUp.name;
		index = slotIndex;
		isEmpty = false;
		renderer.material.mainTexture = powerUp.renderer.material.mainTexture;
	}

	public void cleanSlot()
	{
		currentPowerUp = null;
		powerUpName = string.Empty;
		isEmpty = true;
		renderer.material.mainTexture = null;
	}

	private void unselect(GameObject slot)
	{
		if(!isEmpty)
		{
			SendMessageUpwards("updatePowerUpSlot", this);
		}
	}
}
