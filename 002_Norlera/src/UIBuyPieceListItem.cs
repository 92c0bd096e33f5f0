using System;
using UnityEngine;
using Norlera.Controller;

/// <summary>
/// The last row of the puzzle piece list: shows the price of the next piece and, when the player
/// has the gears for it, asks for a purchase on click. Greyed out when too expensive or sold out.
/// </summary>
public class UIBuyPieceListItem : MonoBehaviour
{
	// EVENTS ================
	public event Action StartBuyEvent = (() => {});

	// MEMBERS AUTOMATIC ==========
	UIButtonEvent m_BtnBuy;
	UILabel m_LblCost;
	bool m_CanBuy;

	void Awake()
	{
		m_BtnBuy = GetComponentInChildren<UIButtonEvent>();
		m_LblCost = transform.FindChild("LblCost").GetComponent<UILabel>();
		m_BtnBuy.OnClickEvent += BtnBuyHandler;
	}

	// PUBLIC ====================
	public void UpdateState()
	{
		GameDataController data = DataController.Instance.GameData;
		// A price of -1 means all pieces have been bought.
		int price = data.AccountGlobalController.PuzzleController.PiecePrice();
		m_CanBuy = price != -1 && price <= data.AccountGlobalController.Gears();

		m_LblCost.text = price == -1 ? "-" : price.ToString();
		m_LblCost.color = m_CanBuy ? Color.white : new Color(0.5f, 0.5f, 0.5f);
		m_BtnBuy.enabled = m_CanBuy;
	}

	// EVENTS ==================
	void BtnBuyHandler()
	{
		if (m_CanBuy)
		{
			StartBuyEvent();
		}
	}
}
