/*
 * Swaps a sprite between its normal and pressed names on press and release, and plays a click or
 * release sound.
 */
using UnityEngine;

[AddComponentMenu("Custom/UI/ToggleButton")]
public class UIToggleButton : MonoBehaviour
{
    public UISprite target;
    public string normalSprite;
    public string pressedSprite;

	// Use this for initialization
	void Start()
	{
        if (target == null)
		target = GetComponentInChildren<UISprite>();
	}

	void OnPress (bool pressed)
	{
		// The enabled check lets other code, such as UIUpgrade, switch the toggle off so that
		// presses change nothing.
		if (enabled && target != null)
		{
            if (pressed)
			{
                MenuAudioManager.Instance.BtnClick.AS.Play();
			}
			else
			{
                MenuAudioManager.Instance.BtnRelease.AS.Play();
			}
            target.spriteName = pressed ? pressedSprite : normalSprite;
            target.MakePixelPerfect();
		}
	}
}
