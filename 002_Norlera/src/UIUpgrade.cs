/*
 * Drives one upgrade row. Awake finds its child widgets by name. Create binds the row to an
 * UpgradeController and sets the logo sprite, localized description and cost. UpdateState restyles
 * the row from the controller's state. A buy click goes through only when the state is ReadyToBuy,
 * and it then raises BuyEvent so a listener can refresh.
 */
using UnityEngine;
using System;
using Norlera.Controller;

public class UIUpgrade : MonoBehaviour
{
    public int Index = 0;

    public event Action BuyEvent;

    private UISprite m_SprtLogo = null;
    private UISprite m_SprtGear = null;
    private UISprite m_SprtButton = null;
    private UISprite m_SprtCheck = null;
    private UILocalize m_LclInfo = null;
    private UILabel m_LblInfo = null;
    private UILabel m_LblCost = null;
    private UIButtonEvent m_BtnBuy = null;
    private UIToggleButton m_BtnToggle = null;

    private UpgradeController m_Controller = null;

    void Awake()
    { 
        m_SprtLogo = transform.FindChild("SprtLogo").GetComponent<UISprite>();
        m_SprtGear = transform.FindChild("SprtGear").GetComponent<UISprite>();
        m_SprtCheck = transform.FindChild("SprtCheck").GetComponent<UISprite>();
        m_SprtButton = transform.FindChild("BtnBuy").GetComponent<UISprite>();
        m_LblInfo = transform.FindChild("LblInfo").GetComponent<UILabel>();
        // The UILocalize is added at runtime so that Create can set its key from the controller.
        m_LclInfo = m_LblInfo.gameObject.AddComponent<UILocalize>();
        m_LblCost = transform.FindChild("LblCost").GetComponent<UILabel>();
        m_BtnBuy = transform.FindChild("BtnBuy").GetComponent<UIButtonEvent>();
        m_BtnToggle = transform.FindChild("BtnBuy").GetComponent<UIToggleButton>();
    }

    public void Create(UpgradeController controller)
    {
        m_Controller = controller;
        // The sprite name is HUD_UPG_, then the game id's enum name, an underscore and the upgrade
        // name; the localization key uses the game id, _UPG_ and the name.
        string name = "HUD_UPG_" + m_Controller.GameId.ToString() + "_" + m_Controller.Name;
        m_SprtLogo.spriteName = name;
        m_LclInfo.key = controller.GameId.ToString() + "_UPG_" + controller.Name;
        m_LclInfo.Localize();
        m_LblCost.text = controller.Cost.ToString();

        m_BtnBuy.OnClickEvent += () =>
        {
            if (m_Controller.State == UpgradeState.ReadyToBuy)
            {
                m_Controller.BuyUpgrade();
                BuyEvent();
            }
        };
    }

    public void UpdateState()
    {
        // Every widget is reset to the ReadyToBuy look first, so a row moving between states
        // carries no leftover styling, and ReadyToBuy then needs no changes.
        m_SprtCheck.enabled = false;
        m_LblCost.enabled = true;
        m_SprtGear.enabled = true;
        m_LblInfo.color = Color.white;
        m_SprtButton.color = Color.white;
        SetButton(true);

        switch (m_Controller.State)
        {
            case UpgradeState.Bought:
                m_LblCost.enabled = false;
                m_SprtGear.enabled = false;
                m_SprtCheck.enabled = true;
                SetButton(false);
                break;

            case UpgradeState.ReadyToBuy:
                break;

            case UpgradeState.TooExpensive:
                m_SprtButton.color = new Color(0.4f, 0.4f, 0.4f);
                m_LblInfo.color = new Color(0.5f, 0.5f, 0.5f);
                SetButton(false);
                break;
        }
    }

    /// <summary>
    /// Disables both the click event component and the toggle's sprite swap; buying is also blocked
    /// by the ReadyToBuy check in the click handler.
    /// </summary>
    private void SetButton(bool enabled)
    {
        m_BtnBuy.enabled = enabled;
        m_BtnToggle.enabled = enabled;
    }
}
