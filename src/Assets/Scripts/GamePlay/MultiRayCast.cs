/*
 * Draws a dotted aim line each frame from goTransform along its forward axis. In two-reflection
 * mode, when a wide cast hits the object named wall_collider, it also draws a second line along
 * the bounce. Start sets one or two reflections from GamePlayUserData.extraPrecision and primes
 * the main line. Update then runs RayCastCalulate, which pairs a thin raycast for direction with a
 * sphere cast for length and reflects each off the other's surface normal. The resulting aim
 * points go into public static fields such as Bubble_POINT, WALL_TARGETPOINT and isDirectWay.
 * SetLineColor swaps both lines' materials by the first three letters of a name.
 */
using UnityEngine;



public class MultiRayCast : MonoBehaviour
{
	
 	/// <summary>
 	/// Static, so every instance writes the same values; RayCastCalulate overwrites them each
 	/// frame, and the last instance to run that frame wins.
 	/// </summary>
 	public static Vector3 Bubble_POINT;
	public static Vector3 WALL_POINT;
	public static Vector3 WALL_POINT_DIRECTION;
	public static Vector3 WALL_TARGETPOINT;
	
	/// <summary>
	/// isDirectWay is true when the current frame found no wall bounce; SingleTargetPoint is
	/// refreshed only in that case and otherwise keeps its last direct-shot value.
	/// </summary>
	public static bool isDirectWay;
	public static Vector3 SingleTargetPoint; 
	
	
    /// <summary>
    /// SphereHitPoint2 is where the main sphere cast stopped; SphereHitPoint1 is where the second
    /// sphere cast, started 0.4 units down the bounce, stopped.
    /// </summary>
    public Vector3 SphereHitPoint1;
    public Vector3 SphereHitPoint2;
	
	
	
	public static Vector3 BUBBLETARGET;
	public static Vector3 BUBBLETARGET_OBJECT;
	
	
	public Color[] BubblesColors;
	/// <summary>
	/// SetLineColor indexes these from 0 to 6, so DotMaterials and DotMaterialsExtra each need at
	/// least seven entries.
	/// </summary>
	public Material[] DotMaterials;
	public Material[] DotMaterialsExtra;
	private GamePlayUserData playerData;
	
	private bool isRayVisible = true;
	
	public Transform goTransform;
	
	private LineRenderer lineRenderer;
	public  LineRenderer extraLineRenderer;
	private Vector3 firstHitPoint;
	
	/// <summary>
	/// Static and reassigned in Start, to 2 when extraPrecision is positive and to 1 otherwise;
	/// only a value above 1 lets a wall hit turn on the bounce line.
	/// </summary>
	public static int nReflections = 1;
	
    /// <summary>
    /// Sphere radii: size_a for the first cast from the shooter, size_b for both casts along the
    /// bounce.
    /// </summary>
    public float size_a= 0.21f;
    public float size_b = 0.25f;

 	private Ray ray;
 	
  	private RaycastHit hit;
	private Vector3 inDirection;
	private int nPoints;
	
	/// <summary>
	/// Start keeps this inactive, yet SetLineColor still gives it a material in single-reflection
	/// mode.
	/// </summary>
	public GameObject tmpPlane;
	
 	private bool isRefflection = false;
	
 	public LayerMask mask;
 	public LayerMask mask1;
	
	/// <summary>
	/// Layers tested by the per-frame casts; in single-reflection mode RayCastCalulate replaces it
	/// with mask1 every frame, otherwise the inspector value stands.
	/// </summary>
	public LayerMask RayCastCalulateMask;
 	
    /// <summary>
    /// Fetched in Awake so that Start, which runs later, can use lineRenderer; the LineRenderer
    /// must be on this same GameObject.
    /// </summary>
    void Awake()
    	{
       	 // Grab the LineRenderer component

        lineRenderer = GetComponent<LineRenderer>();

    	}

