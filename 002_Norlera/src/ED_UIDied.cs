/*
 * Re-raises retry and exit button clicks as its own events. Their empty default delegates let them
 * fire with no subscribers.
 */
using UnityEngine;

public class ED_UIDied : MonoBehaviour 
{
	public UILabel LblCollected;
	public GameObject BtnRetry;
	public GameObject BtnExit;

	public event System.Action BtnRetryEvent = delegate {};
	public event System.Action BtnExitEvent = delegate {};
	
	void Awake()
	{
		BtnRetry.GetComponent<UIButtonEvent>().OnClickEvent += delegate{
			BtnRetryEvent();
		};
		
		BtnExit.GetComponent<UIButtonEvent>().OnClickEvent += delegate{
			BtnExitEvent();
		};
	}
}
