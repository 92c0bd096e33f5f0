/*
 * Runs the pause menu. Continue and Exit clicks are forwarded to events that default to no-ops, so
 * raising them with no subscribers is harmless. In Start each button is laid out around its icon
 * and label.
 */
using UnityEngine;
using System;

public class TH_UIPaused : MonoBehaviour 
{
	public GameObject BtnContinue;
	public GameObject BtnExit;
	public UIAudioToggle AudioToggle;
	public UIMusicToggle MusicToggle;
	public event System.Action BtnContinueEvent = () => {};
	public event System.Action BtnExitEvent = () => {};

	// Init
	private void Awake()
	{
        BtnContinue.GetComponent<UIButtonEvent>().OnClickEvent += () => { BtnContinueEvent(); };
        BtnExit.GetComponent<UIButtonEvent>().OnClickEvent += () => { BtnExitEvent(); };
	}

	// Private functions
	private void Start()
	{
		ButtonScaleWell(BtnContinue, "SprtContinue");
		ButtonScaleWell(BtnExit, "SprtExit");

		FixLabelSorting();
	}

	private void ButtonScaleWell(GameObject button, string iconName)
	{
		float iconEdge = button.transform.parent.FindChild(iconName).GetComponent<UISprite>().transform.localPosition.x;
		
		UILabel lbl = button.transform.parent.GetComponentInChildren<UILabel>();
		lbl.pivot = UIWidget.Pivot.Left;
		// The label is left-pivoted and placed 50 units right of the icon's x.
		lbl.transform.SetLocalX(iconEdge + 50f);
		
		// The label's width is the printed size of its localized text, scaled by the label's x
		// scale.
		float labelWidth = (lbl.font.CalculatePrintedSize(Localization.Localize(lbl.GetComponent<UILocalize>().key), false, UIFont.SymbolStyle.None) * lbl.transform.localScale.x).x;
		
		button.GetComponent<BoxCollider>().center = new Vector3(0.5f, 0f);
		
		UISlicedSprite sprite = button.GetComponent<UISlicedSprite>();
		sprite.pivot = UIWidget.Pivot.Left;
		// For a 60-unit label the sprite is scaled to 220 wide, starting 70 units left of the
		// icon, so it covers the icon and the label.
		sprite.transform.SetLocalScaleX(labelWidth + 160);
		sprite.transform.SetLocalX(iconEdge - 70);
	}

	private void FixLabelSorting()
	{
		// Moves both button objects to local z 0.01, which changes their depth relative to the
		// labels beside them.
		BtnContinue.transform.SetLocalZ(0.01f);
		BtnExit.transform.SetLocalZ(0.01f);
	}


}
