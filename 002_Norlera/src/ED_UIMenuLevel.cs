/*
 * Drives one level button in the level menu. Awake finds its child labels, lock, star and button.
 * Setup fills them from a level controller and positions the button. A click stores the world and
 * level selection, then loads that level. Locked levels show the lock and ignore clicks. Unlocked
 * levels show the high score when it is above zero, and otherwise a pulsing "new" label.
 */
using UnityEngine;
using Norlera.Controller;

public class ED_UIMenuLevel : MonoBehaviour 
{
	private EdisonLevelController m_Controller;
	private UILabel m_LevelNumber;
	private UILabel m_LevelScore;
	private UILabel m_LblNew;
	private UITweener m_TweenLblNew;
	private UISprite m_Lock;
	private UIStar m_UIStar;
	private UIButtonEvent m_ButtonEvent;
	private UIToggleButton m_Button;
	
	void Awake()
	{
		m_ButtonEvent = GetComponentInChildren<UIButtonEvent>();
		m_ButtonEvent.OnClickEvent += HandleButton;
		m_Button = GetComponentInChildren<UIToggleButton>();
		
		m_LevelNumber = transform.FindChild("LblLevelNumber").GetComponent<UILabel>();
		m_LevelScore = transform.FindChild("LblLevelScore").GetComponent<UILabel>();
		m_LblNew = transform.FindChild("LblNewParent").GetComponentInChildren<UILabel>();
		m_TweenLblNew = transform.FindChild("LblNewParent").GetComponent<UITweener>();
		m_Lock = transform.FindChild("Lock").GetComponent<UISprite>();
		m_UIStar = GetComponentInChildren<UIStar>();
	}
	
	void Start()
	{
		if(m_TweenLblNew != null)
		{
			// A random delay keeps the "new" labels on different buttons from pulsing in step.
			m_TweenLblNew.delay = Random.Range(0.5f,2f);
			// Loops the tween. When it reaches the end it plays back at once; when it returns to
			// the start it waits one second, then plays forward again.
			m_TweenLblNew.onFinished = delegate(UITweener tween) {
				if(tween.tweenFactor == 1f)
				{
					tween.Play(false);
				}
				else
				{
					WaitManager.Instance.WaitAndCall(1f, delegate() {
						tween.Play(true);
					}, false);
				}
			};
		}
	}
	
	public void Setup(EdisonLevelController lc, Vector3 pos)
	{
		m_Controller = lc;
		// Number is zero-based, so level 0 is shown as 1.
		m_LevelNumber.text = (m_Controller.Number+1).ToString();
		
		StarType bestStar = m_Controller.BestStar;
		
		m_UIStar.SetStar(bestStar);
		
		int bestScore = m_Controller.Highscore;
		
		if(bestScore > 0 && m_Controller.Unlocked)
		{
			m_LevelScore.gameObject.SetActive(true);
			m_LevelScore.text = bestScore.ToString();
		}
		else
		{
			m_LevelScore.gameObject.SetActive(false);
		}
		
		m_LblNew.gameObject.SetActive((bestScore <= 0 && m_Controller.Unlocked));
		m_Lock.enabled = !m_Controller.Unlocked;
		// Locked levels disable both click handling and the toggle.
		m_ButtonEvent.enabled = m_Button.enabled = m_Controller.Unlocked; 
		
		transform.localPosition = pos;
	}
	
	public void Hide()
	{
		UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
		
		foreach(UIWidget w in widgets)
		{
			w.enabled = false;
		}
		
		UILabel[] labels = GetComponentsInChildren<UILabel>();
		
		foreach(UILabel l in labels)
		{
			l.enabled = false;
		}
	}
	
	private void HandleButton()
	{
		DataController.Instance.GameData.EdisonController.SetCurrentSelection(m_Controller.World, m_Controller.Number);
		ED_MenuManager.Instance.LoadLevel(m_Controller.LevelName);
	}
}
