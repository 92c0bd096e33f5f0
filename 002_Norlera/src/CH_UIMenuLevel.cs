/*
 * Fills one level button in a day's detail panel from its ChefLevelController and, when clicked,
 * stores the day and level as the current selection and asks CH_MenuManager to load that day's
 * scene. SetOriginalPosition must run before Setup, because Setup places the button at the stored
 * x plus an offset.
 */
using UnityEngine;
using Norlera.Controller;

public class CH_UIMenuLevel : MonoBehaviour {
    ChefLevelController m_Controller;

    UILabel m_LevelNumber;
    UILabel m_LevelScore;
    UILabel m_LblNew;
    UITweener m_TweenLblNew;
    UISprite m_Lock;
    UIStar m_UIStar;
    UIButtonEvent m_ButtonEvent;
    UIToggleButton m_Button;
    float m_OriginalX;

    void Awake(){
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
    
    void Start(){
        if (m_TweenLblNew != null) {
            m_TweenLblNew.delay = Random.Range(0.5f, 2f);
            // Loops the New label: once the tween reaches its end it plays back, and after playing
            // back it waits one second before playing forward again.
            m_TweenLblNew.onFinished = delegate(UITweener tween) {
                if (tween.tweenFactor == 1){
                    tween.Play(false);
                }
                else{
                    WaitManager.Instance.WaitAndCall(1f, delegate {
                        tween.Play(true);
                    }, false);
                }
            };
        }
    }
    
    public void SetOriginalPosition() {
        m_OriginalX = transform.localPosition.x;
    }
    
    public void Setup(ChefLevelController clc, float xOffset){
        m_Controller = clc;
        
        // Level numbers are zero-based, so level 0 shows 1.
        m_LevelNumber.text = (m_Controller.Number+1).ToString();
        StarType starType = m_Controller.BestStar;
        m_UIStar.SetStar(starType);
        int topScore = m_Controller.Highscore;
        
        // The score shows only for an unlocked level with a score above zero.
        if (topScore > 0 && m_Controller.Unlocked) {
            m_LevelScore.gameObject.SetActive(true);
            m_LevelScore.text = topScore.ToString();
        }
        else {
            m_LevelScore.gameObject.SetActive(false);
        }
        
        // New shows only for an unlocked level that has no score yet.
        m_LblNew.gameObject.SetActive(!(topScore > 0 || !m_Controller.Unlocked));
        m_Lock.enabled = !m_Controller.Unlocked;
        // Locked levels get neither the toggle nor the click event, so HandleButton can't fire for
        // them.
        m_Button.enabled = m_ButtonEvent.enabled = m_Controller.Unlocked;
        
        transform.SetLocalX(m_OriginalX + xOffset);
    }

    public void Hide() {
        // Turns off rendering of widgets and label shadows without deactivating the object.
        foreach (UIWidget w in GetComponentsInChildren<UIWidget>()) {
            w.enabled = false;
        }
        foreach (UILabelShadow s in GetComponentsInChildren<UILabelShadow>()) {
            s.enabled = false;
        }
    }
    
    void HandleButton(){
        DataController.Instance.GameData.ChefController.SetCurrentSelection(m_Controller.Day, m_Controller.Number);
        CH_MenuManager.Instance.LoadLevel(m_Controller.Day, m_Controller.Number);
    }
}
