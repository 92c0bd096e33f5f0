/*
 * Plays a one-shot scale pulse on ScaledObject. StartScaling swaps the per-frame handler so the
 * scale grows linearly to TargetScale, then shrinks back to the x scale read in Awake, then stops.
 * The rate is one unit per ScaleDuration seconds: from 1 to 2 with a duration of 1, the bump takes
 * about 2 s. Only x and y are animated, and z is forced to 1.
 */
using UnityEngine;

using System ;
using System .Collections ;

[AddComponentMenu ("Custom/UI/ScaleBump")]
public class UIScaleBump :MonoBehaviour 
{
	// MEMBERS FROM UNITY3D =======
	public float ScaleDuration =1f ;
	public float TargetScale =2f ;

	public Transform ScaledObject ;


	// MEMBERS AUTOMATIC ==========
	float m_BaseScale ;
	float m_CurrentScale =1 ;

	/// <summary>
	/// Update calls whichever handler is current; each phase installs the next one.
	/// </summary>
	Action m_UpdateHandler ;


	// PUBLIC ==================
	public void StartScaling ()
	{
		// A call during a bump resumes growing from the current scale rather than starting again
		// from the base.
		m_UpdateHandler =OnUpdateGrowing;
	}

	// UNITY ==================
	void Awake ()
	{
		m_BaseScale =ScaledObject .localScale .x ;
		m_CurrentScale =m_BaseScale ;
		m_UpdateHandler =OnUpdateBase ;
	}

	void Update ()
	{
		m_UpdateHandler ();
	}

	void OnUpdateBase ()
	{
	}

	void OnUpdateGrowing ()
	{
		m_CurrentScale +=Time .deltaTime /ScaleDuration ;

		// Overshoot is clamped to the target before the shrink phase begins.
		if (m_CurrentScale >TargetScale )
		{
			m_CurrentScale =TargetScale ;

			m_UpdateHandler =OnUpdateShrinking ;
		}
		SetScale ();
	}

	void OnUpdateShrinking ()
	{
		m_CurrentScale -=Time .deltaTime /ScaleDuration ;

		if (m_CurrentScale <m_BaseScale )
		{
			m_CurrentScale =m_BaseScale ;

			m_UpdateHandler =OnUpdateBase ;
		}
		SetScale ();
	}

	// PRIVATE ==================
	void SetScale ()
	{
		ScaledObject .localScale =new Vector3 (m_CurrentScale ,m_CurrentScale ,1 );
	}
}
