/*
 * Shows the intro card for the selected level: a menu picture loaded from Resources and, outside
 * the tutorial, the level's localized name. It tweens in on enable and out on disable,
 * deactivating its object when the out-tween ends.
 */
using UnityEngine;
using Norlera.Controller;

[RequireComponent(typeof(UITweenCaller))]
public class CH_UIIntro : MonoBehaviour {
    UITexture m_SprtMenu;
    UITweenCaller m_UITweenCaller;
    UILabel m_LblName;
    UILocalize m_LclName;
    
    void Awake(){
        m_UITweenCaller = GetComponent<UITweenCaller>();
        m_SprtMenu = transform.FindChild("SprtMenu").GetComponent<UITexture>();
        m_LblName = transform.FindChild("LblName").GetComponent<UILabel>();
        m_LclName = m_LblName.GetComponent<UILocalize>();
    }

    void Start() {
        UnloadTexture();
        // Day and level are zero-based, so day 0, level 2 loads Menu/CH_Menu1_3; a missing texture
        // leaves the picture unchanged.
        string path = "Menu/CH_Menu" + (ChefController.SelectedDay+1) + "_" + (ChefController.SelectedLevel + 1);
        Texture2D tex = Resources.Load(path, typeof(Texture2D)) as Texture2D;


        if (tex != null) {
            m_SprtMenu.material.mainTexture = tex;
            m_SprtMenu.MakePixelPerfect();
        }
        
        // The tutorial (selected day 7) has no level entry to name it.
        if (!CH_Controller.Instance.IsTutorial) {
            m_LclName.key = DataController.Instance.GameData.ChefController.Level().Name;
            m_LclName.Localize();
        }
    }
    
    void OnEnable(){
        m_UITweenCaller.PlayTween(0, true, null);
    }
    
    void OnDisable(){
        m_UITweenCaller.PlayTween(0, false, TweenReadyHandler);
    }
    
    void OnDestroy(){
        UnloadTexture();
    }
    
    void UnloadTexture(){
        if (m_SprtMenu.mainTexture != null){
            Texture t = m_SprtMenu.mainTexture;
            m_SprtMenu.mainTexture = null;
            Resources.UnloadAsset(t);
        }
    }

    void TweenReadyHandler() {
    	// Deactivates only if still disabled, so enabling again during the out-tween keeps the
    	// card active.
    	if (!enabled) {
            gameObject.SetActive(false);
        }
    }
}
