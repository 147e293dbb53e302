/*
 * Acid power-up. While closed, each reported drop adds to a counter and grows the bar, and the buy
 * button is subscribed to tap. Reaching maxBarCouter or a paid purchase opens the acid: the acid
 * bubble becomes clickable and visible, and the buy button is blocked. CloseAcidFun resets
 * everything and re-subscribes the button.
 */
using UnityEngine;

public class GamePlayAcidController : MonoBehaviour 
{
	public GameObject buyAcid;
	private Button buyAcidBtn;
	public GameObject openAcid;
	public GameObject closeAcid;
	public MeshRenderer acidFlowerRenderer;
	public GameObject GetAcidBubble;
	
	public int currentDropCount = 0;
	private bool isAcidOpen;
	
	/// <summary>
	/// Guards against subscribing or unsubscribing the tap handler twice.
	/// </summary>
	private bool addDelagete = false;
	public GameObject barGameObject;
	public string assetRoot = "Graphics";
    public string assetPaht = "GamePlay/AcidPlant";

	public string openAdcidPath = "plant_head_open";
	public string closeAcidPath = "plant_head_closed";
	public int maxBarCouter = 25;
	void Start()
	{
		
		
		buyAcidBtn = buyAcid.GetComponent <Button>();
		buyAcid.GetComponent<SimplePurchasableManager>().acidBubble = true;
		addDelegate();
		buyAcidBtn.GetComponent <HUDTooltip>().isDisable = false;
		buyAcidBtn.GetComponent <HUDTooltip>().description="Acid Bubble\nAcid Bubble will help you drop more bubbles";
		// The static acidOnStart value decides whether the level begins with the acid open.
		if(GamePlayUserData.acidOnStart>0)
		{
			OpenAcidFun();
		}
		else
		{
			CloseAcidFun();
		}
		
		MoveBar ();
	}
	
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Space)) 
		{
			OpenAcidFun();
		}
	}
	
	private void onBuyAcidButtonTouch(GameObject button)
	{
		
		// Opens only if SimplePurchasableManager reports enough money.
		bool isUserMoney = buyAcid.GetComponent<SimplePurchasableManager>().checkUserMoney();
		if(isUserMoney)
		{
			OpenAcidFun();
		}
	}
	
	private void addDelegate()
	{
		if(addDelagete) 
            return;
		addDelagete = true;
		buyAcidBtn.onTapEnd += onBuyAcidButtonTouch;
	}
	private void removeDelagate()
	{
		if(!addDelagete) 
            return;
		addDelagete = false;
		buyAcidBtn.onTapEnd -= onBuyAcidButtonTouch;
	}
	
	public void OpenAcidFun()
	{
		// Requires a scene object named "-Tutorial".
		GameObject.Find ("-Tutorial").SendMessage ("CheckAcidTutorial");
		
		openAcid.SetActive(true);
		closeAcid.SetActive(false);
		// The counter resets on both opening and closing, so the bar always starts empty.
		currentDropCount = 0;
		isAcidOpen = true;
		
		GetAcidBubble.collider.enabled = true;
		GetAcidBubble.renderer.enabled = true;
		buyAcid.GetComponent <ButtonSprite>().IgnotTouch = true;
		removeDelagate();
		
		MoveBar ();
	}
	
	
	public void CloseAcidFun()
	{
		
		openAcid.SetActive(false);
		closeAcid.SetActive(true);
		currentDropCount = 0;
		isAcidOpen = false;
		GetAcidBubble.collider.enabled = false;
		GetAcidBubble.renderer.enabled = false;
		buyAcid.GetComponent <ButtonSprite>().IgnotTouch = false;
		addDelegate();
	}
	
	private Texture2D setTexture (string textureName)
    {
        string _assetPath = assetRoot + "/" + DeviceSupportInfo.GraphicPrefix + "/" + assetPaht + "/" + textureName;
        return Resources.Load(_assetPath, typeof(Texture2D)) as Texture2D;
    }

    /// <summary>
    /// Counts only while closed; a count of 25 with the default maximum opens the acid.
    /// </summary>
    public void UpdateAcidBaar()
    {
        if (!isAcidOpen)
        {
            currentDropCount++;
            MoveBar();

            // For example, 24 plus a value of 3 gives 27, which is at least 25, so the acid opens
            // and the counter returns to 0.
            if (currentDropCount >= maxBarCouter)
            {
                OpenAcidFun();
            }
        }
    }
	
	public void UpdateAcidBaar(int _value)
    {
        if (!isAcidOpen)
        {
            currentDropCount+=_value;
            MoveBar();

            if (currentDropCount >= maxBarCouter)
            {
                OpenAcidFun();
            }
        }
    }
	
	void MoveBar()
    {
    	// The x offset is always half the scale. At count 25 the scale is 2.02 and the x position
    	// 1.01.
    	float _value = (0.0404f * currentDropCount);
        float _scalevalue= (0.0808f* currentDropCount);
		barGameObject.transform.localPosition = new Vector3(_value, barGameObject.transform.localPosition.y, barGameObject.transform.localPosition.z);
		barGameObject.transform.localScale=new Vector3(_scalevalue,barGameObject.transform.localScale.y,barGameObject.transform.localScale.z);
    }
}
