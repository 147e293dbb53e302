using UnityEngine;

// a power-up of the pre-level popup: a tap hands it to the popup, which puts it in the first free slot
[RequireComponent(typeof(Button))]
public class PowerUp : MonoBehaviour
{
	public string description;
	public int id;
	public int price;
	public int Level;
	public int UserLevel;
	public int Quantity;
	public bool isBuy = true;

	void Start()
	{
		gameObject.GetComponent<Button>().onTapEnd += select;
	}

	public void setIdleState(GameObject powerUp)
	{
		powerUp.renderer.material.SetColor("_Color", new Color(0.5f, 0.5f, 0.5f, 1f));
	}

	private void select(GameObject powerUp)
	{
		if(UserLevel >= Level)
		{
			SendMessageUpwards("activeSlot", this);
		}
	}
}
