/*
 * Runs the tutorial as a sequence of missions gathered from Missions' children and ordered by a
 * two-digit name prefix. Only the mission at m_TutIndex is active. StartMissions begins it, and
 * mission scripts report back through HandleMissionComplete or HandleMissionFailed. Those put the
 * character to sleep and show a result panel. StartNextMission or RestartMission then enables the
 * next or the same mission. Pause and UnPause freeze time and temporarily hide whichever panels
 * were showing.
 */
using UnityEngine;
using System;
using Norlera.Controller;

public class BE_TutorialManager : MonoBehaviour {
	
	/// <summary>
	/// Raised with the index of the mission that failed.
	/// </summary>
	public event Action<int> MissionFailedEvent;
	
	
	
	#region Inspector
	
	public Transform Goal;
	public Transform EvilGoal;
	
	public Transform    Missions;
	public GameObject   MissionComplete;
	public GameObject   MissionFailed;
	
	public GameObject PauseScreen;
	public UIToggleButton BtnPause;
	
	#endregion //Inspector
	
	#region Singleton
	
	static private BE_TutorialManager m_Instance;
	
	/// <summary>
	/// Returns the scene's manager, or creates a GameObject holding a new one if none exists.
	/// </summary>
	static public BE_TutorialManager Instance
	{
		get
		{
			if(!m_Instance)
			{
				m_Instance = FindObjectOfType(typeof(BE_TutorialManager)) as BE_TutorialManager;
				if(!m_Instance)
				{
					GameObject temp;
					temp = new GameObject();
					temp.name = "BE_TutorialManager";
					m_Instance = temp.AddComponent(typeof(BE_TutorialManager)) as BE_TutorialManager;
				}
			}
			return m_Instance;
		}
	}
	
	void OnDestroy()
	{
		// Clears the selected world and level to -1 when the tutorial scene's manager goes away.
		Norlera.Controller.BrokenEngineController.SelectedWorld = -1;
		Norlera.Controller.BrokenEngineController.SelectedLevel = -1;
		Destroy(m_Instance);
		m_Instance = null;
	}
	#endregion // Singleton
	
	#region Member Variables
	
	private BE_TutorialMission[] m_Missions;
	
	private int m_TutIndex;
	
	#endregion
	
	
	#region Monobehaviour
	
	void Awake()
	{
		var missions = Missions.GetComponentsInChildren<BE_TutorialMission>();
		
		m_Missions = new BE_TutorialMission[missions.Length];
		
		foreach (var mission in missions)
		{
			// Missions stay disabled until StartMission enables the current one.
			mission.enabled = false;
			
			// The slot comes from the first two characters of the object name; for example,
			// "03_Jump" goes to slot 3. A name without two leading digits makes int.Parse throw,
			// and a number at or beyond the mission count throws out of range.
			int index = int.Parse(mission.gameObject.name.Substring(0, 2));
			
			m_Missions[index] = mission;
		}
		
		// Once the character reports ready, it is woken up.
		BE_Twiggy.Instance.ReadyEvent += () =>
		{
			
			BE_Twiggy.Instance.WakeUp();
			
		};
	}
	
	#endregion
	
	public void StartMissions()
	{
		BE_UIManager.Instance.StartBgFadeIn();
		
		// On the first call m_TutIndex is 0, so this starts the first mission.
		StartMission();
	}
	
	public void HideInfo()
	{
		m_Missions[m_TutIndex].HideInfo();
		
		BE_UIManager.Instance.StartBgFadeOut();
		
		BE_Twiggy.Instance.StopSleep();
	}
	
	public void HideRestart()
	{
		MissionFailed.SetActive(false);
	}
	
	public void HideContinue()
	{
		MissionComplete.SetActive(false);
	}
	
	void StartMission()
	{
		m_Missions[m_TutIndex].gameObject.SetActive(true);
		m_Missions[m_TutIndex].enabled = true;
	}
	
