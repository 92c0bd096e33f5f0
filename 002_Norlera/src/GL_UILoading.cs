/*
 * Drives the loading scene. On Awake it takes GL_Loading's RequestedScene and picks portrait
 * orientation for scenes whose names start with "BE_", landscape otherwise. It then shows its
 * children and sets an icon and a localized title for that scene. After waiting several
 * end-of-frame steps, it loads the target. The icon texture comes from Resources and is unloaded
 * when this object is destroyed by the level change.
 */
using UnityEngine;
using System.Collections;


public class GL_UILoading : MonoBehaviour 
{
	#region Singleton
	static GL_UILoading m_Instance;
	public static GL_UILoading Instance 
	{
		get {
			// Only finds an existing object and never creates one.
			if (!m_Instance) {
				m_Instance = FindObjectOfType (typeof(GL_UILoading)) as GL_UILoading;
			}
			return m_Instance;
		}
	}
	void OnDestroy ()
	{
		// Frees the icon that UpdateImageAndText loaded, once the loading scene is torn down.
		UnloadLastTexture();
		m_Instance = null;
	}
	#endregion
	
	#region Attributes
	public UILocalize LclTitle;
	public UITexture TexIcon;
	#endregion
	
	#region Mono
	void Awake()
	{
		// GL_Loading persists across loads, so the RequestedScene it set before opening this scene
		// can still be read here.
		LoadScene(GL_Loading.Instance.RequestedScene);
	}
	#endregion
	
	#region UserFunctions
	void UnloadLastTexture ()
	{
		Resources.UnloadAsset(TexIcon.mainTexture);
		TexIcon.mainTexture = null;
	}
	
	void LoadScene (Scenes_Ench scene)
	{
		// For example, BE_T1_01 gives portrait and kitchen gives landscape.
		if(scene.ToString().StartsWith("BE_"))
		{
			// Both the stored orientation setting and the live orientation are updated.
			MobileOrientation.Instance.ScreenOrientation = ScreenOrientation.Portrait;
			MobileOrientation.Instance.UpdateOrientation(ScreenOrientation.Portrait);
		}
		else
		{
			MobileOrientation.Instance.ScreenOrientation = ScreenOrientation.LandscapeLeft;
			MobileOrientation.Instance.UpdateOrientation(ScreenOrientation.LandscapeLeft);
		}
		
		
		// Activate all children of the loading screen
		foreach(Transform child in this.transform)
			child.gameObject.SetActive(true);
		
		
		UpdateImageAndText(scene);
		PerformLoad(scene);
	}
	
	void UpdateImageAndText(Scenes_Ench scene)
	{
		string texturePath = string.Empty;
		string lclTitleKey = string.Empty;
		
		// Every branch of FetchPathAndKey writes both values, so the empty starting values are
		// always replaced.
		FetchPathAndKey(scene, ref texturePath, ref lclTitleKey);
		
		// An empty path, as for store, garden_menu and unlisted scenes, hides the icon instead of
		// loading one.
		if(string.IsNullOrEmpty(texturePath))
			TexIcon.enabled = false;
		else
		{
			TexIcon.enabled = true;
			// For kitchen this loads Loading/TH_Map_KITCHEN, and a missing asset leaves
			// mainTexture null.
			TexIcon.mainTexture = Resources.Load(texturePath, typeof(Texture2D)) as Texture2D;
		}
		
		LclTitle.key = lclTitleKey;
		// Localize is called directly so the new key takes effect right away.
		LclTitle.Localize();
	}
	
