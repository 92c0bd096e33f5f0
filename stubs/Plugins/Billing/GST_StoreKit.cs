// Stand-in for the billing plug-in's GST_StoreKit: the store service, which answers unpaid on this machine.
using System.Collections.Generic;
using StoreKitCollection;
using UnityEngine;

/// <summary>
/// Answers a frame after each request by sending the named callback a StoreKitResponse: the product list
/// comes with no purchase and no product offered, a buy is cancelled. Only a test's own call to
/// TestReportPurchase makes the next answer report that purchase.
/// </summary>
public class GST_StoreKit : MonoBehaviour
{
	static string s_ReportedPurchase;

	class Pending
	{
		public GameObject Target;
		public string Callback;
		public StoreKitResponse Response;
	}

	List<Pending> m_Pending = new List<Pending>();

	/// <summary>
	/// For tests only (nothing in the game calls it): the next answer, a product list or a buy, reports a
	/// purchase of productId.
	/// </summary>
	public static void TestReportPurchase(string productId)
	{
		s_ReportedPurchase = productId;
	}

	public void GetProductList(GameObject target, string callback)
	{
		List<GooglePurchase> owned = new List<GooglePurchase>();
		string bought = TakeReportedPurchase();
		if (bought != null)
			owned.Add(new GooglePurchase(bought));
		Answer(target, callback, new StoreKitResponse(eResponseType.productListReceived, "product list received",
			null, owned, new List<GoogleSkuInfo>(), null, null));
	}

	public void BuyProduct(GameObject target, string callback, string productId, int quantity)
	{
		string bought = TakeReportedPurchase();
		Answer(target, callback, bought != null
			? new StoreKitResponse(eResponseType.purchaseSuccessful, "purchase successful", new GooglePurchase(bought), null, null, null, null)
			: new StoreKitResponse(eResponseType.purchaseCancelled, "purchase cancelled", null, null, null, null, null));
	}

	static string TakeReportedPurchase()
	{
		string id = s_ReportedPurchase;
		s_ReportedPurchase = null;
		return id;
	}

	void Answer(GameObject target, string callback, StoreKitResponse response)
	{
		m_Pending.Add(new Pending { Target = target, Callback = callback, Response = response });
	}

	void Update()
	{
		List<Pending> due = m_Pending;
		m_Pending = new List<Pending>();
		foreach (Pending p in due)
		{
			if (p.Target != null)
				p.Target.SendMessage(p.Callback, p.Response);
		}
	}
}
