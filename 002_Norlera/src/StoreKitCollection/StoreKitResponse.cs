/*
 * Carries one store response: a response type and text, a single purchase, a list of purchases,
 * SKU details, and a data string with its signature. Every field is set only by position through
 * the constructor.
 */
using System.Collections.Generic;

namespace StoreKitCollection
{
	public struct StoreKitResponse {
		public eResponseType responseType;
		public string sResponseText;
		
		public GooglePurchase storeKitTransaction;
		
		public List<GooglePurchase> lstoreKitProductList;

        public List<GoogleSkuInfo> skus;

        public string sData;
        public string sSignature;
		
		public StoreKitResponse( eResponseType _responseType, string _sResponseText, GooglePurchase _storeKitTransaction, List<GooglePurchase> _lstoreKitProductList, List<GoogleSkuInfo> _skus, string _sData, string _sSignature) {
			responseType = _responseType;
			sResponseText = _sResponseText;
			
			storeKitTransaction = _storeKitTransaction;
			lstoreKitProductList = _lstoreKitProductList;
			
			skus = _skus;
            sData = _sData;
            sSignature = _sSignature;
		}
	}
}
