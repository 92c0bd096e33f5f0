/*
 * Runs a pooled gear whose sprite, shadow and tap target are shown only while it is enabled.
 * Tapping plays a sound, reports the tap and its position to the controller, and ditches the gear
 * to the pool. Entering a kill trigger ditches it without reporting. Awake caches components,
 * creates a shadow under Layer02 and subscribes to the tap and kill-trigger events, so these
 * handlers are in place before the first enable.
 */
using UnityEngine;

[RequireComponent(typeof(CH_PooledRigidbody))]
public class CH_Gear : MonoBehaviour
{
	//
	// Private Variables
	//

	CH_Shadow m_Shadow = null;
	PoolComponent m_PoolComponent = null;
	CH_PooledRigidbody m_PooledRigidbody = null;
	CH_Tappable m_Tappable = null;
	UISprite m_SprtIcon = null;

	void Awake()
	{
		m_SprtIcon = transform
			.Find ("SprtIcon")
			.GetComponent<UISprite>();

		m_PoolComponent = GetComponent<PoolComponent>();

		// Rigidbody Init
		m_PooledRigidbody = GetComponent<CH_PooledRigidbody>();
		m_PooledRigidbody.RBType = CH_PooledRigidbody.Type.Gear;
		m_PooledRigidbody.OnKillTriggerEnterEvent += this.OnKillTriggerEnter;
		
		// Tappable Init
		m_Tappable = GetComponent<CH_Tappable>();
		if (!m_Tappable)
			m_Tappable = GetComponentInChildren<CH_Tappable>();
		
		// The tap target stays off until OnEnable, so a pooled gear that is not in play cannot be
		// tapped.
		m_Tappable.enabled = false;

		// Shadow Init
		GameObject goShadow = new GameObject();
		goShadow.name = name + "_SHADOW";
		goShadow.transform.parent = CH_PoolManager.Instance.Layer02;
		m_Shadow = goShadow.AddComponent<CH_Shadow>();

		m_Shadow.SetSprite(m_SprtIcon.transform, m_SprtIcon.transform.parent);
		m_Shadow.enabled = false;

		// Colliders Init (MUST COME LAST!)
		m_PooledRigidbody.UpdateColliders();

		// Event Subscription
		m_Tappable.TapEvent += this.TapHandler;
	}
	
	void OnEnable()
	{
		m_SprtIcon.enabled = true;
		m_Shadow.enabled = true;
		m_Tappable.enabled = true;
	}
	
	void OnDisable()
	{
		m_SprtIcon.enabled = false;
		m_Shadow.enabled = false;
		m_Tappable.enabled = false;
	}

	void Start()
	{
	}

	void OnKillTriggerEnter(GameObject go)
	{
		// A gear that leaves through a kill trigger goes back to the pool without any score call.
		m_PoolComponent.Ditch();
	}
	
	void TapHandler()
	{
		CH_AudioManager.Instance.GearTapped.AS.Play();
		CH_Controller.Instance.TappedGear(transform.localPosition);
		m_PoolComponent.Ditch();
	}
}
