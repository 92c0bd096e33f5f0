/*
 * While enabled, tags its collider Pressable so the input raycast presses it; disabling restores
 * the tag read in Awake. A press end fires only for the finger that started it.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(Collider))]
public class CH_Pressable : MonoBehaviour {
	public event Action PressStartEvent = () => { };
	public event Action PressEndEvent = () => { };
	
	private string m_OldTag;
	private int m_FingerId;
	private void Awake()
	{
		m_OldTag = this.tag;
	}
	private void OnEnable()
	{
		this.collider.tag = "Pressable";
		this.collider.enabled = true;
	}
	private void OnDisable()
	{
		this.collider.tag = m_OldTag;
		this.collider.enabled = false;
	}
	public void InvokePressStart(Vector2 pos, int fingerId)
	{
		m_FingerId = fingerId;
		PressStartEvent();
	}
	public void InvokePressEnd(int fingerId)
	{
		if (m_FingerId == fingerId)
		{
			// -1 matches no nonnegative finger index, so later ends are ignored until the next
			// press start.
			m_FingerId = -1;
			PressEndEvent();
		}
	}
}
