/*
 * Shows one store item's purchase state: it reads the matching flag from the buy manager, then
 * hides the price, shows a purchased mark, dims the button and disables it when bought. The state
 * is read only when UpdateState runs, which Awake does once, so it must be called again after a
 * purchase.
 */
using UnityEngine;

public class STORE_UIBuyButton : MonoBehaviour
{
    public enum BuyItem
    {
        Pack,
        ED,
        ST,
        BE,
        CH
    }

    public BuyItem Item;

    private UIButtonEvent m_Btn;
    private UILabel m_LblPrice;
    private UISprite m_SprtPurchased;
    private UISprite m_SprtButton;

	#region Public properties

    /// <summary>
    /// Looked up among children on first access unless already assigned.
    /// </summary>
    public UIButtonEvent Btn
	{
        get
        {
            if (m_Btn == null)
				m_Btn = GetComponentInChildren<UIButtonEvent>();
            return m_Btn;
        }
        set { m_Btn = value; }
	}
	#endregion

	#region MonoBehaviour

    void Awake()
    {
        m_SprtButton = Btn.GetComponent<UISprite>();

        // Relies on child objects named LblParent and SprtPurchased; a missing child makes Awake
        // fail.
        m_LblPrice = transform.FindChild("LblParent").GetComponentInChildren<UILabel>();

        m_SprtPurchased = transform.FindChild("SprtPurchased").GetComponent<UISprite>();

        UpdateState();
    }
    #endregion

    #region Public methods
    public void UpdateState()
    {
        bool purchased = IsBought();

        m_SprtPurchased.enabled = purchased;
        m_LblPrice.enabled = !purchased;

        // Bought items are drawn at 20% opacity and stop taking clicks.
        m_SprtButton.alpha = purchased ? .2f : 1f;
        Btn.enabled = !purchased;

    }

    /// <summary>
    /// Item values without a case count as not bought.
    /// </summary>
    bool IsBought()
    {
        switch (Item)
        {
            case BuyItem.Pack:
                return STORE_BuyManager.Instance.BoughtPack;
            case BuyItem.ED:
                return STORE_BuyManager.Instance.BoughtED;
            case BuyItem.BE:
                return STORE_BuyManager.Instance.BoughtBE;
            case BuyItem.ST:
                return STORE_BuyManager.Instance.BoughtST;
            case BuyItem.CH:
                return STORE_BuyManager.Instance.BoughtCH;
            default:
                return false;
        }
    }
    #endregion
}
