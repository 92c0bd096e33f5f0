using UnityEngine;

/// <summary>
/// This script makes it possible to use the specified keyboard key as a substitute to the OnClick event.
/// </summary>

[AddComponentMenu("Game/UI/Button Key Binding")]
public class UIButtonKeyBinding : MonoBehaviour
{
	public KeyCode keyCode;

	void Update ()
	{
		// The binding is ignored while a text input has focus. Key down sends OnPress(true), and
		// key up sends OnPress(false) then OnClick, only to this GameObject.
		if (!UICamera.inputHasFocus && keyCode != KeyCode.None)
		{
			if (Input.GetKeyDown(keyCode)) SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			if (Input.GetKeyUp(keyCode))
			{
				SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
				SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
