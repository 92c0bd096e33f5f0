using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Data structure used to update the BE_UIMenuTopScreen class.
/// </summary>
public class BE_TopScreenData
{
	/// <summary>
	/// Whether Twiggy has a previous location on the overworld.
	/// </summary>
	public bool HasPrev;
	
	/// <summary>
	/// Whether Twiggy has a next location on the overworld.
	/// </summary>
	public bool HasNext;
	
	/// <summary>
	/// Number of gold stars of completed levels.
	/// </summary>
	public int GoldStars;
	
	/// <summary>
	/// Number of silver stars of completed levels.
	/// </summary>
	public int SilverStars;
	
	/// <summary>
	/// Number of chocolate stars of completed levels.
	/// </summary>
	public int ChocolateStars;
}

/// <summary>
/// Controls the top screen of a given kiosk in the menu system.
/// </summary>
[AddComponentMenu("Custom/BE/UI/MenuTopScreen")]
public class BE_UIMenuTopScreen : MonoBehaviour
{
	/// <summary>
	/// Index is public but not read by anything in this class.
	/// </summary>
	public int Index;
	
	/// <summary>
	/// Reference to the tweens stored in this class.
	/// </summary>
	private List<UITweener> m_TweenEnter = new List<UITweener>();

	private UITweener m_TweenLeft;
	private UITweener m_TweenRight;

	private Transform m_BtnNext;
	private Transform m_BtnPrev;
	
	/// <summary>
	/// Animation methods in Unity react per animation group.
	/// Each group stores all tweens to play at the same time. 
	/// </summary>
	private enum TweenGroup
	{
		Enter = 0,
		Left = 1,
		Right = 2,
	}
	
	#region Awake
	
	/// <summary>
	/// Called when the script is loaded.
	/// </summary>
	private void Awake()
	{
		// Caching
		m_BtnNext = transform.FindChild("BtnNext");
		m_BtnPrev = transform.FindChild("BtnPrev");
		UITweener[] tempArray = GetComponents<UITweener>();
		
		// !! Assuming all tweens are reset and deactivated in Editor !!
		foreach(UITweener tween in tempArray)
		{
			UITweenReset.Reset(tween, true);
			
			// Enter tweens are collected into a list. Left and Right keep only the last tween
			// found, so only one tween of each group is played.
			if (tween.tweenGroup == (int) TweenGroup.Enter)
			{
				m_TweenEnter.Add(tween);
			}
			if (tween.tweenGroup == (int) TweenGroup.Left)
			{
				m_TweenLeft = tween;
			}
			if (tween.tweenGroup == (int) TweenGroup.Right)
			{
				m_TweenRight = tween;
			}
		}
	}
	
	/// <summary>
	/// Called right before the first frame is rendered.
	/// </summary>
	private void Start()
	{	
	}
	
	#endregion
	
	#region Arrow Methods
	
	/// <summary>
	/// Visually disables the source of entering the previous location.
	/// </summary>
	public void HidePrevArrow()
	{
		// This throws if the "BtnPrev" child was not found in Awake.
		m_BtnPrev.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Visually disables the source of entering the next location.
	/// </summary>
	public void HideNextArrow()
	{
		// This throws if the "BtnNext" child was not found in Awake.
		m_BtnNext.gameObject.SetActive(false);
	}
	
	#endregion
	
	#region Tween Animations
	
	/// <summary>
	/// Plays the tween animation based on the specified menu action.
	/// </summary>
	/// <param name="action">
	/// Indicates the direction of motion.
	/// </param>
	/// <param name="skip">
	/// Whether or not the tweening animations are skipped.
	/// </param>
	public void PlayTween(BE_TopMenuAction action, bool skip = false)
	{
		switch (action)
		{
			case BE_TopMenuAction.Enter: TweenEnter(true, skip); break;
			case BE_TopMenuAction.Return: TweenEnter(false, skip); break;
			// The forward direction is inverted for the left group. LeftIn plays backwards and
			// LeftOut plays forward, while RightIn plays forward.
			case BE_TopMenuAction.LeftIn: TweenLeft(false, skip); break;
			case BE_TopMenuAction.LeftOut: TweenLeft(true, skip); break;
			case BE_TopMenuAction.RightIn: TweenRight(true, skip); break;
			case BE_TopMenuAction.RightOut: TweenRight(false, skip); break;
		}
	}
	
	/// <summary>
	/// Plays the tween group animation routine 'Entering'.
	/// Hides or shows all of the top screen contents.
	/// </summary>
	/// <param name="forward">
	/// Whether or not to play the animation forward.
	/// </param>
	/// <param name="skip">
	/// Whether or not the tweening animations are skipped.
	/// </param>
	private void TweenEnter(bool forward, bool skip = false)
	{
		foreach(UITweener tween in m_TweenEnter)
		{
			if (skip)
			{
				tween.ResetVisual(forward);
			}
			else
			{
				tween.Play(forward);
			}
		}
	}
	
	/// <summary>
	/// Plays the tween group animation routine 'Left'.
	/// Indicates internal movement to the left direction. 
	/// </summary>
	/// <param name="forward">
	/// Whether or not to play the animation forward.
	/// </param>
	/// <param name="skip">
	/// Whether or not the tweening animations are skipped.
	/// </param>
	private void TweenLeft(bool forward, bool skip = false)
	{
		if (skip)
		{
			// This throws if no tween in the Left group was found in Awake.
			m_TweenLeft.ResetVisual(forward);
		}
		else
		{
			m_TweenLeft.Play(forward);
		}
	}
	
	/// <summary>
	/// Plays the tween group animation routine 'Right'.
	/// Indicates internal movement to the right direction.
	/// </summary>
	/// <param name="forward">
	/// Whether or not to play the animation forward.
	/// </param>
	/// <param name="skip">
	/// Whether or not the tweening animations are skipped.
	/// </param>
	private void TweenRight(bool forward, bool skip = false)
	{
		if (skip)
		{
			// This throws if no tween in the Right group was found in Awake.
			m_TweenRight.ResetVisual(forward);
		}
		else
		{
			m_TweenRight.Play(forward);
		}
	}
	
	#endregion
}
