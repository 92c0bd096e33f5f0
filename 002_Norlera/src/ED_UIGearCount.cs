/*
 * Animates a gear counter each time the level reports a gear. The group slides in from Offset
 * while the label still shows the old total, and the account gains one gear. On arrival the label
 * updates and pulses. One second later the group slides back out and the component disables
 * itself, which hides the label and sprite.
 */
using UnityEngine;
using System.Collections;
using Norlera.Controller;

public class ED_UIGearCount : MonoBehaviour 
{
	public Vector3 Offset;
	
	private Transform m_Holder;
	private UILabel m_LblAmount;
	private UISprite m_SprtGear;
	private Vector3 m_OriginalPos;
	
	private AccountGlobalController m_AccountController;
	
	void Awake()
	{
		m_AccountController = DataController.Instance.GameData.AccountGlobalController;
		
		m_Holder 		= transform.Find("Grp");
		m_LblAmount 	= m_Holder.FindChild("LblAmount").GetComponent<UILabel>();
		m_SprtGear 		= m_Holder.FindChild("SprtGear").GetComponent<UISprite>();
		m_OriginalPos 	= m_Holder.transform.localPosition;
		
		m_Holder.transform.localPosition  -= Offset;
		ED_Controller.Instance.GearAddedEvent += HandleGearAdded;
		
		// Stays disabled until a gear arrives, so OnDisable hides the label and sprite from the
		// start.
		enabled = false;
	}
	
	void OnEnable()
	{
		m_LblAmount.enabled = true;
		m_SprtGear.enabled 	= true;
	}
	
	void OnDisable()
	{
		m_LblAmount.enabled = false;
		m_SprtGear.enabled 	= false;
	}
	
	private void HandleGearAdded()
	{
		enabled = true;
		
		m_LblAmount.text = m_AccountController.Gears().ToString();
		m_AccountController.SumGears(1);
		
		m_Holder.transform.localPositionTo(0.4f, m_OriginalPos).setOnCompleteHandler(ArrivedStep1);
	}
	
	private void ArrivedStep1(AbstractGoTween tween)
	{
		m_LblAmount.text = m_AccountController.Gears().ToString();
		
		// The relative scale adds 50 to the label's scale. PingPong with two iterations grows it
		// and then returns it to its starting size.
		GoTweenConfig scale = new GoTweenConfig()
			.scale(50, true)
			.setIterations(2);
		
		scale.loopType = GoLoopType.PingPong;
		Go.to(m_LblAmount.transform, 0.15f, scale);
		
		StartCoroutine(WaitAndGoBackCR());
	}
	
	private IEnumerator WaitAndGoBackCR()
	{
		yield return new WaitForSeconds(1f);
		m_Holder.transform.localPositionTo(0.4f, m_OriginalPos-Offset).setOnCompleteHandler(ArrivedStep2);
	}
	
	private void ArrivedStep2(AbstractGoTween tween)
	{
		enabled = false;
	}
}
