using System;
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class CH_Tappable : MonoBehaviour
{		
	/// <summary>
	/// The object's own tag is kept so OnDisable can restore it after the "Tappable" tag.
	/// </summary>
	string m_OldTag;
	
	// Tap event variable
	public event Action TapEvent = () => {};	
	
	void Awake() 
	{
		m_OldTag = tag;
	}
	
	void OnEnable() 
	{
		collider.tag = "Tappable";
		collider.enabled = true;
	}
	
	void OnDisable() 
	{
		collider.tag = m_OldTag;
		collider.enabled = false;
	}
	
	public void InvokeTap(Vector2 pos)
	{
		// spawn an impact particle where the item was touched
		CH_PoolManager.Instance.SpawnImpact(pos);
		// The empty default handler lets this run with no subscriber.
		TapEvent();
	}
}
