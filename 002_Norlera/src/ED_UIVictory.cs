/*
 * Drives the victory screen. Awake caches labels, stars and the highscore animation by fixed child
 * names, and forwards the three button clicks to public events. Setup, called after that, fills
 * the score labels from the level session data and hides them. It then sets the next button and
 * star and starts all tweeners. Outside the tutorial it saves game data and runs ShowScoreCR to
 * reveal the labels in timed steps; in the tutorial it shows a localized finish message instead. A
 * level reset hides the star glow again.
 */
using UnityEngine;
using System;
using System.Collections;
using Norlera.Controller;

public class ED_UIVictory : MonoBehaviour
{
  /// <summary>
  /// Each event starts with an empty handler, so raising it with no subscribers does not throw.
  /// </summary>
  public event Action BtnNextEvent = () => { return; };
  public event Action BtnRetryEvent = () => { return; };
  public event Action BtnExitEvent = () => { return; };
  
  public bool IsTutorial = false;
  
  public GameObject BtnNext;
  public GameObject BtnRetry;
  public GameObject BtnExit;
  
  private UISprite m_SprtNext;
  private UILabel  m_LblNumScore;
  private UILabel  m_LblNumTime;
  private UILabel  m_LblScore;
  private UILabel  m_LblTime;
  private UILabel  m_LblTotal;
  private UILabel  m_LblNumTotal;
  private UILabel  m_LblHighscoreOthers;
  
  private bool m_IsStarWon;
  private Transform m_Stars;
  private UIStar m_UIStar;
  private Transform m_Glow;
  private Animation m_NewHighScore;
  
  void Awake ()
  {
    // Subscribed here so ResetLevelHandler can clear the glow left on by OnStarFinished.
    ED_Controller.Instance.ResetLevelEvent += ResetLevelHandler;
  
    // The next sprite is found under the next button's parent, not under this object.
    m_SprtNext      = BtnNext.transform.parent.FindChild("SprtNext").GetComponent<UISprite>();
    m_LblNumScore        = transform.FindChild("GrpScore").FindChild("LblNumScore").GetComponent<UILabel>();
    m_LblNumTime         = transform.FindChild("GrpScore").FindChild("LblNumTime").GetComponent<UILabel>();
    m_LblScore           = transform.FindChild("GrpScore").FindChild("LblScore").GetComponent<UILabel>();
    m_LblTime            = transform.FindChild("GrpScore").FindChild("LblTime").GetComponent<UILabel>();
    m_LblTotal           = transform.FindChild("GrpScore").FindChild("LblTotal").GetComponent<UILabel>();
    m_LblNumTotal        = transform.FindChild("GrpScore").FindChild("LblNumTotal").GetComponent<UILabel>();
    m_LblHighscoreOthers = transform.FindChild("HighscoreOthersParent").FindChild("LblHighscoreOthers").GetComponent<UILabel>();
    
    m_Stars = transform.FindChild("Stars");
    m_UIStar = m_Stars.GetComponentInChildren<UIStar>();
    m_Glow = m_Stars.FindChild("Glow");
    
    m_NewHighScore = transform.FindChild("AnchorRight").FindChild("NewHighscore").GetComponent<Animation>();
    
    // Listeners subscribe to this class's events rather than to the buttons themselves.
    BtnNext.GetComponent<UIButtonEvent>().OnClickEvent += () => { BtnNextEvent(); };
    BtnRetry.GetComponent<UIButtonEvent>().OnClickEvent += () => { BtnRetryEvent(); };
    BtnExit.GetComponent<UIButtonEvent>().OnClickEvent += () => { BtnExitEvent(); };
  }
  
