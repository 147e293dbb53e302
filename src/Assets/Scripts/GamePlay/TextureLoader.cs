/*
 * Picks a texture quality folder from the screen width in Awake and loads the caveman's textures
 * from Resources into the player prefab's child renderers.
 */
using UnityEngine;

public class TextureLoader : MonoBehaviour {
	string folderLocation = "Graphics/GamePlayTextures_low";
	
	void Awake(){
		SetTextureFolderLocation();
		ApllyTextures();
	}
	
	void SetTextureFolderLocation(){
		// Widths below 800 use low, 800 to 1499 use medium, and 1500 or more use high; for example
		// 1024 selects "_med" and 1500 selects "_hig".
		if (Screen.width < 800) {
            folderLocation = "Graphics/GamePlayTextures_low";			
		} else if (Screen.width >= 800 && Screen.width < 1500) {
            folderLocation = "Graphics/GamePlayTextures_med";
        } else {
            folderLocation = "Graphics/GamePlayTextures_hig";
        }
	}
	
	void ApllyTextures(){
		GameObject player = GameObject.Find("-Player_Prefab");
		// Textures are set on sharedMaterial, so every renderer sharing that material changes too.
		// Each child path must exist, or FindChild returns null and the assignment throws.
		player.transform.FindChild("woods").renderer.sharedMaterial.mainTexture = Resources.Load(folderLocation + "/Player/caveman_wood") as Texture2D;
        player.transform.FindChild("Player/Body").renderer.sharedMaterial.mainTexture = Resources.Load(folderLocation + "/Player/caveman_body") as  Texture2D;
        player.transform.FindChild("Player/Body/Arm").renderer.sharedMaterial.mainTexture = Resources.Load(folderLocation + "/Player/caveman_arm_upper") as Texture2D;
        player.transform.FindChild("Player/Body/Arm/Hand").renderer.sharedMaterial.mainTexture = Resources.Load(folderLocation + "/Player/caveman_hand") as Texture2D;
        player.transform.FindChild("Player/Body/Head").renderer.sharedMaterial.mainTexture = Resources.Load(folderLocation + "/Player/caveman_head") as Texture2D;
		player.transform.FindChild("Player/Shooter/Shoter_Object").renderer.sharedMaterial.mainTexture = Resources.Load(folderLocation + "/Player/caveman_emiter") as Texture2D;
        player.transform.FindChild("Player/circle_1/Shoter_Object_01").renderer.sharedMaterial.mainTexture = Resources.Load(folderLocation + "/Player/caveman_wheel") as Texture2D;
        player.transform.FindChild("Player/circle_2/Shoter_Object_02").renderer.sharedMaterial.mainTexture =  Resources.Load(folderLocation + "/Player/caveman_wheel") as Texture2D;
        // Both legs load the same texture.
        player.transform.FindChild("Player/L-Leg").renderer.sharedMaterial.mainTexture = Resources.Load(folderLocation + "/Player/caveman_leg_right") as Texture2D;
        player.transform.FindChild("Player/R-Leg").renderer.sharedMaterial.mainTexture = Resources.Load(folderLocation + "/Player/caveman_leg_right") as Texture2D;
	}
}
