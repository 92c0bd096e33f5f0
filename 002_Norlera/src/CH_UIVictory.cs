/*
 * Drives the end-of-level screen. Awake finds child labels, sprites and star objects by name and
 * relays button clicks as events. Setup fills in completed dishes, score, level name, a highscore
 * line and the star, and enables the next button only when another level is available. It then
 * schedules the sound cues and starts every tween. ResetAll returns those tweens to their start so
 * the screen can play again.
 */
using UnityEngine;
using System;

public class CH_UIVictory : MonoBehaviour
{
	public GameObject BtnNext;
	public GameObject BtnRetry;
	public GameObject BtnExit;

	private UITexture m_SprtMenu;
	private UISprite m_SprtNext;
	
	private UILabel m_LblName;
	private UILocalize m_LclName;
	private UILabel m_LblNumScore;
	private UILabel m_LblNumCompleted;

	private UILabelShadow m_LblHighscoreOthers;

	// Stars
	private bool m_IsStarWon;
	private Transform m_Stars;
	private UIStar m_UIStar;
	private Transform m_Glow;

	// MISC
	private Animation m_NewHighScore;

	public event Action BtnNextEvent = delegate {};
	public event Action BtnRetryEvent = delegate {};
	public event Action BtnExitEvent = delegate {};
	
	private void Awake()
	{
		m_SprtMenu = transform.FindChild("SprtMenu").GetComponent<UITexture>();
		m_SprtNext = BtnNext.transform.parent.FindChild("SprtNext").GetComponent<UISprite>();

		m_LblName = transform.FindChild("LblName").GetComponent<UILabel>();
		// The name label gets a localize component here, and Setup sets its key to the level's
		// name.
		m_LclName = m_LblName.gameObject.AddComponent<UILocalize>();
		m_LblNumScore = transform.FindChild("GrpScore").FindChild("LblNumScore").GetComponent<UILabel>();
		m_LblNumCompleted = transform.FindChild("GrpCompleted").FindChild("LblNumCompleted").GetComponent<UILabel>();

		m_LblHighscoreOthers = transform.FindChild("HighscoreOthersParent").FindChild("LblHighscoreOthers").GetComponent<UILabelShadow>();

		m_Stars = transform.FindChild("Stars");
		m_UIStar = m_Stars.GetComponentInChildren<UIStar>();
		m_Glow = m_Stars.FindChild("Glow");

		m_NewHighScore = transform.FindChild("AnchorRight").FindChild("NewHighscore").GetComponent<Animation>();
		
		BtnNext.GetComponent<UIButtonEvent>().OnClickEvent += delegate
		{
			BtnNextEvent();
		};
		BtnRetry.GetComponent<UIButtonEvent>().OnClickEvent += delegate
		{
			BtnRetryEvent();
		};
		BtnExit.GetComponent<UIButtonEvent>().OnClickEvent += delegate
		{
			BtnExitEvent();
		};
	}

	public void Setup()
	{
		Norlera.Controller.ChefController chefController = DataController.Instance.GameData.ChefController;

		m_LblNumCompleted.text = CH_SessionDataLevel.DishesCompleted.ToString();
		m_LblNumScore.text = CH_SessionDataLevel.TotalScore.ToString();

		m_LclName.key = chefController.Level().Name;
		
		m_SprtMenu.MakePixelPerfect();

		// If no device highscore is stored, a fallback entry is built from this session's score
		// and the account name.
		Norlera.Controller.HighscoreEntry entry = chefController.DeviceHighscore();
		
		if(entry == null)
		{
			entry = new Norlera.Controller.HighscoreEntry(CH_SessionDataLevel.TotalScore, DataController.Instance.GameData.AccountGlobalController.AccountName);
		}

		m_LblHighscoreOthers.text = entry.ToString();

		bool isNextLevelAvailable = chefController.CanGoToNextLevel();

		BtnNext.SetActive(isNextLevelAvailable);
		m_SprtNext.enabled = isNextLevelAvailable;

		// Any star other than None counts as won; this decides the star sounds and the glow in
		// OnStarFinished.
		StarType star = chefController.Level().Star(CH_SessionDataLevel.TotalScore);

		m_IsStarWon = (star != StarType.None);

		m_UIStar.SetStar(star);

		// A new highscore adds chimes and the highscore animation 1.5 s in.
		if(CH_SessionDataLevel.IsNewHighscore)
		{
			WaitManager.Instance.WaitAndCall(1.5f, delegate {
				VictoryAudioManager.Instance.Chimes.AS.Play();
				StartCoroutine(m_NewHighScore.Play(true));
			}, true);
		}

		// Victory music starts at once. Whooshes follow at 0.2, 0.4, 1.5 and 2 s, with star-in and
		// star-out sounds at 1 and 1.3 s when a star was won.
		VictoryAudioManager.Instance.VictoryMusic.AS.Play();

		WaitManager.Instance.WaitAndCall(0.2f, delegate
		{
			VictoryAudioManager.Instance.Woosh.AS.Play();
		}, true);
		WaitManager.Instance.WaitAndCall(0.4f, delegate
		{
			VictoryAudioManager.Instance.Woosh.AS.Play();
		}, true);

		if(m_IsStarWon)
		{
			WaitManager.Instance.WaitAndCall(1f, delegate
			{
				VictoryAudioManager.Instance.NewStarIn.AS.Play();
			}, true);
			WaitManager.Instance.WaitAndCall(1.3f, delegate
			{
				VictoryAudioManager.Instance.NewStarOut.AS.Play();
			}, true);
		}

		WaitManager.Instance.WaitAndCall(1.5f, delegate
		{
			VictoryAudioManager.Instance.Woosh.AS.Play();
		}, true);
		WaitManager.Instance.WaitAndCall(2f, delegate
		{
			VictoryAudioManager.Instance.Woosh.AS.Play();
		}, true);

		PlayAll();
	}

	/// <summary>
	/// Resets the visuals of the tweens under the screen and, separately, those under the Stars
	/// transform.
	/// </summary>
	public void ResetAll()
	{
		foreach(UITweener tween in GetComponentsInChildren<UITweener>())
		{
			tween.ResetVisual(false);
		}

		foreach(UITweener tween in m_Stars.GetComponentsInChildren<UITweener>())
		{
			tween.ResetVisual(false);
		}
	}

	/// <summary>
	/// Plays forward every tween under the screen and under the Stars transform.
	/// </summary>
	private void PlayAll()
	{
		foreach(UITweener tween in GetComponentsInChildren<UITweener>())
		{
			tween.Play(true);
		}

		foreach(UITweener tween in m_Stars.GetComponentsInChildren<UITweener>())
		{
			tween.Play(true);
		}
	}

	/// <summary>
	/// Shows the glow and plays its tweens only when the latest Setup found a star won.
	/// </summary>
	private void OnStarFinished()
	{
		if(m_IsStarWon)
		{
			m_Glow.gameObject.SetActive(true);

			foreach(UITweener tween in m_Glow.GetComponents<UITweener>())
			{
				tween.Play(true);
			}
		}
	}
}
