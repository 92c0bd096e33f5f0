/*
 * Connects the in-game HUD and its overlay screens to the score, combo and level-reset events, and
 * offers show/hide calls for each overlay. Awake finds the four screens, the HUD and the score
 * manager in the scene and subscribes to their events. Start then hides the pause, victory and
 * died screens. Every Show call for an overlay fades the HUD to half. ShowPause and ShowVictory
 * also disable the pause button, and their Hide calls turn it back on.
 */
using UnityEngine;

public class ED_UIController : MonoBehaviour
{
	public bool IsTutorial;

	[HideInInspector] 
	public ED_UIIntro ScrnIntro;
	[HideInInspector] 
	public ED_UIPaused ScrnPause;
	[HideInInspector]
	public ED_UIVictory ScrnVictory;
	[HideInInspector]
	public ED_UIDied ScrnDied;

	private ED_UIHud m_UIHud;
	public ED_UIHud UIHud{ get{ return m_UIHud; }}

	private ED_ScoreManager m_ScoreManager;
	
	void Awake()
	{
		ScrnIntro 		= (ED_UIIntro) 		GameObject.FindObjectOfType(typeof(ED_UIIntro));
		ScrnPause 		= (ED_UIPaused) 	GameObject.FindObjectOfType(typeof(ED_UIPaused));
		ScrnVictory 	= (ED_UIVictory) 	GameObject.FindObjectOfType(typeof(ED_UIVictory));
		ScrnDied 		= (ED_UIDied) 		GameObject.FindObjectOfType(typeof(ED_UIDied));
		
		// On each level reset, the timer label goes back to the controller's BonusTime.
		ED_Controller.Instance.ResetLevelEvent += ResetLevelHandler;
		
		m_UIHud 			= (ED_UIHud) 			GameObject.FindObjectOfType(typeof(ED_UIHud));
		m_ScoreManager 	= (ED_ScoreManager) 	GameObject.FindObjectOfType (typeof(ED_ScoreManager));
		
		m_ScoreManager.ComboBarChangedEvent += ComboBarChangedHandler;
		m_ScoreManager.ScoreChangedEvent += ScoreChangedHandler;
	}
	
	void Start()
	{
		ScrnPause.gameObject.SetActive(false);
		ScrnVictory.gameObject.SetActive(false);
		ScrnDied.gameObject.SetActive(false);
	}
	
	void ResetLevelHandler ()
	{
		SetTimeLeft(ED_Controller.Instance.BonusTime);
	}
	
	void ComboBarChangedHandler(int amount)
	{
		m_UIHud.ComboBar.SetValue(amount);
	}
	
	void ScoreChangedHandler(int amount)
	{
		m_UIHud.LblScore.text = amount.ToString();
	}

	public void SetTimeLeft(float timeLeft)
	{
		// Rounds up, so the label reads 1 until time reaches zero; 2.1 seconds shows as 3.
		string newTime = Mathf.Ceil(timeLeft).ToString("0");
		
		m_UIHud.LblTimeLeft.text = newTime;
	}

	public void ShowIntro(string label)
	{
		m_UIHud.FadeToScreens();

		// Tutorial intros keep their authored title and ignore the label argument.
		if(!IsTutorial)
		{
			ScrnIntro.LblTitle.text = label;
		}
		
		ScrnIntro.gameObject.SetActive(true);
		ScrnIntro.Load();
	}

	public void HideIntro()
	{
		ScrnIntro.gameObject.SetActive(false);
		ScrnIntro.Unload();
	}

	public void ShowDiedScreen(int ledsLit, int totalLeds)
	{
		m_UIHud.FadeToScreens();
		ScrnDied.gameObject.SetActive(true);
		// Shows lit LEDs against the total, for example 3/8.
		ScrnDied.LblCollected.text = ledsLit + "/" + totalLeds;
	}

	public void HideDiedScreen()
	{
		ScrnDied.gameObject.SetActive(false);
	}

	public void ShowHud()
	{
		m_UIHud.FadeToGame();
		m_UIHud.PauseBtnEnabled(true);
	}

	public void HideHud()
	{
		m_UIHud.PauseBtnEnabled(false);
	}

	public void ShowPause()
	{
		m_UIHud.FadeToScreens();
		m_UIHud.PauseBtnEnabled(false);
		ScrnPause.gameObject.SetActive(true);
	}

	public void HidePause()
	{
		m_UIHud.PauseBtnEnabled(true);
		ScrnPause.gameObject.SetActive(false);
	}

	public void ShowVictory()
	{
		m_UIHud.FadeToScreens();
		m_UIHud.PauseBtnEnabled(false);
		ScrnVictory.gameObject.SetActive(true);
		ScrnVictory.ResetAll();
		ScrnVictory.Setup();
	}

	public void HideVictory()
	{
		m_UIHud.PauseBtnEnabled(true);
		ScrnVictory.gameObject.SetActive(false);
	}

	public void ShowTip()
	{
	}

	public void HideTip()
	{
	}
}
