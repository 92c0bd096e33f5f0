/*
 * Wakes the character and starts its boost when the start button is clicked.
 */
using UnityEngine;

public class BE_TutorialBoostOnStart : MonoBehaviour {
	
	public UIButtonEvent BtnStart;
	
	void Awake()
	{
		BtnStart.OnClickEvent += () =>
		{
			BE_Twiggy.Instance.StopSleep();
			BE_Twiggy.Instance.StartBoost();
		};
	}
}
