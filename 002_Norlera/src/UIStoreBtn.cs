/*
 * Shows its children only when the store reports the configured screen as visible. A click records
 * that screen and the current scene in static STORE_UIManager fields before loading the store
 * scene.
 */
using UnityEngine;

public class UIStoreBtn : MonoBehaviour
{
	public STORE_Screen ScreenToLoad = STORE_Screen.NONE;

	void Awake ()
	{
		GetComponentInChildren<UIButtonEvent>().OnClickEvent += HandleClick;

		bool isVisible = STORE_BuyManager.Instance.IsGameStoreVisible(ScreenToLoad);
		foreach(Transform child in transform)
			child.gameObject.SetActive(isVisible);
	}

	void HandleClick ()
	{
		STORE_UIManager.RequestedScreen = ScreenToLoad;
        STORE_UIManager.ReturnScene = GL_Loading.NameToScene(Application.loadedLevelName);
        GL_Loading.Instance.LoadScene(Scenes_Ench.store);
	}
}
