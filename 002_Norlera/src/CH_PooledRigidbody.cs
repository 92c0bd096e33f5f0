/*
 * Physics wrapper shared by pooled objects. Enabling makes the rigidbody dynamic and turns its
 * tracked colliders on. Disabling resets the rotation, parks the object at local (500, 2000),
 * makes it kinematic and turns the colliders off. Collisions and Kill calls are passed on as
 * events to the owner component, which also sets RBType.
 */
using UnityEngine;
using System.Collections.Generic;

public class CH_PooledRigidbody : MonoBehaviour {
	
	public enum Type
	{
		Ingredient,
		Powerup,
		Package,
		Cutter,
		Fly,
		Gear,
		SecretIngredient
	};
	
	[HideInInspector]
	public CH_PooledRigidbody.Type RBType;
	
	/// <summary>
	/// Empty default handlers let these events fire before any owner subscribes.
	/// </summary>
	public event System.Action<Collision> OnCollisionEnterEvent = (obj) => {};
	public event System.Action<GameObject> OnKillTriggerEnterEvent = (obj) => {};
	
	private List<Collider> m_Colliders;
	private LimitVelocity m_LimitVelocity;
	
	void Awake()
	{
		m_Colliders = new List<Collider>();
		UpdateColliders();
		m_LimitVelocity = GetComponent<LimitVelocity>();
	}
	
	/// <summary>
	/// Collects this object's collider and those of its direct children, skipping children with
	/// CH_Tappable so SetCollidersEnabled never toggles their tap colliders. It appends without
	/// clearing, so each call after Awake adds the same colliders again.
	/// </summary>
	public void UpdateColliders()
	{
		if (collider)
		{
			m_Colliders.Add(collider);
		}
		
		foreach(Transform child in transform)
		{
			if (child.collider)
			{
				if (child.collider.GetComponent<CH_Tappable>() == null)
				{
					m_Colliders.Add(child.collider);
				}
			}
		}
	}
	
	void OnEnable()
	{
		SetManualMode(false);
		SetCollidersEnabled(true);
	}
	
	void OnDisable()
	{
		transform.localRotation = Quaternion.identity;
		Vector3 localPosition = transform.localPosition;
		transform.localPosition = new Vector3(500, 2000, localPosition.z);
		
		SetManualMode(true);
		SetCollidersEnabled(false);
	}
	
	/// <summary>
	/// Manual mode makes the body kinematic and turns off LimitVelocity, when present, so code can
	/// move the body directly. Leaving manual mode wakes the body so it simulates at once.
	/// </summary>
	public void SetManualMode(bool isManual)
	{
		if (m_LimitVelocity)
		{
			m_LimitVelocity.enabled = !isManual;
		}
		
		rigidbody.isKinematic = isManual;
		
		if (!isManual)
		{
			rigidbody.WakeUp();
		}
	}
	
	public void SetCollidersEnabled(bool isEnabled)
	{
		foreach(Collider col in m_Colliders)
		{
			col.enabled = isEnabled;
		}
	}
	
	public void Kill(GameObject sender)
	{
		OnKillTriggerEnterEvent(sender);
	}
	
	void OnCollisionEnter(Collision collision)
	{
		OnCollisionEnterEvent(collision);
	}
}
