/*
 * One tappable day on the menu. Awake finds the CamTarget, Border and PostIt children and adds a
 * trigger BoxCollider and a TBTap to Border, with the tap message aimed at this object, so a tap
 * reaches OnTap and raises TapEvent with dayId. Setup records whether the day is unlocked; for a
 * locked day it also stops the post-it UV toggle and turns off the border and tapping.
 */
using UnityEngine;
using System.Collections.Generic;

public class CH_DaySelect : MonoBehaviour
{
	public enum DayId
	{
		Day1,
		Day2,
		Day3,
		Day4,
		Day5,
		Day6,
		Day7,
		Tutorial,
		None
	};
	public DayId dayId;
	public bool IsLeft = true;
	/// <summary>
	/// Starting with an empty handler lets OnTap raise the event with no subscribers and no null
	/// check.
	/// </summary>
	public event System.Action<DayId> TapEvent = (dayId) => {};
	
	private GameObject m_Border;
	private GameObject m_PostIt;
	
	public bool Unlocked{ get; private set; }
	public Transform CamTarget{ get; private set; }
	
	void Awake()
	{
		CamTarget = transform.FindChild("CamTarget");
		m_Border = transform.FindChild("Border").gameObject;
		m_PostIt = transform.FindChild("PostIt").gameObject;
		
		Collider col = m_Border.AddComponent<BoxCollider>();
		col.isTrigger = true;
		
		TBTap tbt = m_Border.AddComponent<TBTap>();
		tbt.message.target = gameObject;
	}
	
	public void OnTap()
	{
		TapEvent(dayId);
	}
	
	public void SetBorderEnabled(bool visible)
	{
		m_Border.renderer.enabled = visible;
		m_Border.GetComponent<AnimateAlpha>().enabled = visible;
	}
	
	public void SetTapEnabled(bool value)
	{
		m_Border.GetComponent<TBTap>().enabled = value;
	}
	
	/// <summary>
	/// An unlocked day only sets Unlocked here, and its border and tap states are left as they
	/// were.
	/// </summary>
	public void Setup(bool dayUnlocked, List<Norlera.Controller.ChefLevelController> lvlControllers = null)
	{
		Unlocked = dayUnlocked;
		
		if(!Unlocked)
		{
			m_PostIt.GetComponent<CH_ToggleOffsetUv>().enabled = false;
			SetBorderEnabled(false);
			SetTapEnabled(false);
			return;
		}
	}
	
}
