/*
 * Switches scenes and survives every load. LoadScene lets the store step swap the target and
 * records the scene being left. It then saves game data, kills tweens with id 0, stores the target
 * in RequestedScene and opens the "loading" scene, which reads that value back.
 */
using UnityEngine;
using System.Collections.Generic;

public class GL_Loading : MonoBehaviour 
{
	#region Singleton
	static GL_Loading m_Instance;
	public static GL_Loading Instance 
	{
		get {
			// Only finds an existing object and returns null if none is in the scene.
			if (!m_Instance) 
			{
				m_Instance = FindObjectOfType (typeof(GL_Loading)) as GL_Loading;
			}
			return m_Instance;
		}
	}
	void OnDestroy ()
	{
		m_Instance = null;
	}
	#endregion
	#region Attributes
	public Scenes_Ench RequestedScene { get; private set; }
	Scenes_Ench CurrentScene
	{
		get
		{
			Scenes_Ench cs;
			try
			{
				// The loaded level name is matched case-insensitively, and a name with no enum
				// member falls back to garden_menu.
				cs = (Scenes_Ench)System.Enum.Parse(typeof(Scenes_Ench), Application.loadedLevelName, true);
			}
			catch(System.ArgumentException)
			{
				cs = Scenes_Ench.garden_menu;
			}
			return cs;
		}
	}
	
	#endregion
	void Awake()
	{
		DontDestroyOnLoad(this.gameObject);
	}
	
	public void LoadRoom(RoomId roomId)
	{
		LoadScene(RoomToScene(roomId));
	}
	
	public static Scenes_Ench RoomToScene(RoomId roomId)
	{
		// This parse is case-sensitive, so the lower-cased room name must match a member exactly
		// or Enum.Parse throws.
		return (Scenes_Ench)System.Enum.Parse(typeof(Scenes_Ench), roomId.ToString().ToLower());
	}
	
	public static Scenes_Ench NameToScene(string name)
	{
		return (Scenes_Ench)System.Enum.Parse(typeof(Scenes_Ench), name, true);
	}
	
	public void LoadScene (Scenes_Ench scene)
	{
		STORE_BuyManager.Instance.TryShowStore(ref scene);
		
		// This is read before the load, so it records the scene being left rather than the target.
		DataController.Instance.GameData.AccountGlobalController.LastScene = CurrentScene;
		DataController.Instance.GameData.SaveData();
		
		// Destroy the running tweens with id 0 before loading the new scene
		List<AbstractGoTween> tweens = Go.tweensWithId(0);
		if(tweens != null && tweens.Count > 0)
		{
			for(int i=0; i < tweens.Count; i++)
			{
				tweens[i].destroy();
			}
		}
		
		RequestedScene = scene;
		Application.LoadLevel("loading");
	}
}