	void FetchPathAndKey(Scenes_Ench scene, ref string path, ref string key)
	{
		string pth = "Loading/";
		
		// Each group of game scenes shares one trunk icon and name key, each room scene has its
		// own map icon, and any unlisted scene gets the generic Loading title with no icon.
		switch(scene)
		{
		case Scenes_Ench.Chef_LevelSelection :
		case Scenes_Ench.CH_Tutorial :
		case Scenes_Ench.CH_D1 :
		case Scenes_Ench.CH_D2 :
		case Scenes_Ench.CH_D3 :
		case Scenes_Ench.CH_D4 :
		case Scenes_Ench.CH_D5 :
		case Scenes_Ench.CH_D6 :
		case Scenes_Ench.CH_D7 :
			path = pth + "TH_Trunk_Chef_Icon";
			key = "CH_Name";
			break;
			
		case Scenes_Ench.BE_Menu :
		case Scenes_Ench.BE_Tutorial :
		case Scenes_Ench.BE_T1_01:
		case Scenes_Ench.BE_T1_02:
		case Scenes_Ench.BE_T1_03:
		case Scenes_Ench.BE_T1_04:
		case Scenes_Ench.BE_T1_05:
		case Scenes_Ench.BE_T1_06:
		case Scenes_Ench.BE_T1_07:
		case Scenes_Ench.BE_T1_08:
		case Scenes_Ench.BE_T1_09:
		case Scenes_Ench.BE_T1_10:
		case Scenes_Ench.BE_T2_01:
		case Scenes_Ench.BE_T2_02:
		case Scenes_Ench.BE_T2_03:
		case Scenes_Ench.BE_T2_04:
		case Scenes_Ench.BE_T2_05:
		case Scenes_Ench.BE_T2_06:
		case Scenes_Ench.BE_T2_07:
		case Scenes_Ench.BE_T2_08:
		case Scenes_Ench.BE_T2_09:
		case Scenes_Ench.BE_T2_10:
		case Scenes_Ench.BE_T3_01:
		case Scenes_Ench.BE_T3_02:
		case Scenes_Ench.BE_T3_03:
		case Scenes_Ench.BE_T3_04:
		case Scenes_Ench.BE_T3_05:
		case Scenes_Ench.BE_T3_06:
		case Scenes_Ench.BE_T3_07:
		case Scenes_Ench.BE_T3_08:
		case Scenes_Ench.BE_T3_09:
		case Scenes_Ench.BE_T3_10:
			path = pth + "TH_Trunk_Twiggy_Icon";
			key = "BE_Name";
			break;
			
		case Scenes_Ench.ST_Menu :
		case Scenes_Ench.ST_W1_01 :
		case Scenes_Ench.ST_W1_02 :
		case Scenes_Ench.ST_W1_03 :
		case Scenes_Ench.ST_W1_04 :
		case Scenes_Ench.ST_W1_05 :
		case Scenes_Ench.ST_W2_01 :
		case Scenes_Ench.ST_W2_02 :
		case Scenes_Ench.ST_W2_03 :
		case Scenes_Ench.ST_W2_04 :
		case Scenes_Ench.ST_W2_05 :
		case Scenes_Ench.ST_W3_01 :
		case Scenes_Ench.ST_W3_02 :
		case Scenes_Ench.ST_W3_03 :
		case Scenes_Ench.ST_W3_04 :
		case Scenes_Ench.ST_W3_05 :
			path = pth + "TH_Trunk_Stomp_Icon";
			key = "ST_Name";
			break;
			
		case Scenes_Ench.ED_LevelSelection :
		case Scenes_Ench.ED_Tutorial :
		case Scenes_Ench.ED_W1_01 :
		case Scenes_Ench.ED_W1_02 :
		case Scenes_Ench.ED_W1_03 :
		case Scenes_Ench.ED_W1_04 :
		case Scenes_Ench.ED_W1_05 :
		case Scenes_Ench.ED_W2_01 :
		case Scenes_Ench.ED_W2_02 :
		case Scenes_Ench.ED_W2_03 :
		case Scenes_Ench.ED_W2_04 :
		case Scenes_Ench.ED_W2_05 :
		case Scenes_Ench.ED_W3_01 :
		case Scenes_Ench.ED_W3_02 :
		case Scenes_Ench.ED_W3_03 :
		case Scenes_Ench.ED_W3_04 :
		case Scenes_Ench.ED_W3_05 :
			path = pth + "TH_Trunk_Edison_Icon";
			key = "ED_Name";
			break;
			
		case Scenes_Ench.hall:
			path = pth + "TH_Map_HALL";
			key = "Hall";
			break;
			
		case Scenes_Ench.garden:
			path = pth + "TH_Map_GARDEN";
			key = "Garden";
			break;
			
		case Scenes_Ench.basement:
			path = pth + "TH_Map_BASEMENT";
			key = "Basement";
			break;
			
		case Scenes_Ench.living:
			path = pth + "TH_Map_LIVING";
			key = "Living";
			break;
			
		case Scenes_Ench.kitchen:
			path = pth + "TH_Map_KITCHEN";
			key = "Kitchen";
			break;
		case Scenes_Ench.store:
			path = string.Empty;
			key = "TH_Purchases";
			break;
		case Scenes_Ench.garden_menu:
			path = string.Empty;
			key = "TH_MainMenu";
			break;	
		default:
			path = string.Empty;
			key = "Loading";
			break;
		}
	}
	
	
	void PerformLoad (Scenes_Ench scene)
	{
		// LoadLevel receives the enum member's name, so member names must match the scene names.
		StartCoroutine(LoadSceneAfterTickCR(scene.ToString()));
	}
	
	System.Collections.IEnumerator LoadSceneAfterTickCR (string sceneName)
	{
		// Waiting for the end of several frames gives the screen just set up time to be drawn
		// before LoadLevel is called.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		if(Screen.autorotateToPortrait)
		{
			// The first UIRoot's manualHeight changes only when portrait autorotation is allowed,
			// and this needs at least one UIRoot in UIRoot.list.
			UIRoot.list[0].manualHeight = 2048;
		}
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		Application.LoadLevel(sceneName);
	}
	#endregion
}
