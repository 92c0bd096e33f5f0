/*
 * Collider toggling only takes effect while the component is enabled. Disabling the component
 * turns the collider off and dims the name label to 0.25 alpha.
 */
using UnityEngine;

public class ED_WorldButton : MonoBehaviour 
{
	private Collider m_Collider;
	private UILabel m_LblName;

	public bool ColliderEnabled
	{
		set{ if(enabled) m_Collider.enabled = value; }
		get{ return m_Collider.enabled; }
	}

	void Awake()
	{
		m_Collider = transform.GetChild(0).GetComponentInChildren<Collider>();
		m_LblName = transform.GetChild(0).GetComponentInChildren<UILabel>();
	}

	void OnEnable()
	{
	}

	void OnDisable()
	{
		m_Collider.enabled 	= false;
		m_LblName.alpha 	= 0.25f;
	}
}