  public void Setup ()
  {
    EdisonController edCtrl = DataController.Instance.GameData.EdisonController;
    
    m_LblNumScore.text  = ED_SessionDataLevel.Score.ToString();
    m_LblNumTime.text   = ED_SessionDataLevel.TimeBonus.ToString();
    m_LblNumTotal.text  = ED_SessionDataLevel.TotalScore.ToString();
    
    // Every score label starts hidden; ShowScoreCR turns them on one pair at a time.
    m_LblScore.enabled = false;
    m_LblNumScore.enabled = false;
    m_LblTime.enabled = false;
    m_LblNumTime.enabled = false;
    m_LblTotal.enabled = false;
    m_LblNumTotal.enabled = false;
    
    HighscoreEntry deviceHighscore = edCtrl.DeviceHighscore();
    // With no saved device highscore, the current total and the account name are shown in its
    // place.
    if (deviceHighscore == null)
    {
      deviceHighscore = new HighscoreEntry(ED_SessionDataLevel.TotalScore, DataController.Instance.GameData.AccountGlobalController.AccountName);
    }
    m_LblHighscoreOthers.text = deviceHighscore.ToString();
    
    // The tutorial always offers the next button, whatever the controller reports.
    bool canGoToNextLevel = IsTutorial || edCtrl.CanGoToNextLevel();
    BtnNext.SetActive(canGoToNextLevel);
    m_SprtNext.enabled = canGoToNextLevel;
    
    // The star comes from the total score, not the base score, and counts as won unless it is
    // StarType.None.
    StarType starWon = edCtrl.Level().Star(ED_SessionDataLevel.TotalScore);
    m_IsStarWon = (starWon != StarType.None);
    if (!IsTutorial)
    {
      m_UIStar.SetStar(starWon);
    }
    
    PlayAll();
    
    if (!IsTutorial)
    {
      DataController.Instance.GameData.SaveData();
      StartCoroutine(ShowScoreCR());
    }
    else
    {
      // The tutorial has no score sequence; it unlocks the first level and reuses the time label
      // for the finish message.
      edCtrl.Levels[0].Unlocked = true;
      VictoryAudioManager.Instance.Woosh.AS.Play();
      
      m_LblTime.enabled = true;
      UILocalize tutorialInfoLocalize = m_LblTime.GetComponent<UILocalize>();
      tutorialInfoLocalize.key = "ED_TUT_Finshed";
      tutorialInfoLocalize.Localize();
    }
  }
  
  /// <summary>
  /// Timeline after the call: score at 0 s, time bonus at 0.7 s, star sounds and glow at 1.0 s and
  /// 1.3 s if a star was won, total at 1.4 s, highscore chimes at 1.5 s, last woosh at 2.0 s.
  /// </summary>
  private IEnumerator ShowScoreCR ()
  {
    VictoryAudioManager.Instance.Woosh.AS.Play();
    m_LblScore.enabled = true;
    m_LblNumScore.enabled = true;
    
    yield return new WaitForSeconds(0.7f);
    VictoryAudioManager.Instance.Woosh.AS.Play();
    m_LblTime.enabled = true;
    m_LblNumTime.enabled = true;
    
    yield return new WaitForSeconds(0.3f);
    if (!IsTutorial && m_IsStarWon)
    {
      VictoryAudioManager.Instance.NewStarIn.AS.Play();
    }
    
    yield return new WaitForSeconds(0.3f);
    if (!IsTutorial && m_IsStarWon)
    {
      VictoryAudioManager.Instance.NewStarOut.AS.Play();
      OnStarFinished();
    }
    
    yield return new WaitForSeconds(0.1f);
    VictoryAudioManager.Instance.Woosh.AS.Play();
    m_LblTotal.enabled = true;
    m_LblNumTotal.enabled = true;
    
    yield return new WaitForSeconds(0.1f);
    if (!IsTutorial && ED_SessionDataLevel.IsNewHighscore)
    {
      VictoryAudioManager.Instance.Chimes.AS.Play();
      // Started as its own coroutine so the remaining wooshes are not held up by the animation.
      StartCoroutine(m_NewHighScore.Play(true));
    }
    
    VictoryAudioManager.Instance.Woosh.AS.Play();
    yield return new WaitForSeconds(0.5f);
    VictoryAudioManager.Instance.Woosh.AS.Play();
  }
  
  public void ResetAll ()
  {
    foreach (UITweener t in GetComponentsInChildren<UITweener>())
    {
      t.ResetVisual();
    }
    
    foreach (UITweener t in m_Stars.GetComponentsInChildren<UITweener>())
    {
      t.ResetVisual();
    }
  }
  
  private void PlayAll ()
  {
    foreach (UITweener t in GetComponentsInChildren<UITweener>())
    {
      t.Play();
    }
    
    foreach (UITweener t in m_Stars.GetComponentsInChildren<UITweener>())
    {
      t.Play();
    }
  }
  
  /// <summary>
  /// Activates the glow and plays only the tweeners on the glow object itself, not on its children.
  /// </summary>
  private void OnStarFinished ()
  {
    if (m_IsStarWon)
    {
      m_Glow.gameObject.SetActive(true);
      foreach (UITweener t in m_Glow.GetComponents<UITweener>())
      {
        t.Play();
      }
    }
  }
  
  /// <summary>
  /// Undoes OnStarFinished so the next victory starts with the glow hidden.
  /// </summary>
  private void ResetLevelHandler ()
  {
    foreach (UITweener t in m_Glow.GetComponents<UITweener>())
    {
      t.ResetVisual();
    }
    m_Glow.gameObject.SetActive(false);
  }
}