    void Start()
    	{
		
		tmpPlane.SetActive(false);
		
		// Both branches enable the main line; they differ only in nReflections.
		if (GamePlayUserData.extraPrecision > 0) 
		{
			nReflections = 2;
			tmpPlane.SetActive(false);
			lineRenderer.enabled = true;
		}
		else
		{
			nReflections = 1;
			lineRenderer.enabled = true;
		}
		
			
   		 lineRenderer.SetVertexCount(2);

		// Starts a quarter unit ahead of goTransform along its forward axis; RayCastCalulate later
		// adds a -0.7 z shift to this.
		lineRenderer.SetPosition(0, goTransform.position + goTransform.forward/4f  );
		
					lineRenderer.material.mainTextureScale = new Vector2(12, 1);
		
   		 // Cast out from here in World Space and save it in 'hit'

		if(Physics.SphereCast (goTransform.position , 0.2f , Vector3.up, out hit, 100 , mask1))
       
       		 lineRenderer.SetPosition(1, hit.point);
			 
			 
    	}    	
	
	
	
	
	
	
	
	/// <summary>
	/// Rebuilds both lines each frame. A thin raycast fixes the aim direction, and a sphere cast of
	/// radius size_a fixes how far a bubble travels. On a miss, a RaycastHit keeps its default
	/// zeroed values, and the steps below use them unchanged.
	/// </summary>
	void RayCastCalulate()
	{
		
		// Resets the bounce state up front in single-reflection mode; the sphere-cast branch below
		// still turns extraLineRenderer off whenever that cast hits something.
		if(nReflections == 1)
		{
 		    extraLineRenderer.enabled = true;
            RayCastCalulateMask = mask1;
            isRefflection = false;
	
		}
		
 		Ray transRay = new Ray(goTransform.position,  goTransform.forward);
      
		RaycastHit lineHit;
		
		
		
		if(Physics.Raycast(transRay, out lineHit, Mathf.Infinity , RayCastCalulateMask))
        {
        }
       
	   
		RaycastHit sphHit;
        if (Physics.SphereCast(transRay, size_a, out sphHit, Mathf.Infinity , RayCastCalulateMask))  
		{
            // A bounce counts only when the wide cast hits an object named exactly wall_collider
            // and two reflections are allowed. In two-reflection mode a miss leaves isRefflection
            // and the extra line as the previous frame set them.
            if (sphHit.collider.gameObject.name == "wall_collider" && nReflections > 1)
            {
            	extraLineRenderer.enabled = true;
                isRefflection = true;
            }
            else
            {
               extraLineRenderer.enabled = false;
               isRefflection = false;
            }
                 
	}
	 	 SphereHitPoint2 = sphHit.point;
	 	Bubble_POINT = sphHit.point;

        // The reflections are crossed. The sphere ray starts at the sphere hit with z forced to 0
        // but bounces off the thin ray's normal. The line ray starts at the thin hit and bounces
        // off the sphere's normal.
        Vector3 lineSphReflection = Vector3.Reflect(transRay.direction, sphHit.normal);
        Vector3 lineRayReflection = Vector3.Reflect(transRay.direction, lineHit.normal);

        Vector3 inLinePoint = lineHit.point - new Vector3(0,0,0);
        Ray sphReflectRay = new Ray(new Vector3(sphHit.point.x, sphHit.point.y, 0), lineRayReflection);
        Ray lineReflectRay = new Ray(inLinePoint, lineSphReflection);        

        RaycastHit sphReflectHit;
        
        if(Physics.Raycast(sphReflectRay, out sphReflectHit, Mathf.Infinity , RayCastCalulateMask))
        {
        }
        
        RaycastHit lineReflectHit;
        // lineReflectHit sets the first length of the bounce line; the red debug line is drawn
        // only in the editor.
        if (Physics.SphereCast(lineReflectRay, size_b, out lineReflectHit, Mathf.Infinity , RayCastCalulateMask))
        {
            Debug.DrawLine(lineReflectRay.origin, lineReflectHit.point, Color.red);
        }		
 
		       
        lineRenderer.SetVertexCount(2);

        // Both ends of the main line get the same -0.7 z offset.
        lineRenderer.SetPosition(0, goTransform.position + goTransform.forward/4f - new Vector3(0,0,0.7f ));
		
		Vector3 dest = new Vector3(lineHit.point.x, lineHit.point.y, -.1f);
		// Direction comes from the thin ray and length from the sphere cast. With the sphere
		// stopping 5 units out and the thin hit 5.2 units out, the end lands 5 units toward the
		// thin hit. MoveTowards never passes dest, so a longer sphere distance is clamped at the
		// thin hit.
		Vector3 point = Vector3.MoveTowards(goTransform.position, dest, Vector3.Distance(goTransform.position, sphHit.point));
        lineRenderer.SetPosition(1, point - new Vector3(0,0,0.7f));
		
			
		// Tiles the dot texture 1.6 times per unit of length, so a 5-unit line gets 8 repeats and
		// dot spacing stays the same as the line grows.
		lineRenderer.material.mainTextureScale = new Vector2( 1.6f*Vector3.Distance(goTransform.position, point), 1 );

				
		if(isRefflection)
		{
			// Position 1 is written twice here and again after the second cast below; the last
			// write is the one drawn.
			extraLineRenderer.SetPosition(0, lineReflectRay.origin);
			extraLineRenderer.SetPosition(1, sphReflectHit.point);
		
			dest = new Vector3(sphReflectHit.point.x, sphReflectHit.point.y, 0f);
			point = Vector3.MoveTowards(lineReflectRay.origin, dest, Vector3.Distance(lineReflectRay.origin, lineReflectHit.point));
			extraLineRenderer.SetPosition(1, point);
			
			extraLineRenderer.material.mainTextureScale = new Vector2( 1.6f*Vector3.Distance(lineReflectRay.origin, point), 1  );
			
			
  		}
		if(isRefflection)
		{
			
			isDirectWay = false ;
			
			// WALL_POINT sits 0.4 units from the bounce origin toward the bounce end, and the
			// second sphere cast starts there.
			WALL_POINT =  Vector3.MoveTowards(lineReflectRay.origin, point , 0.4f);
			WALL_POINT_DIRECTION =  dest;
			WALL_TARGETPOINT = point;
		}
		else
		{	
			
			isDirectWay = true;
			WALL_TARGETPOINT = SphereHitPoint2;
			SingleTargetPoint = SphereHitPoint2;
		}
		
		
		
		
		// Runs whether or not a bounce was found; on a direct shot, WALL_POINT and
		// WALL_POINT_DIRECTION still hold values from earlier frames.
		Vector3 direction = WALL_POINT_DIRECTION - WALL_POINT;
		float distance = direction.magnitude;
		Vector3 normDirection = direction / distance;
		Ray ray = new Ray(WALL_POINT , normDirection);
		
        RaycastHit sphReflectHit1;
        if (Physics.SphereCast(ray, size_b, out sphReflectHit1, Mathf.Infinity , RayCastCalulateMask))  //size_b = 0.25
        {
        }
		SphereHitPoint1 = sphReflectHit1.point;
		
		// Final bounce end: from the bounce origin toward the x and y of sphReflectHit, cut to the
		// distance of the second sphere hit. It replaces the earlier position 1.
		dest = new Vector3(sphReflectHit.point.x, sphReflectHit.point.y, 0f);
		point = Vector3.MoveTowards(lineReflectRay.origin, dest, Vector3.Distance(lineReflectRay.origin, sphReflectHit1.point));
		extraLineRenderer.SetPosition(1, point);
			
		extraLineRenderer.material.mainTextureScale = new Vector2( 1.6f*Vector3.Distance(lineReflectRay.origin, point), 1  );
		
		// Updated to the final end only when bouncing; a direct shot keeps the sphere hit set
		// above.
		if(isRefflection)
		{
			WALL_TARGETPOINT = point;
		}
		
		// Kept for the next frame, where a direct shot reads it in the direction calculation
		// above.
		WALL_POINT_DIRECTION = sphReflectHit1.point;
 	}
	
