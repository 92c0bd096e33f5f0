/*
 * Shows one world entry in a menu from a world controller. Awake finds the lock sprite, select
 * button, star group and gold label among the children. Setup then hides the lock, and enables
 * selection and the star count, only when the world is unlocked.
 */
using UnityEngine;

using Norlera.Controller;

[AddComponentMenu("Custom/BE/UI/MenuWorldScreen")]
public class BE_UIMenuWorldScreen : MonoBehaviour
{
    BrokenEngineWorldController m_Controller;
    UISprite m_Lock;
    UIToggleButton m_SelectBtn;
    GameObject m_Stars;
    UILabel m_LblGold;

	private void Awake ()
    {
        m_Lock = transform.FindChild("Lock").GetComponent<UISprite>();
        m_SelectBtn = transform.FindChild("BtnSelect").FindChild("00_Btn").GetComponentInChildren<UIToggleButton>();
        m_Stars = transform.FindChild("Stars").gameObject;
        m_LblGold = transform.FindChild("Stars").FindChild("LblGold").GetComponent<UILabel>();
	}

    private void Start()
    {
        
    }

    public void Setup(BrokenEngineWorldController bewc)
    {
        m_Controller = bewc;

        m_Lock.enabled = !m_Controller.Unlocked;
        m_SelectBtn.enabled = m_Controller.Unlocked;
        m_Stars.SetActive(m_Controller.Unlocked);

        // A locked world leaves the gold label's existing text untouched.
        if (m_Controller.Unlocked)
        {
            m_LblGold.text = m_Controller.GoldStars.ToString();
        }
    }
}
