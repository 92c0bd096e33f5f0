using System;
using UnityEngine;

/// <summary>
/// Class to control the preparedness meter.
/// </summary>
[AddComponentMenu("Custom/BE/UI/BoostMater")]
public class BE_UIBoostMeter : MonoBehaviour
{
	#region Member fields
	
	/// <summary>
	/// The authored PulsatingInterval value.
	/// </summary>
	public float PulsatingInterval = 0.5f;
	
	/// <summary>
	/// The authored ElementHeight value.
	/// </summary>
	public float ElementHeight = 10;
	
	/// <summary>
	/// The authored Elements value.
	/// </summary>
	public int Elements = 10;
	
	/// <summary>
	/// Reference to a UI sprite.
	/// </summary>
	public UISprite Sprite;
	
	/// <summary>
	/// Sprite color to render when the boost meter is disabled.
	/// </summary>
	public Color DisabledColor;
	
	/// <summary>
	/// Sprite color to render when Twiggie is broken.
	/// </summary>
	public Color BrokenEngineColor;
	
	/// <summary>
	/// Total elapsed time of pulsating.
	/// </summary>
	private float m_PulsatingTime;

	/// <summary>
	/// Total height in pixels for the sprite.
	/// </summary>
	private float m_TotalHeight;
	
	/// <summary>
	/// Number of active elements currently shown in the UI.
	/// </summary>
	private int m_ActiveElements = -1;

	/// <summary>
	/// Storage for the standard color.
	/// </summary>
	private Color m_StandardColor;

	/// <summary>
	/// Handler to the currently running update code.
	/// </summary>
	private Action m_UpdateHandler;

	#endregion

	#region MonoBehaviour Implementation

	/// <summary>
	/// Called when the script is loaded.
	/// </summary>
	private void Awake()
	{
		m_UpdateHandler = OnUpdateBase;
		// The height is fixed in Awake, so changes to Elements or ElementHeight at runtime are not
		// picked up.
		m_TotalHeight = Elements * ElementHeight;
		m_StandardColor = Sprite.color;
	}

	/// <summary>
	/// Called once per frame.
	/// </summary>
	private void Update()
	{
		m_UpdateHandler();
	}

	#endregion

	#region Methods

	/// <summary>
	/// Sets the value of the boost meter.
	/// Normalizes the value in a 0 - 1 range and multiplies it by elements to display.
	/// </summary>
	/// <param name="val"></param>
	public void SetValue(float val)
	{
		val = Mathf.Clamp01(val);
		float elementHeight = val * m_TotalHeight;
		
		// This rounds up to whole elements, so any non-zero value shows at least one. For example,
		// with 10 elements of 10, a value of 0.42 gives 42, which becomes 4 and then 5.
		int elements = (int) (elementHeight / ElementHeight);
		if (elementHeight % ElementHeight != 0)
			elements++;

		// m_ActiveElements starts at -1 so the first call always resizes the sprite.
		if (elements != m_ActiveElements)
		{
			// Storage
			m_ActiveElements = elements;
			
			// Update UI
			Vector3 currentSize = Sprite.transform.localScale;
			// The added 0.01 keeps the Y scale from being zero when there are no elements.
			Sprite.transform.localScale = new Vector3(currentSize.x, 0.01f + elements * ElementHeight, currentSize.z);
		}
	}

	/// <summary>
	/// Sets the sprite color to indicate that the boost system is enabled.
	/// </summary>
	/// <param name="enabled">
	/// Whether to set the color to white or gray.
	/// </param>
	public void SetEnabled(bool enabled)
	{
		Sprite.color = enabled ? m_StandardColor : DisabledColor;
	}

	/// <summary>
	/// Sets the sprite color to indicate that Twiggie has a broken engine.
	/// </summary>
	public void SetBrokenEngine()
	{
		Sprite.color = BrokenEngineColor;
	}

	/// <summary>
	/// Sets the progressbar to start pulsating or to end.
	/// </summary>
	/// <param name="start"></param>
	public void SetPulsate(bool start)
	{
		if (start)
		{
			// Initialization
			m_UpdateHandler = OnUpdatePulsating;
		}
		else
		{
			// Deconstruction
			m_PulsatingTime = 0;
			// Pulsing may have left the sprite hidden, so it is forced visible again when pulsing
			// stops.
			Sprite.gameObject.SetActive(true);
			
			m_UpdateHandler = OnUpdateBase;
		}
	}
	
	#endregion

	#region Update Handlers
	
	/// <summary>
	/// Update handler for the base class.
	/// </summary>
	private void OnUpdateBase()
	{
	}

	/// <summary>
	/// Update handler for pulsating.
	/// </summary>
	private void OnUpdatePulsating()
	{
		m_PulsatingTime += Time.deltaTime;
		if (m_PulsatingTime > PulsatingInterval)
		{
			// The interval is subtracted rather than reset to 0 so the leftover time carries over
			// and the blink rate does not drift.
			m_PulsatingTime -= PulsatingInterval;
			
			// Only the active state toggles. Each toggle takes one interval, so a full blink cycle
			// takes two.
			Sprite.gameObject.SetActive(!Sprite.gameObject.activeSelf);
		}
	}
	
	#endregion
}