	public void HandleMissionComplete()
	{
		m_Missions[m_TutIndex].gameObject.SetActive(false);
		BE_Twiggy.Instance.StartSleep();
		
		BE_UIManager.Instance.StartBgFadeIn();
		
		MissionComplete.SetActive(true);
		
		BE_AudioManager.Instance.PlayOneShot(BE_Audio_OneShot.Chimes);
	}
	
	public void HandleMissionFailed()
	{
		MissionFailedEvent(m_TutIndex);
		
		BE_Twiggy.Instance.StartSleep();
		
		BE_UIManager.Instance.StartBgFadeIn();
		
		MissionFailed.SetActive(true);
	
		BE_AudioManager.Instance.PlayOneShot(BE_Audio_OneShot.InvertExit);
	}
	
	public void StartNextMission()
	{
		m_TutIndex++;
		
		// The unlock happens on moving to the last index. With 5 missions, reaching index 4
		// unlocks world 0 and its level 0.
		if (m_TutIndex == m_Missions.Length - 1)
		{
			// Last mission, unlock first level
			var worldInfo = DataController.Instance.GameData.BrokenEngineController.Worlds[0];
			
			worldInfo.Unlocked = true;
			
			worldInfo.Levels[0].Unlocked = true;
		}
		
		StartMission();
	}
	
	public void RestartMission()
	{
		HideRestart();
		// Disabling before StartMission makes re-enabling an actual toggle, so the mission's
		// enable and disable callbacks run again.
		m_Missions[m_TutIndex].ResetPosition();
		m_Missions[m_TutIndex].enabled = false;
		StartMission();
	}
	
	/// <summary>
	/// Lowers the goal not chosen to y 0 and lifts the chosen one to yPos, so only one goal is
	/// raised.
	/// </summary>
	public void MoveGoal(float yPos, bool isEvil)
	{
		if (isEvil)
		{
			Goal.position = new Vector3(Goal.position.x, 0, Goal.position.z);
			EvilGoal.position = new Vector3(EvilGoal.position.x, yPos, EvilGoal.position.z);
		}
		else
		{
			EvilGoal.position = new Vector3(EvilGoal.position.x, 0, EvilGoal.position.z);
			Goal.position = new Vector3(Goal.position.x, yPos, Goal.position.z);
		}
	}
	
	#region Pause Methods
	
	public void Pause()
	{
		BtnPause.enabled = false;
		// A timeScale of 0 halts scaled time, including physics and WaitForSeconds-based delays.
		Time.timeScale = 0;
		PauseScreen.SetActive(true);
		
		// Each flag records whether its panel was showing, so UnPause restores only those panels.
		m_MissionHidden = m_Missions[m_TutIndex].MissionInfo.activeSelf;
		if (m_MissionHidden)
		{
			m_Missions[m_TutIndex].MissionInfo.SetActive(false);
		}
		
		m_MissionCompleteHidden = MissionComplete.activeSelf;
		if (m_MissionCompleteHidden)
		{
			MissionComplete.SetActive(false);
		}
		
		m_MissionFailedHidden = MissionFailed.activeSelf;
		if (m_MissionFailedHidden)
		{
			MissionFailed.SetActive(false);
		}
	}
	
	private bool m_MissionHidden;
	private bool m_MissionCompleteHidden;
	private bool m_MissionFailedHidden;
	
	public void UnPause()
	{
		BtnPause.enabled = true;
		// Always resumes at time scale 1, whatever it was before Pause.
		Time.timeScale = 1;
		PauseScreen.SetActive(false);
		
		if (m_MissionHidden)
		{
			m_MissionHidden = false;
			m_Missions[m_TutIndex].MissionInfo.SetActive(true);
		}
		
		if (m_MissionCompleteHidden)
		{
			m_MissionCompleteHidden = false;
			MissionComplete.SetActive(true);
		}
		
		if (m_MissionFailedHidden)
		{
			m_MissionFailedHidden = false;
			MissionFailed.SetActive(true);
		}
	}
	
	#endregion //Pause Methods
	
}
