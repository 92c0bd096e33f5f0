using System;
using Norlera.Controller;
using UnityEngine;

/// <summary>
/// This is one entry in the level grid. Setup must run after Awake, because Awake looks up the
/// labels it fills.
/// </summary>
public class BE_UIMenuLevel : MonoBehaviour
{
	#region Member fields
	
	/// <summary>
	/// Map controller linked to this level.
	/// </summary>
	private BrokenEngineLevelController m_Controller;
	
	/// <summary>
	/// Reference to the number label.
	/// </summary>
	private UILabel m_LevelNumber;
	
	/// <summary>
	/// Reference to the highscore label.
	/// </summary>
	private UILabel m_LevelScore;
	
	/// <summary>
	/// Reference to the new message label.
	/// </summary>
	private UILabel m_LblNew;
	
	/// <summary>
	/// Reference to the new message tween.
	/// </summary>
	private UITweener m_TweenLblNew;

	/// <summary>
	/// Reference to the lock sprite.
	/// </summary>
	private UISprite m_Lock;
	
	/// <summary>
	/// Star that indicates how well the user played on this map.
	/// </summary>
	private UIStar m_Star;
	
	/// <summary>
	/// The button event of this class.
	/// </summary>
	private UIButtonEvent m_ButtonEvent;

	/// <summary>
	/// Reference to the UIToggleButton class.
	/// </summary>
	private UIToggleButton m_Button;
	
	#endregion
	
	#region MonoBehaviour Implementation
	
	/// <summary>
	/// Called when the script is loaded.
	/// </summary>
	private void Awake()
	{
		// Caching
		m_ButtonEvent = GetComponentInChildren<UIButtonEvent>();
		m_ButtonEvent.OnClickEvent += this.HandleButton;
		
		m_Button = GetComponentInChildren<UIToggleButton>();
		
		// FindChild returns null for a missing child, so these lines throw if "LevelNumber",
		// "LevelScore", "LblNew" or "Lock" is missing.
		m_LevelNumber = transform.FindChild("LevelNumber").GetComponentInChildren<UILabel>();
		m_LevelScore = transform.FindChild("LevelScore").GetComponentInChildren<UILabel>();
		m_LblNew = transform.FindChild("LblNew").GetComponentInChildren<UILabel>();
		m_TweenLblNew = transform.FindChild("LblNew").GetComponent<UITweener>();
		m_Lock = transform.FindChild("Lock").GetComponent<UISprite>();
		m_Star = GetComponentInChildren<UIStar>();
	}
	
	/// <summary>
	/// Called right before the first frame is rendered.
	/// </summary>
	private void Start()
	{
		// Start random tween offset for the lblNew text.
		if (m_TweenLblNew != null)
		{
			// A random delay keeps the "new" labels on the grid from pulsing in sync.
			m_TweenLblNew.delay = UnityEngine.Random.Range(0.5f, 2f);
			m_TweenLblNew.onFinished = (tween) => 
			{
				// The reverse animation is played in asynchronous manner to the forward animation. 
				// 1: Play reverse when animation has started forward.
				if (tween.tweenFactor == 1)
				{
					// A factor of 1 means the forward run has just ended, so the tween plays back.
					// Otherwise it has returned to the start and waits 1 second before going
					// forward again, which makes an endless loop.
					tween.Play(false);
				}
				// 2: Play forward animation after 1 second.
				else
				{
					WaitManager.Instance.WaitAndCall(1f, () =>
					{
						tween.Play(true);
					}, false);
				}
			};
		}
	}
	#endregion
	
	#region Methods
	
	/// <summary>
	/// Initializes the specified BrokenEngineLevelController.
	/// </summary>
	/// <param name='belc'>
	/// Broken engine level including certain data.
	/// </param>
	public void Setup(BrokenEngineLevelController belc)
	{
		m_Controller = belc;
		
		// Level number
		m_LevelNumber.text = m_Controller.Number.ToString();
		
		// Star and score
		StarType starType = m_Controller.BestStar;
		m_Star.SetStar(starType);
		
		int score = m_Controller.Highscore;
		// A score is shown only for unlocked levels with a score above 0. The "new" label covers
		// the unlocked case with no score.
		if (score > 0 && m_Controller.Unlocked)
		{
			m_LevelScore.gameObject.SetActive(true);
			m_LevelScore.text = score.ToString();
		}
		else
		{
			m_LevelScore.gameObject.SetActive(false);
		}
		
		// Contextual controls
		m_LblNew.gameObject.SetActive((score <= 0) && m_Controller.Unlocked);
		
		// Lock
		m_Lock.enabled = !m_Controller.Unlocked;
		// A locked level disables both the toggle and the click event, so HandleButton cannot
		// fire.
		m_Button.enabled = m_ButtonEvent.enabled = m_Controller.Unlocked;
	}
	
	#endregion
					
	#region Button Implementation
	
	/// <summary>
	/// Handles the 'Start level' button event.
	/// </summary>
	private void HandleButton()
	{
		// The menu load starts before StartLevel is requested.
		BE_MenuManager.Instance.StartLoad();
		DataController.Instance.GameData.BrokenEngineController.StartLevel(
			(int) m_Controller.WorldNumber,
			(int) m_Controller.Number
		);
	}
	#endregion
}
