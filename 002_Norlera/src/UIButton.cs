/*
 * Gates a UIButtonColor on its collider: while the collider is disabled or absent, hover and press
 * are ignored and the tween target is tinted with disabledColor.
 */
using UnityEngine;

/// <summary>
/// Simple example script of how a button can be controlled.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button")]
public class UIButton : UIButtonColor
{
	public Color disabledColor = Color.grey;

	protected override void OnEnable ()
	{
		if (isEnabled)
		{
			base.OnEnable();
		}
		else
		{
			UpdateColor(false, true);
		}
	}

	protected override void OnHover (bool isOver)
	{
		if (isEnabled) base.OnHover(isOver);
	}

	protected override void OnPress (bool isPressed)
	{
		if (isEnabled) base.OnPress(isPressed);
	}

	/// <summary>
	/// The enabled state lives in the collider, so without a collider the button reads as disabled
	/// and setting this value does nothing.
	/// </summary>
	public bool isEnabled
	{
		get
		{
			Collider col = collider;
			return col && col.enabled;
		}
		set
		{
			Collider col = collider;
			if (!col) return;

			if (col.enabled != value)
			{
				col.enabled = value;
				UpdateColor(value, false);
			}
		}
	}

	public void UpdateColor (bool shouldBeEnabled, bool immediate)
	{
		if (tweenTarget)
		{
			Color c = shouldBeEnabled ? defaultColor : disabledColor;
			TweenColor tc = TweenColor.Begin(tweenTarget, 0.15f, c);
			// Immediate mode jumps to the final colour and stops the 0.15 second tween, as
			// OnEnable does for a disabled button.
			if (immediate)
			{
				tc.color = c;
				tc.enabled = false;
			}
		}
	}
}
