/*
 * Singleton holding the polar-cartesian measurements the tree-logic scripts share. HeroDistance is
 * the radius, and Awake derives the circumference and its half from it. Start sets the
 * screen-orientation rules and, in play mode, randomly activates some of the scene's gear pickups
 * according to the current level's data.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//
// Attach this script as a parent object of your level
// it will store the polar-cartesian system's useful measurements
//
[ExecuteInEditMode()]
[AddComponentMenu("Custom/BE/World")]
public class BE_World : MonoBehaviour
{
	#region Inspector Variables
	
	public float HeroDistance = 3.5f;
	
	public Vector2 HeroStart = new Vector2(0, 10);
	
	#endregion //Inspector Variables
	#region Properties

	// The actual cicumference of the polar-cartesian system
	public float Circumference { get { return m_Circumference; } }
	
	public float HalfCircumference { get { return m_HalfCircumference; } }
	
	#endregion //Properties
	#region Member Variables
	
	private float m_Circumference;
	private float m_HalfCircumference;
	
	#endregion Member Variables
	
	#region Singleton
	
	static private BE_World m_Instance;
	
	/// <summary>
	/// A World created here gets Awake at AddComponent time, with the default HeroDistance of 3.5.
	/// </summary>
	static public BE_World Instance
	{
		get
		{
			if(!m_Instance)
			{
				m_Instance = FindObjectOfType(typeof(BE_World)) as BE_World;
				if(!m_Instance)
				{
					GameObject temp;
					temp = new GameObject();
					temp.name = "World";
					m_Instance = temp.AddComponent(typeof(BE_World)) as BE_World;
				}
			}
			return m_Instance;
		}
	}
	
	#endregion // Singleton
	
	#region Monobehaviour
	
	void Awake()
	{
		// Circumference stays 0 until this runs, so readers must not query it before the World has
		// woken.
		m_Circumference = MathHelper.CircumferenceByRadius(HeroDistance);
		m_HalfCircumference = m_Circumference / 2;
	}
	
	void Start() {
		Screen.orientation = ScreenOrientation.Portrait;
		Screen.autorotateToLandscapeLeft = false;
		Screen.autorotateToLandscapeRight = false;
		Screen.autorotateToPortrait = true;
		Screen.autorotateToPortraitUpsideDown = true;
		
		
		
		// Starts in portrait and then allows automatic rotation, limited to the two portrait
		// orientations enabled above.
		Screen.orientation = ScreenOrientation.AutoRotation;
		
		if (Application.isPlaying)
			SelectGears();
	}
	
	void SelectGears()
	{
		Norlera.Controller.BrokenEngineLevelController leveldata =
			DataController.Instance.GameData.BrokenEngineController.Level();
		
		List<GameObject> gears = new List<GameObject>();
		// Gears are matched by the exact object name Pickup_Gear, and all of them are hidden
		// first.
		foreach (BE_Pickup pickup in FindObjectsOfType(typeof(BE_Pickup)))
		{
			if (pickup.name == "Pickup_Gear")
			{
				GameObject gear = pickup.gameObject;
				gears.Add (gear);
				gear.SetActive(false);
			}
		}
		
		gears.Shuffle();
		
		// Walks at most GearMax gears of the shuffled list. Range(0, 100) returns 0 to 99, so each
		// gear appears with GearChance percent odds. For example, GearMax 3 and GearChance 50
		// shows 0 to 3 gears.
		for (int i = 0; i < leveldata.GearMax && i < gears.Count; i++)
		{
			if (UnityEngine.Random.Range(0, 100) < leveldata.GearChance)
			{
				gears[i].SetActive(true);
			}
		}
	}
		
	
	void Update ()
	{
	}
	
	#endregion //Monobehaviour
}
