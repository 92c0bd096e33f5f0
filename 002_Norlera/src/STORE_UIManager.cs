/*
 * Runs the in-app store screen: it fetches prices and owned items through SK, shows the main list
 * or a per-item screen, sends purchases, and grants bought items through STORE_BuyManager. Every
 * request shows the Working screen with a localized message and locks Back until GeneralStoreCB
 * dispatches the answer. Successful answers return to Main through a delayed coroutine that skips
 * the list check, and connection errors leave a message on the Working screen. Other code sets the
 * static RequestedScreen and ReturnScene before the scene loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class STORE_UIManager : MonoBehaviour {
    /// <summary>
    /// Product ids sent to SK and matched against store responses; any other id is ignored by every
    /// switch below.
    /// </summary>
    public const string PID_Pack = "full_game_pack";
    private const string PID_ED = "edison";
    private const string PID_BE = "twiggy";
    private const string PID_ST = "stomp";
    private const string PID_CH = "chief";
    /// <summary>
    /// Static, so it keeps its value across scene loads; Start opens it.
    /// </summary>
    public static STORE_Screen RequestedScreen;
    public static Scenes_Ench ReturnScene;

    public GST_StoreKit SK;
    // Screens
    public GameObject MainScreen, ScreenED, ScreenST, ScreenCH, ScreenBE, ScreenWorking;
    // Buttons
    public UIButtonEvent BackBtn;
    public UIButtonEvent[] ToStoreButtons;
    public UIButtonEvent ReDownloadBtn;
    public STORE_UIBuyButton BuyAllBtn, BuyCHBtn, BuyEDBtn, BuySTBtn, BuyBEBtn;
    // Internal
    private GameObject[] m_Screens;
    // Working
    public UILocalize LclStoreInfo;
    // Prices
    public UILabel LblPricePack, LblPriceED, LblPriceBE, LblPriceCH, LblPriceST;

    private void Awake() {
        // Each screen sits at the index equal to its STORE_Screen value, because ActivateScreen
        // activates only the entry whose index equals (int)screen.
        m_Screens = new GameObject[6];
        m_Screens[0] = MainScreen;
        m_Screens[1] = ScreenED;
        m_Screens[4] = ScreenBE;
        m_Screens[3] = ScreenCH;
        m_Screens[2] = ScreenST;
        m_Screens[5] = ScreenWorking;

        foreach (UIButtonEvent Btn in ToStoreButtons) {
            Btn.OnClickEvent += HandleToStoreBtn;

        }

        ReDownloadBtn.OnClickEvent += ReDownloadHandler;

        BuyAllBtn.Btn.OnClickEvent += BuyAllHandler;
        BuyCHBtn.Btn.OnClickEvent += BuyCHHandler;
        BuyEDBtn.Btn.OnClickEvent += BuyEDHandler;
        BuySTBtn.Btn.OnClickEvent += BuySTHandler;
        BuyBEBtn.Btn.OnClickEvent += BuyBEHandler;
        BackBtn.OnClickEvent += BtnBackHandler;
    }


    private void Start() {
        ActivateScreen(RequestedScreen);
    }

    // Back was clicked
    void BtnBackHandler()
    {
        GL_Loading.Instance.LoadScene(ReturnScene);
    }

    // Any 'To Store' button was clicked
    private void HandleToStoreBtn() {
          // Main without the skip flag fetches the product list first, so prices and owned items
          // are refreshed before Main appears.
          RequestedScreen = STORE_Screen.Main;
          ActivateScreen(RequestedScreen);
    }

    void OnNoConnection() {
        // Back is re-enabled so the player can leave after a failed request.
        BackBtn.enabled = true;
        LclStoreInfo.key = "STO_NoConnection";
        LclStoreInfo.Localize();
        ActivateScreen(STORE_Screen.Working);
    }
	
    /// <summary>
    /// Shows Main with skipListCheck true after two end-of-frame waits; without the flag
    /// ActivateScreen would request the list again, and its answer would lead back here, repeating.
    /// </summary>
    IEnumerator ActivateMainAfterTickCR() {
        yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
        ActivateScreen(STORE_Screen.Main, true);
    }

    /// <summary>
    /// Single callback for every SK request, passed to SK by its name as a string, so that string
    /// must stay equal to this method's name. Store or network errors show the no-connection
    /// message, cancel, refusal, failure and restore results return to Main, and waiting or busy
    /// results change nothing, leaving the Working screen up.
    /// </summary>
    void GeneralStoreCB(StoreKitCollection.StoreKitResponse _response) {
        switch (_response.responseType) {
            case StoreKitCollection.eResponseType.purchaseSuccessful :
                OnPurchaseSuccessful(_response);

                break;
            case StoreKitCollection.eResponseType.productListReceived :
                OnProductListReceived(_response);
                break;

            case StoreKitCollection.eResponseType.productListRequestFailed :
            case StoreKitCollection.eResponseType.noMarketFound :
            case StoreKitCollection.eResponseType.ServerCommunicationError :
            case StoreKitCollection.eResponseType.ServerCommunicationErrorBeforeConsumme :
                // No connection occurred;
                OnNoConnection();
                break;

            case StoreKitCollection.eResponseType.cantMakePaiement :
            case StoreKitCollection.eResponseType.purchaseCancelled :
            case StoreKitCollection.eResponseType.purchaseFailed :
            case StoreKitCollection.eResponseType.purchaseRefused :
            case StoreKitCollection.eResponseType.restoreTransactionFinished :
            case StoreKitCollection.eResponseType.restoreTransactionFailed :
                // One of the above failed indicates user cancelled;
                ActivateScreen(STORE_Screen.Main);
                break;

            case StoreKitCollection.eResponseType.productPurchaseAwaitingConfirmationEvent :
            case StoreKitCollection.eResponseType.storeKitIsBusy :
            case StoreKitCollection.eResponseType.noPendingTransactions :
                break;
        }
    }

    /// <summary>
    /// An unmatched product id grants nothing but still returns to Main.
    /// </summary>
    void OnPurchaseSuccessful(StoreKitCollection.StoreKitResponse _response) {
        switch (_response.storeKitTransaction.productId) {
            case PID_Pack :
                STORE_BuyManager.Instance.BuyPack();
                break;
            case PID_BE :
                STORE_BuyManager.Instance.BuyBE();
                break;
            case PID_CH :
                STORE_BuyManager.Instance.BuyCH();
                break;
            case PID_ST :
                STORE_BuyManager.Instance.BuyST();
                break;
            case PID_ED :
                STORE_BuyManager.Instance.BuyED();
                break;
        }
        StartCoroutine("ActivateMainAfterTickCR");
    }

    void OnProductListReceived(StoreKitCollection.StoreKitResponse _response) {
        // Only labels of products present in the list change; the concatenation turns the price
        // into text.
        foreach (GoogleSkuInfo p in _response.skus) {
            switch (p.productId) {
                case PID_Pack :
                    LblPricePack.text = p.price + "";
                    break;
                case PID_BE :
                    LblPriceBE.text = p.price + "";
                    break;
                case PID_CH :
                    LblPriceCH.text = p.price + "";
                    break;
                case PID_ED :
                    LblPriceED.text = p.price + "";
                    break;
                case PID_ST :
                    LblPriceST.text = p.price + "";
                    break;
            }
        }
        // Every purchase listed in the response is granted again with the same calls used after a
        // new purchase, so owned items are applied whenever the list arrives, including through
        // the re-download button.
        foreach (GooglePurchase pur in _response.lstoreKitProductList) {
            switch (pur.productId) {
                case PID_Pack :
                    STORE_BuyManager.Instance.BuyPack();
                    break;
                case PID_BE :
                    STORE_BuyManager.Instance.BuyBE();
                    break;
                case PID_CH :
                    STORE_BuyManager.Instance.BuyCH();
                    break;
                case PID_ST :
                    STORE_BuyManager.Instance.BuyST();
                    break;
                case PID_ED :
                    STORE_BuyManager.Instance.BuyED();
                    break;
            }
        }
        StartCoroutine("ActivateMainAfterTickCR");
    }


    /// <summary>
    /// Main with StoreVisible false shows the bought-all message on the Working screen; Main
    /// without skipListCheck fetches the list and comes back later with the flag set; any other
    /// case enables Back, refreshes the buy buttons for Main, and activates only the matching
    /// screen. For example, HandleToStoreBtn passes Main and false, the list arrives, and
    /// ActivateMainAfterTickCR passes Main and true, which displays Main.
    /// </summary>
    private void ActivateScreen(STORE_Screen screen, bool skipListCheck = false) {
		Debug.Log("ActivateScreen " + screen.ToString() + " skipListCheck:" + skipListCheck);
		
        if (screen == STORE_Screen.Main && !STORE_BuyManager.Instance.StoreVisible) {
            LclStoreInfo.key = "STO_BoughtAll";
            LclStoreInfo.Localize();
            ActivateScreen(STORE_Screen.Working);
        } else if (screen == STORE_Screen.Main && !skipListCheck) {
            GetProductListAndShowStore();
        } else {
            BackBtn.enabled = true;
            if (screen == STORE_Screen.Main) {
                // Updating buttons for all packs
                UpdateButtons();
            }
            for (int i = 0; i < m_Screens.Length; i++) {
                m_Screens[i].SetActive(i == (int)screen);
            }
        }
    }

    void GetProductListAndShowStore() {
        StartAccessingStore();
        SK.GetProductList(gameObject, "GeneralStoreCB");
    }
    /// <summary>
    /// Same request as GetProductListAndShowStore, started from the re-download button.
    /// </summary>
    void ReDownloadHandler() {
        StartAccessingStore();
        SK.GetProductList(gameObject, "GeneralStoreCB");
    }
    void StartAccessingStore() {
        LclStoreInfo.key = "STO_Accessing";
        LclStoreInfo.Localize();
        ActivateScreen(STORE_Screen.Working);
        // After ActivateScreen, which enables Back: leaving now would lose the store's answer.
        BackBtn.enabled = false;
    }
    void UpdateButtons() {
        BuyAllBtn.UpdateState();
        BuyCHBtn.UpdateState();
        BuyEDBtn.UpdateState();
        BuySTBtn.UpdateState();
        BuyBEBtn.UpdateState();
    }

    // Buy buttons handlers
    void BuyAllHandler() {
        StartAccessingStore();
        // Asks for one unit; the answer arrives in GeneralStoreCB like every store call.
        SK.BuyProduct(gameObject, "GeneralStoreCB", PID_Pack, 1);
    }
    void BuyCHHandler() {
        StartAccessingStore();
        SK.BuyProduct(gameObject, "GeneralStoreCB", PID_CH, 1);
    }
    void BuyEDHandler() {
        StartAccessingStore();
        SK.BuyProduct(gameObject, "GeneralStoreCB", PID_ED, 1);
    }
    void BuySTHandler() {
        StartAccessingStore();
        SK.BuyProduct(gameObject, "GeneralStoreCB", PID_ST, 1);
    }
    void BuyBEHandler() {
        StartAccessingStore();
        SK.BuyProduct(gameObject, "GeneralStoreCB", PID_BE, 1);
    }
}
