using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class that controls the detail screens, when the third kiosk is entered.
/// </summary>
[AddComponentMenu("Custom/BE/UI/MenuDetailScreen")]
public class BE_UIMenuDetailScreen : MonoBehaviour
{
	#region Member fields
	
	/// <summary>
	/// The authored data value for screen type.
	/// </summary>
	public BE_MenuDetailScreens Type;
	
	/// <summary>
	/// Reference to the tweens stored in this class.
	/// </summary>
	private List<UITweener> m_TweenEnter = new List<UITweener>();
	
	#endregion
	
	#region Awake & Start
	
	/// <summary>
	/// Called when the script is loaded.
	/// </summary>
	private void Awake()
	{
		UITweener[] tempArray = GetComponents<UITweener>();
		foreach(UITweener tween in tempArray)
		{
			// Each tween is reset on load so the screen starts from a known state before any
			// PlayTween call.
			UITweenReset.Reset(tween, true);
			m_TweenEnter.Add(tween);
		}
	}
	#endregion
	
	#region Screen Control
	
	/// <summary>
	/// Plays the tween to slide this detail screen in or out.
	/// </summary>
	/// <param name="isEnter">
	/// Whether or not to slide in, otherwise it slides out.
	/// </param>
	/// <param name="skip">
	/// Whether or not to skip the tweening.
	/// </param>
	public void PlayTween(bool isEnter, bool skip)
	{
		foreach(UITweener tween in m_TweenEnter)
		{
			if (skip)
			{
				// Skip snaps each tween straight to its end state in the given direction without
				// animating.
				tween.ResetVisual(isEnter);
			}
			else
			{
				tween.Play(isEnter);
			}
		}
	}
	#endregion
}
