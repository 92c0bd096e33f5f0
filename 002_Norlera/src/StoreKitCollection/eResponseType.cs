/*
 * Response codes reported by a store purchase layer: payment availability, product listing,
 * purchase outcomes, server errors and transaction restore results.
 */
using UnityEngine;

using Norlera.Controller;

namespace StoreKitCollection  
{
	public enum eResponseType
	{
		cantMakePaiement,
		productListRequestFailed,
		productListReceived,
		noMarketFound,
		purchaseCancelled,
		purchaseFailed,
		purchaseSuccessful,
		productPurchaseAwaitingConfirmationEvent,
		storeKitIsBusy,
		purchaseRefused,
		ServerCommunicationError,
		ServerCommunicationErrorBeforeConsumme,
		noPendingTransactions,
		restoreTransactionFinished,
		restoreTransactionFailed
	}
}
