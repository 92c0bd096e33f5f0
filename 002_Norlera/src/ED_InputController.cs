/*
 * Central input hub: input sources call TurnLeft, TurnRight, Jump and Slide, which raise matching
 * events unless this component is disabled. The events start as no-ops, so raising them is always
 * valid.
 */
using System;
using UnityEngine;

public class ED_InputController : MonoBehaviour 
{
	public enum InputType
	{
		Keyboard,
		Swipe,
	}

	public InputType EditorInputType;

	public event Action TurnLeftEvent = () => {};
	public event Action TurnRightEvent = () => {};
	public event Func<bool> JumpEvent = () => {return false;};
	public event Action SlideEvent = () => {};

	public void TurnLeft()
	{
		if(enabled == false)
		{
			return;
		}

		TurnLeftEvent.Invoke();
	}

	public void TurnRight()
	{
		if(enabled == false)
		{
			return;
		}

		TurnRightEvent.Invoke();
	}

	public void Jump()
	{
		if(enabled == false)
		{
			return;
		}

		JumpEvent.Invoke();
	}

	public void Slide()
	{
		if(enabled == false)
		{
			return;
		}

		SlideEvent.Invoke();
	}

	private void Awake()
	{
		// Overrides the inspector value, so swipe is always the active source and keyboard is
		// switched off; both components must be on this GameObject.
		EditorInputType = InputType.Swipe;
		GetComponent<ED_InputKeyboard>().enabled = EditorInputType == InputType.Keyboard;
		GetComponent<ED_InputSwipe>().enabled = EditorInputType == InputType.Swipe;
	}

	private void OnEnable()
	{

	}

	private void OnDisable()
	{

	}
}
