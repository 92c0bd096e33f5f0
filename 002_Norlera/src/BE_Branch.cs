/*
 * Shows a branch's cut mesh depending on how many degrees separate the main camera's angle from
 * this obstacle's angle. Beyond CutoffRange the togglers keep their original materials and the cut
 * mesh is shown. Inside CutoffRange they switch to alternative materials, and inside AlphaRange
 * the cut mesh is hidden. Between the two ranges the alpha rises linearly toward 1. A
 * VisibleEventSender enables the component when it becomes visible and disables it when invisible.
 */
using UnityEngine;




[AddComponentMenu("Custom/BE/Branch")]
[RequireComponent(typeof(BE_Obstacle))]
public class BE_Branch : MonoBehaviour 
{
	/// <summary>
	/// Static, so these ranges are shared by every branch.
	/// </summary>
	public static float CutoffRange = 45.0f;
	public static float AlphaRange = 30.0f;

	private BE_Obstacle m_Obstacle;

	public GameObject Cut;

	/// <summary>
	/// Records which material set is applied, so SetMaterial runs only when the side of CutoffRange
	/// changes.
	/// </summary>
	bool m_IsAlpha;

	private Component[] m_Togglers;

	#region Behaviour

	public void ToggleCutMesh()
	{
		Cut.SetActive( !Cut.activeSelf );
	}


	private void Awake()
	{
		// Cut and its direct children are activated before the togglers are collected, so
		// GetComponentsInChildren finds the ones on those objects.
		Cut.SetActive( true );
	
		// Make sure each piece of the cut version is visible
		foreach ( Transform subset in Cut.transform )
		{
			subset.gameObject.SetActive( true );
		}

		m_Obstacle = GetComponent<BE_Obstacle>();

		m_Togglers = Cut.GetComponentsInChildren<BE_MaterialToggle>();

		var event_observer = gameObject.AddComponent<VisibleEventSender>();
		event_observer.BecameVisibleEvent += () => this.enabled = true;
		event_observer.BecameInvisibleEvent += () => this.enabled = false;
	}


	#endregion


	#region States

	private void Start()
	{
	}

	#endregion


	#region State Updates

	private void Update()
	{
		// DeltaAngle gives the shortest signed difference, so the absolute value lies between 0
		// and 180.
		float heroAngle = Mathf.Abs( Mathf.DeltaAngle( BE_MainCamera.Instance.Angle, m_Obstacle.Angle ) );

		if ( heroAngle < CutoffRange )
		{
			if ( !m_IsAlpha )
			{
				m_IsAlpha = true;
				SetMaterial(m_IsAlpha);
			}

			//Disable the Cut obstacle when close to the Hero
			if ( heroAngle < AlphaRange )
			{
				if ( Cut.activeSelf )
					Cut.SetActive( false );
			}

			//Enable and set alpha to the Cut obstacle when outside the 'alphaRange'
			if ( heroAngle > AlphaRange )
			{
				if ( !Cut.activeSelf )
					Cut.SetActive( true );

				foreach( BE_MaterialToggle toggle in m_Togglers )
				{
					// With the defaults 30 and 45, an angle of 37.5 gives alpha 0.5, and the alpha
					// approaches 1 near the cutoff.
					float alpha = ( heroAngle - AlphaRange ) / ( CutoffRange - AlphaRange );
					// The RGB of the renderer's first material is applied to all of its materials,
					// and only the alpha differs.
					Color currentColor = toggle.renderer.material.color;

					foreach( Material m in toggle.renderer.materials )
					{
						m.color = new Color( currentColor.r, currentColor.g, currentColor.b, alpha );
					}
				}
			}
		}
		else
		{
			if ( m_IsAlpha )
			{
				m_IsAlpha = false;
				SetMaterial(m_IsAlpha);
			}

			if ( !Cut.activeSelf ) 
			{
				Cut.SetActive( true );
			}
		}
	}

	#endregion

	/// <summary>
	/// Adds a BE_MaterialToggle to each direct child of Cut that lacks one; Awake picks up only the
	/// togglers present at that time.
	/// </summary>
	public void AddToggleMaterialComponents()
	{
		for (int i = 0; i < Cut.transform.childCount; i++)
		{
			Transform child = Cut.transform.GetChild( i );
			if ( child.GetComponent<BE_MaterialToggle>() == null )
			{
				child.gameObject.AddComponent<BE_MaterialToggle>();
			}
		}
	}

	private void SetMaterial( bool ToAlternative )
	{
		foreach( BE_MaterialToggle toggle in m_Togglers )
		{
			if ( ToAlternative )
			{
				toggle.SetToAlternative();
			}
			else
			{
				toggle.SetToOriginal();
			}
		}
	}
}
