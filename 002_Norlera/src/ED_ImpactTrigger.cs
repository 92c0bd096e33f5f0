/*
 * Tags a player collider with the body part it stands for and forwards its trigger entries to
 * subscribers; the no-op default keeps Invoke valid, and the collider follows the enabled state.
 */
using System;
using UnityEngine;

public class ED_ImpactTrigger : MonoBehaviour
{
	public enum PartHit
	{
		Head = 0,
		Body,
		FeetRun,
		Slide,
		Electric,
	}

	public event Action<ED_ImpactTrigger, Collider> OnTriggerEnterEvent = 
		(ED_ImpactTrigger sender, Collider other) => {};

	public PartHit Part;

	private void OnTriggerEnter(Collider other)
	{
		OnTriggerEnterEvent.Invoke(this, other);
	}

	private void OnEnable()
	{
		collider.enabled = true;
	}

	private void OnDisable()
	{
		collider.enabled = false;
	}
}
