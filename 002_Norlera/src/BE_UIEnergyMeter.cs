using System;
using UnityEngine;

/// <summary>
/// Class to control the energy meter of the UI.
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("Custom/BE/UI/EnergyMeter")]
public class BE_UIEnergyMeter : MonoBehaviour
{
	#region Member Fields

	/// <summary>
	/// Color for the needle.
	/// </summary>
	public Color[] colors = new Color[]{Color.red, Color.yellow, Color.green};

	/// <summary>
	/// Reference towards the filled sprite used in the meter.
	/// </summary>
	public UIFilledSprite FilledSprite;
	
	/// <summary>
	/// Previous used value to prevent unnecessary updates.
	/// </summary>
	private float m_PrevValue = -1;

	/// <summary>
	/// Update handler.
	/// </summary>
	private Action m_UpdateHandler;
	
	/// <summary>
	/// Animation timer. [0, 1]
	/// </summary>
	private float m_AnimationTimer;
	
	/// <summary>
	/// Animation duration in seconds.
	/// </summary>
	private float m_AnimationDuration;
	
	/// <summary>
	/// Animation start value.
	/// </summary>
	private float m_AnimationStart;
	
	/// <summary>
	/// Animation end value.
	/// </summary>
	private float m_AnimationEnd;
	
	/// <summary>
	/// Is the class animating the energy meter.
	/// </summary>
	private bool m_IsAnimating;

	#endregion

	#region MonoBehaviour Implementation

	/// <summary>
	/// Called when the script is loaded.
	/// </summary>
	private void Awake()
	{
		m_UpdateHandler = OnUpdateBase;
	}

	/// <summary>
	/// Called once per frame.
	/// </summary>
	private void Update()
	{
		m_UpdateHandler();
	}
	
	#endregion

	#region Update Handlers 
	
	/// <summary>
	/// Base update handler.
	/// </summary>
	private void OnUpdateBase()
	{
	}

	/// <summary>
	/// Update handler for the empty animation.
	/// </summary>
	private void OnUpdateAnimation()
	{
		// A duration of 0 makes the timer infinite and Lerp clamps, so the meter jumps straight to
		// the end value.
		m_AnimationTimer += Time.deltaTime / m_AnimationDuration;
		
		float lerpValue = Mathf.Lerp(m_AnimationStart, m_AnimationEnd, m_AnimationTimer);
		ChangeValue(lerpValue);
		
		// The handler returns to base after the timer passes 1. m_IsAnimating is never cleared in
		// the shown code, so SetValue stays ignored after RunEmpty.
		if (m_AnimationTimer > 1)
		{
			m_UpdateHandler = OnUpdateBase;
		}
	}
	
	#endregion

	#region Methods

	/// <summary>
	/// Sets the value of the fill sprite. [0, 1]
	/// </summary>
	/// <param name="val">
	/// Value indicating the filling. [0, 1]
	/// </param>
	public void SetValue(float val)
	{
		if (!m_IsAnimating)
			ChangeValue(val);
	}

	/// <summary>
	/// Changes the value of the fill sprite.
	/// This method is called by SetValue and AnimationUpdate
	/// </summary>
	/// <param name="val">
	/// Value of the fill.
	/// </param>
	private void ChangeValue(float val)
	{
		val = Mathf.Clamp01(val);

		// Check if update is necessary
		if (val != m_PrevValue)
		{
			// Storing the clamped value means repeated or out-of-range inputs that clamp to the
			// same value skip the sprite update.
			m_PrevValue = val;
			FilledSprite.fillAmount = val;
			UpdateColor(val);
		}
	}
	
	/// <summary>
	/// Runs the animation for an empty meter.
	/// </summary>
	/// <param name="duration">
	/// Duration of emptying in seconds.
	/// </param>
	public void RunEmpty(float duration)
	{
		// Storage
		m_AnimationStart = FilledSprite.fillAmount;
		m_AnimationEnd = 0;
		m_AnimationDuration = duration;
		m_AnimationTimer = 0;
		m_IsAnimating = true;
		m_UpdateHandler = OnUpdateAnimation;
	}

	/// <summary>
	/// Updates the color of the sprite.
	/// </summary>
	/// <param name="val">
	/// Current fill amount of the sprite. [0, 1]
	/// </param>
	private void UpdateColor(float val)
	{
		// The fill maps onto the gradient segments. With the three default colors, 0.75 becomes
		// 1.5, which is halfway between yellow and green. 1.0 becomes 2, which takes the
		// last-color branch.
		val *= colors.Length - 1;

		int start = Mathf.FloorToInt(val);
		
		Color tempColor = colors[0];
		if (start >= 0) 
		{
			if (start + 1 < colors.Length) 
			{
				float remainder = val - start;
				tempColor = Color.Lerp(colors[start], colors[start + 1], remainder);
			}
			else if (start < colors.Length) 
			{
				tempColor = colors[start];
			}
			else 
			{
				tempColor = colors[colors.Length - 1];
			}
		}
	   
		// Only the hue follows the fill. The sprite keeps its existing alpha.
		tempColor.a = FilledSprite.color.a;
		FilledSprite.color = tempColor;
	}

	#endregion
}
