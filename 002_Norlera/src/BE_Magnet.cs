/*
 * Pushes or pulls non-kinematic rigidbodies that enter a child trigger, applying a force along the
 * line to CS on every physics step. Entering and exiting colliders add and remove their rigidbody
 * from m_AffectedRigidbodies. The force handler in slot 0 is registered when the list goes from
 * empty to one entry and removed when it empties again. EditorUpdate, also called from Start,
 * sizes the sphere trigger to Range and shows the material and effect matching IsPushing.
 */
using System.Collections.Generic;
using UnityEngine;
using Norlera;



[AddComponentMenu("Custom/BE/Magnet")]
public class BE_Magnet : MonoBehaviour
{
	public Transform TS;
	public Transform CS;
	public Material BlueMat;
	public Material RedMat;
	public BE_FixedDistance Target;

	public bool IsPushing = true;
	public float ForceMultiplier = 1.0f;
	public float Range = 4.0f;

	private List<Rigidbody> m_AffectedRigidbodies;
	private UpdateHandler m_FixedUpdateHandler;



	private void Awake()
	{
		m_FixedUpdateHandler = new UpdateHandler();
		m_AffectedRigidbodies = new List<Rigidbody>();
	}


	private void FixedUpdate()
	{
		m_FixedUpdateHandler.Update();
	}


	private void Start()
	{
		foreach ( TriggerUpwards trigger in transform.GetComponentsInChildren<TriggerUpwards>() )
		{
			trigger.OnTriggerEnterEvent += OnChildTriggerEnter;
			trigger.OnTriggerExitEvent += OnChildTriggerExit;
		}

		EditorUpdate();
	}


	private void OnChildTriggerEnter( object sender, Collider collider )
	{
		Rigidbody rigidbody = collider.attachedRigidbody;

		if ( rigidbody != null )
		{
			// Kinematic bodies are skipped, and Contains keeps a body with several colliders from
			// being listed twice.
			if ( !rigidbody.isKinematic && !m_AffectedRigidbodies.Contains(rigidbody) )
			{
				m_AffectedRigidbodies.Add( rigidbody );
				if ( m_AffectedRigidbodies.Count == 1 )
				{
					m_FixedUpdateHandler.SetHandler( 0, ApplyMagneticForce );
				}
			}
		}
	}


	private void OnChildTriggerExit( object sender, Collider collider )
	{
		var rigidbody = collider.attachedRigidbody;

		if ( rigidbody != null && m_AffectedRigidbodies.Contains( rigidbody ) )
		{
			m_AffectedRigidbodies.Remove( rigidbody );
			if ( m_AffectedRigidbodies.Count == 0 )
			{
				m_FixedUpdateHandler.RemoveHandler( 0 );
			}
		}
	}


	private void ApplyMagneticForce()
	{
		foreach( Rigidbody rigidbody in m_AffectedRigidbodies )
		{
			Vector3 rigidbodyPos = rigidbody.position;
			Vector3 magnetPos = CS.transform.position;
			// Strength falls linearly to zero at twice Range. With Range 4, a distance of 2 gives
			// 0.75 and the trigger edge at 4 gives 0.5, before ForceMultiplier scales it.
			float distance01 = Vector3.Distance( rigidbodyPos, magnetPos ) / ( 2.0f * Range );
			distance01 = Mathf.Clamp01( 1.0f - distance01 );

			Vector3 normal;
			if ( IsPushing )
			{
				// Pushing aims the force from the magnet toward the body; pulling reverses it.
				normal = ( rigidbodyPos - magnetPos ).normalized;
			}
			else
			{
				normal = ( magnetPos - rigidbodyPos ).normalized;
			}
			
			Vector3 force = normal * distance01 * ForceMultiplier;

			rigidbody.AddForce( force );
		}
	}


	public void EditorUpdate()
	{
		if ( !CS || !RedMat || !BlueMat )
		{
			return;
		}

		var collider = CS.GetComponentInChildren<SphereCollider>();
		if (!collider)
		{
			return;
		}

		// These names are looked up among TS's direct children only; if any is missing, the method
		// returns before the radius is changed.
		var meshTS = TS.FindChild( "BE_MetalTree_Magnet" );
		var emitterPushTS = TS.FindChild( "FX_Push" );
		var emitterPullTS = TS.FindChild( "FX_Pull" );
		if (!meshTS || !emitterPushTS || !emitterPullTS)
		{
			return;
		}

		collider.radius = Range;

		if ( IsPushing )
		{
			meshTS.renderer.material = BlueMat;
			emitterPushTS.gameObject.SetActive( true );
			emitterPullTS.gameObject.SetActive( false );
		}
		else
		{
			meshTS.renderer.material = RedMat;
			emitterPushTS.gameObject.SetActive( false );
			emitterPullTS.gameObject.SetActive( true );
		}
	}
}
