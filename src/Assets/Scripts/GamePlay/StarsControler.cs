/*
 * Draws the level's three-star progress bar. Each frame, StarsControl reads the score and
 * stretches the line renderer for the score's band, mapping score linearly to an x position
 * between star markers. Start loads the gold star texture from Resources and builds three regions
 * from the thresholds in GamePlayUserData.levelStars and the x positions of starsPoints. When the
 * score first passes a threshold, the star turns gold and a sound and effect play, and activeStars
 * stops this from repeating. RestoreStars resets the textures, flags and line lengths.
 */
using UnityEngine;

public class StarsControler : MonoBehaviour
{
	private int star_1;
	private int star_2;
	private int star_3;
	
	public Texture2D newStar;
	public Texture2D Oldstar;

	public LineRenderer line1;
	public LineRenderer line2;
	public LineRenderer line3;
	
	float y_position =0;
	/// <summary>
	/// Needs at least four entries: 0–2 start each segment, and 3 ends the third.
	/// </summary>
	public Transform[] starsPoints;
	
	int actualScore;
	
	public GameObject starEffect;
	
	private GamePlayUserData userData;
	
	

	public MeshRenderer[] starsRender = new MeshRenderer[3];
	bool[] activeStars = new bool[3];
	
	/// <summary>
	/// Each region maps the score range Ax..Bx to the x range Ay..By; despite their names, Ay and
	/// By hold x coordinates.
	/// </summary>
	StarsControler.regions[] StarRegion = new StarsControler.regions[3];
	
	public string assetRoot = "Graphics";
	public string assetPaht = "GamePlay/Stars";
	
	public string goldStarPath = "hud_progres_goldStar";
	
	public void RestoreStars()
	{
		// Setting both ends of each line at its start point collapses the bars to zero length.
		starsRender[0].material.mainTexture = Oldstar;
		starsRender[1].material.mainTexture = Oldstar;
		starsRender[2].material.mainTexture = Oldstar;
		
		this.activeStars[0] = false;
		this.activeStars[1] = false;
		this.activeStars[2] = false;
		
		line1.SetPosition(0, starsPoints[0].position);
		line2.SetPosition(0, starsPoints[1].position);
		line3.SetPosition(0, starsPoints[2].position);
		
		line1.SetPosition(1, starsPoints[0].position);
		line2.SetPosition(1, starsPoints[1].position);
		line3.SetPosition(1, starsPoints[2].position);
		
	}
	
	void Start()
	{
		// Replaces any inspector value of newStar with the loaded texture.
		newStar = setTexture(this.goldStarPath);
		
		this.userData = GameObject.Find("-MainComponents").GetComponent<GamePlayUserData>();
		this.star_1 = this.userData.levelStars[0];
		this.star_2 = this.userData.levelStars[1];
		this.star_3 = this.userData.levelStars[2];
		
		activeStars[0] = false;
		activeStars[1] = false;
		activeStars[2] = false;
		
		// The first region starts at score 0, so the first bar grows from the start of the bar.
		StarRegion[0].Ax = 0;
		StarRegion[0].Ay = starsPoints[0].position.x;
		StarRegion[0].Bx = this.star_1;
		StarRegion[0].By = starsPoints[1].position.x;
		
		StarRegion[1].Ax = this.star_1;
		StarRegion[1].Ay = starsPoints[1].position.x;
		StarRegion[1].Bx = this.star_2;
		StarRegion[1].By = starsPoints[2].position.x;
		
		StarRegion[2].Ax = this.star_2;
		StarRegion[2].Ay = starsPoints[2].position.x;
		StarRegion[2].Bx = this.star_3;
		StarRegion[2].By = starsPoints[3].position.x;
	}
	
	
	
	private Texture2D setTexture(string textureName)
	{
		// Builds "Graphics/" + GraphicPrefix + "/GamePlay/Stars/" + name, so a different graphic
		// prefix loads a matching texture set.
		string filename = this.assetRoot + "/" + DeviceSupportInfo.GraphicPrefix + "/" + this.assetPaht + "/" + textureName;
		return Resources.Load(filename, typeof(Texture2D)) as Texture2D;
	}
	
