using System;
using UnityEngine;

/// <summary>
/// Class to control the gear count of the player.
/// </summary>
[AddComponentMenu("Custom/BE/UI/GearCount")]
public class BE_UIGearCount : MonoBehaviour
{
	#region Member fields
	
	/// <summary>
	/// The authored OffsetX value.
	/// </summary>
	public float OffsetX = 10;
	
	/// <summary>
	/// The authored AnimationDuration value.
	/// </summary>
	public float AnimationDuration = 1;
	
	/// <summary>
	/// The authored CountInterval value.
	/// </summary>
	public float CountInterval = 0.2f;
	
	/// <summary>
	/// The authored AnimateXOffset value.
	/// </summary>
	public AnimationCurve AnimateXOffset;
	
	/// <summary>
	/// The authored data value for Label.
	/// </summary>
	public UILabel Label;

	/// <summary>
	/// Reference to the UIScaleBump component.
	/// </summary>
	private UIScaleBump m_UIScaleBump;
	
	/// <summary>
	/// Original position of the panel.
	/// </summary>
	private Vector3 m_OriginalPos;
	
	/// <summary>
	/// Current total amount of gears.
	/// </summary>
	private int m_GearCount;
	
	/// <summary>
	/// Gears to add to the total amount of gears.
	/// </summary>
	private int m_GearsToAdd;

	/// <summary>
	/// Handler to the current update method.
	/// </summary>
	private Action m_UpdateHandler;

	/// <summary>
	/// Animation details.
	/// </summary>
	private float m_AnimationTime = -1;
	
	/// <summary>
	/// Animation interval.
	/// </summary>
	private float m_IntervalTime;
	
	#endregion
	
	#region MonoBehaviour Implements

	/// <summary>
	/// Called when the script is loaded.
	/// </summary>
	private void Awake()
	{
		// Caching.
		m_UIScaleBump = GetComponent<UIScaleBump>();
	}

	/// <summary>
	/// Called right before the first frame is rendered.
	/// </summary>
	private void Start()
	{
		// Initialize update method to base (void effect).
		m_UpdateHandler = OnUpdateBase;
		
		m_OriginalPos = transform.localPosition;
		SetLabel();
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
	/// Adds gears to the total gear count.
	/// </summary>
	/// <param name="count">
	/// The total amount of gears that will be added to the total gear amount.
	/// </param>
	public void AddGears(int count)
	{
		// Gears queue up and count in one by one. Calls during an animation add to the queue and
		// restart the slide-in, which continues from the current time.
		m_GearsToAdd += count;
		m_UpdateHandler = OnSlideIn;
	}
	
	/// <summary>
	/// Slides the panel in and keeps the panel visible.
	/// </summary>
	public void ShowGears()
	{
		m_UpdateHandler = () =>
		{
			m_AnimationTime += Time.deltaTime / AnimationDuration;
			m_AnimationTime = Mathf.Clamp01(m_AnimationTime);
			transform.localPosition = new Vector3(
				m_OriginalPos.x + AnimateXOffset.Evaluate(m_AnimationTime) * OffsetX, 
				m_OriginalPos.y, 
				m_OriginalPos.z);
			
			// ShowGears stops once fully shown and never slides out or counts queued gears, until
			// AddGears replaces this handler.
			if (m_AnimationTime == 1)
				m_UpdateHandler = () => { };
		};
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
	/// Update method for sliding in the count.
	/// </summary>
	private void OnSlideIn()
	{
		m_AnimationTime += Time.deltaTime / AnimationDuration;
		m_AnimationTime = Mathf.Clamp01(m_AnimationTime);
		transform.localPosition = new Vector3(
			m_OriginalPos.x + AnimateXOffset.Evaluate(m_AnimationTime) * OffsetX, 
			m_OriginalPos.y, 
			m_OriginalPos.z);
		
		// Counting only starts when the slide-in is complete. The Clamp01 above makes the exact
		// comparison with 1 reliable.
		if (m_AnimationTime == 1)
		{
			m_IntervalTime += Time.deltaTime;
			// One gear is added every CountInterval. Subtracting the interval keeps the leftover
			// time. With 5 gears and 0.2 seconds, counting takes about 1 second before the
			// slide-out.
			if (m_IntervalTime > CountInterval)
			{
				if (m_GearsToAdd == 0)
				{
					m_IntervalTime = 0;
					m_UpdateHandler = OnUpdateSlideOut;
				}
				else
				{
					m_IntervalTime -= CountInterval;
					IncreaseGear();
				}
			}
		}
	}

	/// <summary>
	/// Increases the gear count and updates the label.
	/// </summary>
	private void IncreaseGear()
	{
		m_GearsToAdd--;
		m_GearCount++;
		m_UIScaleBump.StartScaling();
		SetLabel();
		BE_AudioManager.Instance.PlayOneShot(BE_Audio_OneShot.Combo);
	}

	/// <summary>
	/// Update method for sliding out the count.
	/// </summary>
	private void OnUpdateSlideOut()
	{
		m_AnimationTime -= Time.deltaTime / AnimationDuration;
		m_AnimationTime = Mathf.Clamp01(m_AnimationTime);
		transform.localPosition = new Vector3(
			m_OriginalPos.x + AnimateXOffset.Evaluate(m_AnimationTime) * OffsetX, 
			m_OriginalPos.y, 
			m_OriginalPos.z);
		
		// The animation time is clamped, so it reaches exactly 0 and the slide-out can end.
		if (m_AnimationTime == 0)
			m_UpdateHandler = OnUpdateBase;
	}

	#endregion

	#region UI updates

	/// <summary>
	/// Updates the label to represent the new total gear value.
	/// </summary>
	private void SetLabel()
	{
		Label.text = m_GearCount.ToString();
	}
	
	#endregion
}
