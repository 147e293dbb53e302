/*
 * Handles a fired bubble from flight until it is placed in the layout. Update keeps the collider
 * off until the bubble is within 0.5 of SingleTargetPoint. OnCollisionEnter then branches on the
 * GameObject names of the bubble and of what it hit. Wall contacts can redirect the bubble toward
 * _wallDirection. Any other contact picks a free slot from six positions around the hit bubble and
 * starts sliding there. The Delay coroutine then calls MakeDropTest, which snaps the bubble,
 * starts the DropTest neighbour check and removes this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lives on a fired bubble only until Delay destroys it after placement.
/// </summary>
public class AttractionControl : BaseBehaviour {

    public Vector3 SingleTargetPoint;
    public bool DirectWay;
    public Vector3 bubblePoint;
    /// <summary>
    /// On a wall contact, the bubble stops if it is within 0.26 of this point.
    /// </summary>
    public Vector3 _wall_targetpoint = Vector3.zero;
    public Vector3 _wallPoint = Vector3.zero;
    public Vector3 _wallDirection = Vector3.zero;
    /// <summary>
    /// Set on the first wall contact when MultiRayCast.nReflections is above 1, so the wall
    /// redirect runs only once per bubble.
    /// </summary>
    public bool piznalWSciane = false;
    /// <summary>
    /// Cleared once the bubble has been placed, so a later non-wall contact skips the placement
    /// branch.
    /// </summary>
    private bool isActivate = true;
    private int neightborsToDropCounter = 0;
	/// <summary>
	/// Reused by every slot search: index 0 and 1 are the same-row cells at x ±0.5, and 2 to 5 are
	/// the cells above and below at x ±0.25 and y ± one row step.
	/// </summary>
	private Vector3[] neightborsOfCollider = new Vector3[6];

    public GameObject fx;

    private Collider[] nestNeightbors;

    /// <summary>
    /// Set once a target slot is chosen; Update then moves the bubble toward newPosition every
    /// frame.
    /// </summary>
    private bool _slerp = false;
    public GameObject lava;
    public GameObject energyFx;
    public GameObject energyFx1;
	/// <summary>
	/// Keeps Vector3.zero, or the previous pick, if a search finds no free slot.
	/// </summary>
	Vector3 newPosition = Vector3.zero;
	public GameObject AcidFx;
    public GameObject HitFX;
    /// <summary>
    /// Smallest distance found so far. It starts at 10 and is never reset, so every later pick must
    /// be closer than every earlier one.
    /// </summary>
    private float startDistance = 10f;
    public LevelControl _levelControl;
    private PopupManager _popupManager;

	private Transform _layout;
	private PlayerControler _playerController;
    /// <summary>
    /// The named scene objects must exist, or the chained GetComponent calls throw
    /// NullReferenceException.
    /// </summary>
    void Start()
    {
        _userData = GameObject.Find("-MainComponents").GetComponent<GamePlayUserData>();
	    _layout = GameObject.Find("-BulletsLayout").transform;
        _levelControl=GameObject.Find("-MainComponents").GetComponent<LevelControl>();
        _popupManager = _mainObject.GetComponent <PopupManager>();
		_playerController = GameObject.Find ("-Player_Prefab").GetComponent<PlayerControler> ();
        
    }

    private Vector3 tmp;
    /// <summary>
    /// Stays false until the bubble first gets close to SingleTargetPoint. The wall redirect sets
    /// it back to false for the new target.
    /// </summary>
    private bool firstHit = false;
	
    private GamePlayUserData _userData;
    void Update()
    {

        // The collider is switched on only near the target, so the bubble makes no contacts on its
        // way there.
        if (!firstHit && Vector3.Distance(transform.position, SingleTargetPoint) < 0.5f)
        {
            collider.enabled = true;
            firstHit = true;
        }

        if (_slerp)
        {
            // With smoothDeltaTime at 1/60 s the factor is 0.2, so each frame covers about a fifth
            // of the remaining arc toward newPosition.
            transform.position = Vector3.Slerp(transform.position, newPosition, Time.smoothDeltaTime * 12);
        }
    }

    void OnDrawGizmos()
    {
        // Editor-only marker drawn 2 units below bubblePoint.
        Gizmos.DrawSphere(bubblePoint - new Vector3(0, 2, 0), 0.1f);
    }

   
    void OnCollisionEnter(Collision collision)
    {
        

        
        // An acid bubble that hits anything but the wall snaps at once to the nearest free
        // neighbour of the hit object. Distance is measured from its own position. It then runs
        // Special_Acid and returns before the general branch.
        if (gameObject.name == "AcidBubble(Clone)" && collision.gameObject.name != "wall_collider")
		{
			tmp = collision.gameObject.transform.position;

			Instantiate(AcidFx, transform.position, transform.rotation);
            float _offsetValue = 0.45f;
            // The top row uses a vertical step of 0.50 instead of 0.45.
            if (collision.gameObject.tag == "TopOfLayout")
            {
                _offsetValue = 0.50f;
            }

            neightborsOfCollider [0] = new Vector3 (tmp.x + 0.5f, tmp.y, tmp.z);
            neightborsOfCollider [1] = new Vector3 (tmp.x - 0.5f, tmp.y, tmp.z);
            neightborsOfCollider [2] = new Vector3 (tmp.x + 0.25f, tmp.y + _offsetValue, tmp.z);
            neightborsOfCollider [3] = new Vector3 (tmp.x + 0.25f, tmp.y - _offsetValue, tmp.z);
            neightborsOfCollider [4] = new Vector3 (tmp.x - 0.25f, tmp.y + _offsetValue, tmp.z);
            neightborsOfCollider [5] = new Vector3 (tmp.x - 0.25f, tmp.y - _offsetValue, tmp.z);


            // Turning off its own collider first keeps the CheckSphere probes from finding this
            // bubble.
            gameObject.collider.enabled = false;

            for (int i = 0; i < 6; i++)
            {
                // A slot counts as free when no collider lies within 0.01 of its centre.
                if (!Physics.CheckSphere(neightborsOfCollider[i], 0.01f))
                {
                    if (Vector3.Distance(transform.position, neightborsOfCollider[i]) < startDistance)
                    {
                        startDistance = Vector3.Distance(transform.position, neightborsOfCollider[i]);
                        newPosition = neightborsOfCollider[i];
                    }
                }

            }
            transform.position = newPosition;
            gameObject.GetComponent<Special_Acid>().AcidBubble(collision.gameObject);
            _levelControl.SpecialObstacleTest();
            return;
		}

        else if (gameObject.GetComponent<SphereCollider>() && collision.gameObject.name != "wall_collider")
        {
            gameObject.GetComponent<SphereCollider>().radius = 0.45f;
            rigidbody.velocity = Vector3.zero;

        }

        // Placement branch: any non-wall contact while the bubble is still active.
        if (collision.gameObject.name != "wall_collider" && isActivate)
        {
            if (HitFX)
                HitFX.particleEmitter.emit = true;

            PlayerControler.WAIT_FOR_DROPTEST=false;
            _levelControl.StopActualScroll();

            // An ordinary bubble hitting a disaster bubble uses up one DisasterHitLimit. With a
            // limit of 2, the first two hits bring it to 0 and the third shows the lose popup,
            // provided the player still has bubbles.
            if (collision.gameObject.name == "DisasterBubble(Clone)" && gameObject.name != "LavaBubble(Clone)"  && gameObject.name != "MeteorBubble(Clone)" && gameObject.name != "EnergyBubble(Clone)" && gameObject.name != "AcidBubble(Clone)" && gameObject.name != "EnergyBubble(Clone)")
            {

                if(GamePlayUserData.DisasterHitLimit>0)
                {
                    GamePlayUserData.DisasterHitLimit--;
                }
                else if(GamePlayUserData.DisasterHitLimit<1 && _userData.playerBubbles>0)
                {
                    GameObject _popup=_popupManager.CreatePopup("Lose_popup");
                     _popupManager.ShowPopup(_popup);
                }
            }

            // This if controls only the next if, because there are no braces. The checks from the
            // following if onward run for every bubble type.
            if (gameObject.name == "ColorBubble(Clone)")
                if (collision.gameObject.name == "BombBubble(Clone)" ||
                    collision.gameObject.name == "nest" || collision.gameObject.name == "nest1" ||
                    collision.gameObject.name == "WoodBubble(Clone)" ||
                    collision.gameObject.name == "StoneBubble(Clone)" ||
                    collision.gameObject.name == "SwitchBubble(Clone)" ||
                    collision.gameObject.name == "DisasterBubble(Clone)")
                {
                    Destroy(gameObject);
                    return;
                }

                // A colour bubble that hits a layout bubble repaints those neighbours of the hit
                // bubble that are standard colours. They take the hit bubble's material, and then
                // the colour bubble is removed without being placed.
                if (gameObject.name == "ColorBubble(Clone)" && collision.gameObject.tag != "TopOfLayout")
                {
                    tmp = collision.gameObject.transform.position;

                    neightborsOfCollider[0] = new Vector3(tmp.x + 0.5f, tmp.y, tmp.z);
                    neightborsOfCollider[1] = new Vector3(tmp.x - 0.5f, tmp.y, tmp.z);
                    neightborsOfCollider[2] = new Vector3(tmp.x + 0.25f, tmp.y + 0.45f, tmp.z);
                    neightborsOfCollider[3] = new Vector3(tmp.x + 0.25f, tmp.y - 0.45f, tmp.z);
                    neightborsOfCollider[4] = new Vector3(tmp.x - 0.25f, tmp.y + 0.45f, tmp.z);
                    neightborsOfCollider[5] = new Vector3(tmp.x - 0.25f, tmp.y - 0.45f, tmp.z);

                    gameObject.collider.enabled = false;

                    for (int i = 0; i < 6; i++)
                    {
                        if (Physics.CheckSphere(neightborsOfCollider[i], 0.01f))
                        {
                            // there is a neightbor
                            Collider[] tmpNeightbors = Physics.OverlapSphere(neightborsOfCollider[i], 0.01f);
                            // Only the first collider returned by the overlap is checked.
                            if (tmpNeightbors[0].gameObject.name == "GreenBubble(Clone)" ||
                                tmpNeightbors[0].gameObject.name == "YelowBubble(Clone)" ||
                                tmpNeightbors[0].gameObject.name == "BlueBubble(Clone)" ||
                                tmpNeightbors[0].gameObject.name == "LightblueBubble(Clone)" ||
                                tmpNeightbors[0].gameObject.name == "RedBubble(Clone)" ||
                                tmpNeightbors[0].gameObject.name == "OrangeBubble(Clone)")
                            {
                                tmpNeightbors[0].gameObject.renderer.material = collision.gameObject.renderer.material;
                            }
                        }
                    }
                    Destroy(gameObject);
                    return;
                }

                // Destroy takes effect at the end of the frame, so the placement steps below still
                // run for this colour bubble.
                if (collision.gameObject.tag == "TopOfLayout" && gameObject.name == "ColorBubble(Clone)")
                    Destroy(gameObject);
                else if (gameObject.name == "LavaBubble(Clone)")
                {
                    // Lava is spawned at the hit bubble's position, not at the fired bubble's.
                    Instantiate(lava, collision.gameObject.transform.position, transform.rotation);
                    Destroy(gameObject);
                }
                else if (gameObject.name == "EnergyBubble(Clone)")
                {
                    Instantiate(energyFx, collision.transform.position, transform.rotation);
                    Instantiate(energyFx1, collision.transform.position, transform.rotation);
                    Destroy(gameObject);
                    GameObject.Find("-Sounds").SendMessage("PlayEnergySound");
                }
                else if (gameObject.name == "AcidBubble(Clone)")
                {

                    Instantiate(AcidFx, transform.position, transform.rotation);
                    
					
                }
                      

                // From here on the bubble counts as placed: it changes layer, restarts the
                // LevelControl counter and clears isActivate.
                gameObject.layer = 9;

                LevelControl.RestartCounter();

                isActivate = false;

                // Physics no longer moves the bubble; its position now comes from the slerp in
                // Update.
                if (rigidbody)
                {
                    rigidbody.isKinematic = true;
                    rigidbody.useGravity = false;
                }

                tmp = collision.gameObject.transform.position;
                float width = 0.45f;
                if (collision.gameObject.tag == "TopOfLayout")
                {
                    width = 0.50f;
                }

                neightborsOfCollider[0] = new Vector3(tmp.x + 0.5f, tmp.y, tmp.z);
                neightborsOfCollider[1] = new Vector3(tmp.x - 0.5f, tmp.y, tmp.z);
                neightborsOfCollider[2] = new Vector3(tmp.x + 0.25f, tmp.y + width, tmp.z);
                neightborsOfCollider[3] = new Vector3(tmp.x + 0.25f, tmp.y - width, tmp.z);
                neightborsOfCollider[4] = new Vector3(tmp.x - 0.25f, tmp.y + width, tmp.z);
                neightborsOfCollider[5] = new Vector3(tmp.x - 0.25f, tmp.y - width, tmp.z);

                

                gameObject.collider.enabled = false;

                // The hit bubble's DropTest is queued on PlayerControler so it can be reset later.
                if (collision.gameObject.GetComponent<DropTest>())
                    PlayerControler.DropTestToResetList.Add(collision.gameObject.GetComponent<DropTest>());
            
                for (int i = 0; i < 6; i++)
                {
                    // Picks the free slot with x above 0.7 that is nearest the first contact
                    // point. For a hit bubble at (2,3,0) and a contact at (2.3,3.1), the slot
                    // (2.5,3) is about 0.22 away and (2.25,3.45) about 0.35, so (2.5,3) wins if it
                    // is free and closer than startDistance.
                    if (!Physics.CheckSphere(neightborsOfCollider[i], 0.01f) && neightborsOfCollider[i].x>.7f)
                    {
                        if (Vector3.Distance(collision.contacts[0].point, neightborsOfCollider[i]) < startDistance)
                        {
                            startDistance = Vector3.Distance(collision.contacts[0].point, neightborsOfCollider[i]);
                            newPosition = neightborsOfCollider[i];
                        }
                    }
                }
                _slerp = true;
                StartCoroutine(Delay());
        }
        else
        {
            // Wall branch: the bubble hit the wall collider.
            GameObject.Find("-Sounds").SendMessage("PlayWallSound");
            
            
           
            if (Vector3.Distance(transform.position,_wall_targetpoint) < .26f)
                    rigidbody.velocity = Vector3.zero;

            // With more than one reflection, the first wall contact moves the bubble to _wallPoint
            // at z 0. It then pushes the bubble along the unit vector toward _wallDirection with
            // force 22000 × fixedDeltaTime, which is 440 at 0.02 s. The target is retargeted, the
            // collider goes off and firstHit is cleared, so Update turns the collider back on near
            // the new target.
            if (MultiRayCast.nReflections > 1)
            {
                if (!piznalWSciane)
                {
                    piznalWSciane = true;
                    rigidbody.velocity = Vector3.zero;
                    transform.position = new Vector3(_wallPoint.x, _wallPoint.y, 0);
                    Vector3 Dir = new Vector3(_wallDirection.x, _wallDirection.y, 0) - transform.position;
                    float magnitude = Dir.magnitude;
                    Vector3 normalized = Dir / magnitude;
                    rigidbody.AddForce(normalized * 22000 * Time.fixedDeltaTime);
                    SingleTargetPoint = new Vector3(_wallDirection.x, _wallDirection.y, 0);
                    collider.enabled = false;
                    firstHit = false;
                }
            }

        }
        
        
    }
    /// <summary>
    /// Ends the slide by snapping exactly to newPosition under the bullets layout and turning the
    /// collider back on. Non-acid bubbles then look for an adjacent nest. Last, DropTest starts its
    /// neighbour test, keyed on the first three characters of the material name; a name shorter
    /// than three characters would make Substring throw.
    /// </summary>
    private void MakeDropTest()
    {
		transform.parent = _layout;
        transform.position = newPosition;
        gameObject.collider.enabled = true;
        if (name != "AcidBubble(Clone)")
        {
            LookForNest();
        }
        DropTest dropTest = gameObject.GetComponent<DropTest>();
        dropTest.toDelete = true;
        dropTest._preapareToRefresh = true;
        dropTest.TestNeightbors(renderer.sharedMaterial.name.Substring(0, 3));
    }

    /// <summary>
    /// Even a zero-second wait yields, so MakeDropTest runs on a later frame than the collision.
    /// Removing this component afterwards also stops Update's slerp.
    /// </summary>
    IEnumerator Delay()
    {
        
        yield return new WaitForSeconds(0.0f);
        MakeDropTest();
        Destroy(GetComponent<AttractionControl>());
    }

    /// <summary>
    /// Checks the six cells around the bubble's own position, using row step 0.45. The first cell
    /// whose first collider is named nest or nest1 starts PlayerControler's nest coroutine, and the
    /// search stops there.
    /// </summary>
    private void LookForNest()
    {
        Vector3 tmp = transform.position;
        neightborsOfCollider[0] = new Vector3(tmp.x + 0.5f, tmp.y, tmp.z);
        neightborsOfCollider[1] = new Vector3(tmp.x - 0.5f, tmp.y, tmp.z);
        neightborsOfCollider[2] = new Vector3(tmp.x + 0.25f, tmp.y + 0.45f, tmp.z);
        neightborsOfCollider[3] = new Vector3(tmp.x + 0.25f, tmp.y - 0.45f, tmp.z);
        neightborsOfCollider[4] = new Vector3(tmp.x - 0.25f, tmp.y + 0.45f, tmp.z);
        neightborsOfCollider[5] = new Vector3(tmp.x - 0.25f, tmp.y - 0.45f, tmp.z);

        for (int i = 0; i < 6; i++)
        {

            if (Physics.CheckSphere(neightborsOfCollider[i], 0.01f))
            {

                nestNeightbors = Physics.OverlapSphere(neightborsOfCollider[i], 0.01f);
                if (nestNeightbors[0].gameObject.name == "nest" || nestNeightbors[0].gameObject.name == "nest1")
                {
                    _playerController.RunNestCorutine (nestNeightbors[0].gameObject);
                    return;
                }

            }
        }
    }
    
    protected override void Clean()
    {
        _popupManager = null;
    }
}