	public void StarsControl()
	{
		actualScore = userData.GetCurrentPlayerScore();
		
		if(actualScore <= star_1 )
		{
			// Slope and intercept of the line through (Ax, Ay) and (Bx, By). For example, with
			// star_1 = 1000 and x running from -2 to 0, tan0 is 0.002 and b0 is -2, so a score of
			// 500 gives x = -1.
			float tan0 = (StarRegion[0].By - StarRegion[0].Ay)/(StarRegion[0].Bx - StarRegion[0].Ax);
			float b0 = StarRegion[0].Ay - ( tan0 * StarRegion[0].Ax);
			
			y_position  = tan0 * actualScore + b0;
			
			line1.SetPosition(0, starsPoints[0].position);
			line1.SetPosition(1, new Vector3(y_position,starsPoints[0].position.y,starsPoints[0].position.z));
		}
		
		else if(actualScore > star_1 && actualScore <= star_2 )
		{
			// On first entering band two, line1 is filled to its end, star 0 turns gold and the
			// tutorial is told via CheckFirstStarTutorial.
			if(activeStars[0] == false)
			{
				GameObject.Find("-Sounds").SendMessage("PlayStarGetSound");
				line1.SetPosition(1, new Vector3(StarRegion[0].By,starsPoints[0].position.y,starsPoints[0].position.z));
				starsRender[0].material.mainTexture = newStar;
				Instantiate(starEffect, starsRender[0].transform.position + new Vector3(0.2f,0,-0.2f), starsRender[0].transform.rotation);
				
				activeStars[0] = true;
				
				GameObject.Find("-Tutorial").SendMessage("CheckFirstStarTutorial");
			}
			
			float tan = (StarRegion[1].By - StarRegion[1].Ay)/(StarRegion[1].Bx - StarRegion[1].Ax);
			float b = StarRegion[1].Ay - ( tan * StarRegion[1].Ax);
			
			y_position  = tan * actualScore + b;
			
			line2.SetPosition(0, starsPoints[1].position);
			line2.SetPosition(1, new Vector3(y_position,starsPoints[1].position.y,starsPoints[0].position.z));
		}
		
		else if(actualScore > star_2 && actualScore <= star_3 )
		{
			if(activeStars[1] == false)
			{
				line1.SetPosition(1, new Vector3(StarRegion[0].By,starsPoints[0].position.y,starsPoints[0].position.z));
				line2.SetPosition(1, new Vector3(StarRegion[1].By,starsPoints[1].position.y,starsPoints[0].position.z));
				
				GameObject.Find("-Sounds").SendMessage("PlayStarGetSound");
				starsRender[0].material.mainTexture = newStar;
				starsRender[1].material.mainTexture = newStar;
				Instantiate(starEffect, starsRender[1].transform.position + new Vector3(0.2f,0,-0.2f), starsRender[1].transform.rotation);
				
				activeStars[1] = true;
			}
			
			
			float tan1 = (StarRegion[2].By - StarRegion[2].Ay)/(StarRegion[2].Bx - StarRegion[2].Ax);
			float b1 = StarRegion[2].Ay - ( tan1 * StarRegion[2].Ax);
			
			y_position  = tan1 * actualScore + b1;
			
			line3.SetPosition(0, starsPoints[2].position);
			line3.SetPosition(1, new Vector3(y_position,starsPoints[2].position.y,starsPoints[0].position.z));
		}
		
		else
		{
			// Scores above star_3 land here; once activeStars[2] is set, further frames change
			// nothing.
			if(activeStars[2] == false)
			{
				line2.SetPosition(1, new Vector3(StarRegion[1].By,starsPoints[1].position.y,starsPoints[0].position.z));
				line1.SetPosition(1, new Vector3(StarRegion[0].By,starsPoints[0].position.y,starsPoints[0].position.z));
				line3.SetPosition(0, starsPoints[2].position);
				line3.SetPosition(1, new Vector3(StarRegion[2].By,starsPoints[2].position.y,starsPoints[0].position.z));
				
				GameObject.Find("-Sounds").SendMessage("PlayStarGetSound");
				starsRender[0].material.mainTexture = newStar;
				starsRender[1].material.mainTexture = newStar;
				starsRender[2].material.mainTexture = newStar;
				
				Instantiate(starEffect, starsRender[2].transform.position + new Vector3(0.2f,0,-0.2f), starsRender[2].transform.rotation);
				activeStars[2] = true;
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The score is polled every frame, so star changes show in the same frame the score rises.
		StarsControl();
	}
	
	public struct regions
	{
		public float Ax;
		public float Ay;
		
		public float Bx;
		public float By;
	}
}
