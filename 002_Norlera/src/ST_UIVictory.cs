/*
 * Runs the ST victory screen: Awake caches labels, stars, glow and highscore animation and
 * forwards button clicks to public events. Setup fills the screen from the stomp controller and
 * session data, then schedules the score count-up, star and highscore effects and a series of
 * sounds through WaitManager timers, and finally plays all tweeners. ResetAll rewinds the tweeners
 * so the screen can be shown again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ST_UIVictory : MonoBehaviour
{
    public GameObject BtnNext;
    public GameObject BtnRetry;
    public GameObject BtnExit;

    private UISprite m_SprtNext;
    private UILabel m_LblNumScore;
    private UILabel m_LblHighscoreOthers;
    private bool m_IsStarWon;

    private Transform m_Stars;
    private UIStar m_UIStar;
    private Transform m_Glow;
    private Animation m_NewHighScore;

    // Display for showing player score being calculated
    private int m_DisplayScore;

    /// <summary>
    /// Each event starts with an empty handler, so raising it with no other subscribers needs no
    /// null check.
    /// </summary>
    public event Action BtnNextEvent = () =>
    {
        return;
    };
    public event Action BtnRetryEvent = () =>
    {
        return;
    };
    public event Action BtnExitEvent = () =>
    {
        return;
    };

    #region MonoBehaviour

    void Awake()
    {
        m_SprtNext = BtnNext.transform.parent.FindChild("SprtNext").GetComponent<UISprite>();
        m_LblNumScore = transform.FindChild("GrpScore").FindChild("LblNumScore").GetComponent<UILabel>();
        m_LblHighscoreOthers = transform.FindChild("HighscoreOthersParent").FindChild("LblHighscoreOthers").GetComponent<UILabel>();

        m_Stars = transform.FindChild("Stars");
        m_UIStar = m_Stars.GetComponentInChildren<UIStar>();

        m_Glow = m_Stars.FindChild("Glow");

        m_NewHighScore = transform.FindChild("AnchorRight").FindChild("NewHighscore").GetComponent<Animation>();

        // Button clicks are relayed to the public events so owners subscribe here instead of to
        // the buttons.
        BtnNext.GetComponent<UIButtonEvent>().OnClickEvent += () =>
        {
            BtnNextEvent();
        };
        BtnRetry.GetComponent<UIButtonEvent>().OnClickEvent += () =>
        {
            BtnRetryEvent();
        };
        BtnExit.GetComponent<UIButtonEvent>().OnClickEvent += () =>
        {
            BtnExitEvent();
        };
    }
    #endregion

	#region Interface
    public void Setup()
    {
        // Start from 0
        m_DisplayScore = 0;

        var stompController = DataController.Instance.GameData.StompController;

        // Empty display until the delayed increasing routine starts
        m_LblNumScore.text = string.Empty;

        // With no stored device highscore, the current total score and account name fill the label
        // instead.
        var deviceHighscore = stompController.DeviceHighscore();
        // In an case where the device has no stomp score yet, create a fake score with the player name
        if (deviceHighscore == null)
        {
            deviceHighscore = new Norlera.Controller.HighscoreEntry(
                (int)ST_SessionDataLevel.TotalScore,
                DataController.Instance.GameData.AccountGlobalController.AccountName);
        }
        m_LblHighscoreOthers.text = deviceHighscore.ToString();

        // Delayed start since scales in
        WaitManager.Instance.WaitAndCall(1f, () =>
        {
            StartCoroutine(IncreaseScoreCR());
        }, true);

        var canGoToNext = stompController.CanGoToNextLevel();
        // The Next button and its sprite are shown only when the controller allows moving on.
        BtnNext.SetActive(canGoToNext);
        m_SprtNext.enabled = canGoToNext;
        
        // The star earned is judged from the level and the session total score; any star other
        // than None enables the star sounds and the glow.
        var starWon = stompController.Level().Star((int)ST_SessionDataLevel.TotalScore);
        m_IsStarWon = !(starWon == StarType.None);
        m_UIStar.SetStar(starWon);

        if (ST_SessionDataLevel.IsNewHighscore)
        {
            WaitManager.Instance.WaitAndCall(1.5f, () =>
            {
                VictoryAudioManager.Instance.Chimes.AS.Play();
                StartCoroutine(m_NewHighScore.Play(true));
            }, true);
        }

        VictoryAudioManager.Instance.VictoryMusic.AS.Play();

        // Sounds are timed to the animations: woosh at 0.4 s, star in and out at 1 s and 1.3 s,
        // woosh at 1.5 s and 2 s.
        WaitManager.Instance.WaitAndCall(0.4f, () =>
        {
            VictoryAudioManager.Instance.Woosh.AS.Play();
        }, true);

        if (m_IsStarWon)
        {
            WaitManager.Instance.WaitAndCall(1f, () =>
            {
                VictoryAudioManager.Instance.NewStarIn.AS.Play();
            }, true);
            WaitManager.Instance.WaitAndCall(1.3f, () =>
            {
                VictoryAudioManager.Instance.NewStarOut.AS.Play();
            }, true);
        }

        WaitManager.Instance.WaitAndCall(1.5f, () =>
        {
            VictoryAudioManager.Instance.Woosh.AS.Play();
        }, true);

        WaitManager.Instance.WaitAndCall(2f, () =>
        {
            VictoryAudioManager.Instance.Woosh.AS.Play();
        }, true);

        PlayAll();
    }

    /// <summary>
    /// Counts the label up every 0.05 s, in steps of 4 while more than 10 below the total and steps
    /// of 1 after. Example with total 23: 4, 8, 12, 16, then 17 up to 23, ending exactly on the
    /// total.
    /// </summary>
    IEnumerator IncreaseScoreCR()
    {
        m_LblNumScore.text = m_DisplayScore.ToString() + "%";
        while (m_DisplayScore < ST_SessionDataLevel.TotalScore)
        {
            yield return new WaitForSeconds(.05f);
            if (m_DisplayScore + 10 < ST_SessionDataLevel.TotalScore)
            {
                m_DisplayScore += 4;
            }
            else
            {
                m_DisplayScore += 1;
            }
            m_LblNumScore.text = m_DisplayScore.ToString() + "%";
        }
    }

    /// <summary>
    /// Resets every tweener without playing it, including those under Stars, so Setup can replay
    /// them.
    /// </summary>
    public void ResetAll()
    {
        foreach (var comp in GetComponentsInChildren<UITweener>())
        {
            comp.ResetVisual(false);
        }
        foreach (var comp in m_Stars.GetComponentsInChildren<UITweener>())
        {
            comp.ResetVisual(false);
        }
    }
    #endregion

	#region Unity Methods
    void PlayAll()
    {
        foreach (var comp in GetComponentsInChildren<UITweener>())
        {
            comp.Play(true);
        }
        foreach (var comp in m_Stars.GetComponentsInChildren<UITweener>())
        {
            comp.Play(true);
        }
    }


    /// <summary>
    /// Lights the glow and plays its tweeners only when Setup recorded a won star.
    /// </summary>
    void OnStarFinished()
    {
        if (m_IsStarWon)
        {
            m_Glow.gameObject.SetActive(true);
            foreach (var comp in m_Glow.GetComponents<UITweener>())
            {
                comp.Play(true);
            }
        }
    }
    #endregion
}