	  void OnDrawGizmos()
	  {
	  }	
	
	
	
	
	
	
	
	
	
	void Update ()
	{
	
  		RayCastCalulate();

	}

	
	public void TurnOffRay()
	{
		isRayVisible = false;

	}

	public void TurnOnRay()
	{
 		isRayVisible = true;
	}

	/// <summary>
	/// Picks a material slot by the case-sensitive first three characters of materialName: yel 0,
	/// byb or red 1, lig 2, gre 3, bub or blu 4, ora 5, anything else 6. A name starting red uses
	/// slot 1. Names shorter than three characters make Substring throw
	/// ArgumentOutOfRangeException. In single-reflection mode tmpPlane gets the same slot with 15
	/// by 1 tiling.
	/// </summary>
	public void SetLineColor(string materialName)
	{
		if(materialName.Substring(0,3) ==  "yel")
		{
			if(nReflections == 1)
			{
				tmpPlane.renderer.material = DotMaterials[0];
				tmpPlane.renderer.material.mainTextureScale = new Vector2(15, 1);
			}
			
     		lineRenderer.material = DotMaterials[0];
     		extraLineRenderer.material = DotMaterialsExtra[0];
		}
		else if(materialName.Substring(0,3) ==  "byb" ||  materialName.Substring(0,3) ==  "red")
		{
			if(nReflections == 1)
			{
				tmpPlane.renderer.material = DotMaterials[1];
				tmpPlane.renderer.material.mainTextureScale = new Vector2(15, 1);
			}
			lineRenderer.material = DotMaterials[1];
     		extraLineRenderer.material = DotMaterialsExtra[1];
			
		}
		else if(materialName.Substring(0,3) ==  "lig")
		{
  			if(nReflections == 1)
			{
				tmpPlane.renderer.material = DotMaterials[2];
				tmpPlane.renderer.material.mainTextureScale = new Vector2(15, 1);
 			}
			
			lineRenderer.material = DotMaterials[2];
     		extraLineRenderer.material = DotMaterialsExtra[2];
		}
		else if(materialName.Substring(0,3) ==  "gre")
		{
			if(nReflections == 1)
			{
				tmpPlane.renderer.material = DotMaterials[3];
				tmpPlane.renderer.material.mainTextureScale = new Vector2(15, 1);
 
			}
			lineRenderer.material = DotMaterials[3];
     		extraLineRenderer.material = DotMaterialsExtra[3];
		}
		else if(materialName.Substring(0,3) ==  "bub" || materialName.Substring(0,3) ==  "blu" )
		{
			if(nReflections == 1)
			{
   				tmpPlane.renderer.material = DotMaterials[4];
				tmpPlane.renderer.material.mainTextureScale = new Vector2(15, 1);
			}
			lineRenderer.material = DotMaterials[4];
     		extraLineRenderer.material = DotMaterialsExtra[4];
		}
		else if(materialName.Substring(0,3) ==  "ora")
		{
			if(nReflections == 1)
			{
				tmpPlane.renderer.material = DotMaterials[5];
				tmpPlane.renderer.material.mainTextureScale = new Vector2(15, 1);
			}
			lineRenderer.material = DotMaterials[5];
     		extraLineRenderer.material = DotMaterialsExtra[5];
		}
		else
		{
			if(nReflections == 1)
			{
				tmpPlane.renderer.material = DotMaterials[6];
				tmpPlane.renderer.material.mainTextureScale = new Vector2(15, 1);
			}
			
			lineRenderer.material = DotMaterials[6];
     		extraLineRenderer.material = DotMaterialsExtra[6];
		}
		
		
		
 
	}

}
