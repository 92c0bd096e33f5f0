using System.Collections;
using UnityEngine;

/// <summary>
/// Class to control the count down at the start of the game.
/// </summary>
public class BE_UICountDown : MonoBehaviour
{
	#region Events

	/// <summary>
	/// Occurs when the count down has finished.
	/// </summary>
	public event System.Action FinishedEvent;

	#endregion

	#region Member fields

	/// <summary>
	/// The authored data value for Seconds.
	/// </summary>
	public int Seconds = 3;

	/// <summary>
	/// Reference to the label representing the current second.
	/// </summary>
	public UILabel LblNumber;
	
	/// <summary>
	/// The current second value.
	/// </summary>
	private int m_Current;
	
	#endregion

	#region Mono Implementation

	/// <summary>
	/// Called when script is enabled.
	/// </summary>
	private void OnEnable()
	{
		// The label is reset on both enable and disable so that re-enabling always restarts from
		// Seconds.
		m_Current = Seconds;
		UpdateLabel();
		
		StartCoroutine("UpdateEverySecond");
	}

	/// <summary>
	/// Called when script is disabled.
	/// </summary>
	private void OnDisable()
	{
		m_Current = Seconds;
		UpdateLabel();
		
		StopCoroutine("UpdateEverySecond");
	}
	
	#endregion
	
	#region Coroutines

	/// <summary>
	/// Invokes a function every second of a count down.
	/// </summary>
	private IEnumerator UpdateEverySecond()
	{
		// With Seconds at 0 or below the loop is skipped and the finish fires on the first
		// coroutine step.
		while(m_Current > 0)
		{
			yield return new WaitForSeconds(1f);
			m_Current--;
			UpdateLabel();
		}

		// This throws if nobody has subscribed, because the event is invoked without a null check.
		FinishedEvent();
	}

	#endregion

	#region Visuals

	/// <summary>
	/// Updates the label to represent the new second.
	/// </summary>
	private void UpdateLabel()
	{
		LblNumber.text = m_Current.ToString();
	}

	#endregion
}
