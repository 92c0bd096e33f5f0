/*
 * Shows its children only when the configured store screen is reported as not visible.
 */
using UnityEngine;

public class UIStoreLink : MonoBehaviour
{
	public STORE_Screen ScreenToLoad = STORE_Screen.NONE;

	void Awake ()
	{
		bool isVisible = !STORE_BuyManager.Instance.IsGameStoreVisible(ScreenToLoad);
		foreach(Transform child in transform)
			child.gameObject.SetActive(isVisible);
	}
}
