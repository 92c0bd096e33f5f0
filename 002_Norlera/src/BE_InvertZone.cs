/*
 * A Body collider entering or leaving this zone starts or stops the BE_Twiggy instance's inverted
 * tilt, with a sound for each. All zones share static state: one UpdateHandler, one tilt lerp and
 * one animated tiled texture. StartTiltLerp resets the lerp amount, and its handler then raises
 * the amount each frame. SampleTiltLerp interpolates from the saved start toward a given target by
 * that amount.
 */
using UnityEngine;


[AddComponentMenu("Custom/BE/InvertZone")]
public class BE_InvertZone : MonoBehaviour 
{
	public const float TiltLerpDuration = 0.5f;

	public Transform SwitchOn;
	public Transform SwitchOff;

	public Material AnimateMaterial;
	public float AnimationFps;

	[HideInInspector] 
	public float TiltStart;

	private static float m_TiltLerpAmount;
	private static float m_TiltStart;
	private static UpdateHandler m_UpdateHandler;
	private static int m_LastUpdateFrame = -1;
	private static AnimateTiledTexture m_AnimatedTiledTexture;
	[HideInInspector]
	public static event System.Action TiltLerpFinishedEvent;


	private void Awake()
	{
		// Each Awake replaces the shared handler, so any handler set on an earlier one is dropped.
		// StartTiltLerp needs at least one zone to have woken first.
		m_UpdateHandler = new UpdateHandler();

		// Only the first zone to wake creates the 2x6 texture animation, using its own
		// AnimationFps and AnimateMaterial.
		if ( m_AnimatedTiledTexture == null )
		{
			m_AnimatedTiledTexture = gameObject.AddComponent<AnimateTiledTexture>();
			m_AnimatedTiledTexture.Rows = 2;
			m_AnimatedTiledTexture.Columns = 6;
			m_AnimatedTiledTexture.FramesPerSecond = AnimationFps;
			m_AnimatedTiledTexture.Mat = AnimateMaterial;
			m_AnimatedTiledTexture.PlayOnAwake = true;
		}
	}


	private void Update()
	{
		// Many zones call Update each frame, but the shared handler advances only once per frame.
		if ( m_LastUpdateFrame == Time.frameCount )
		{
			return;
		}
		m_LastUpdateFrame = Time.frameCount;
		m_UpdateHandler.Update();
	}


	#region Trigger

	private void OnTriggerEnter( Collider collider )
	{
		if (collider.tag == "Body" && BE_Twiggy.Instance.CurrentState != BE_Twiggy.TwiggyState.Dead)
		{
			BE_AudioManager.Instance.PlayOneShot( BE_Audio_OneShot.InvertEnter );
			BE_Twiggy.Instance.StartInvertedTilt();
		}
	}


	private void OnTriggerExit( Collider collider )
	{
		if (collider.tag == "Body" && BE_Twiggy.Instance.CurrentState != BE_Twiggy.TwiggyState.Dead)
		{
			BE_AudioManager.Instance.PlayOneShot( BE_Audio_OneShot.InvertExit );
			BE_Twiggy.Instance.StopInvertedTilt();
		}
	}

	#endregion


	public void EditorUpdate()
	{
		var triggerCollider = GetComponentInChildren<BoxCollider>();
		if (!SwitchOn || !SwitchOff || !triggerCollider)
		{
			return;
		}

		float offsetY = Vector3.Distance( SwitchOn.position, SwitchOff.position );
		triggerCollider.size = new Vector3( triggerCollider.size.x, offsetY, triggerCollider.size.z );
		// Example: SwitchOff at y 10 and SwitchOn at y 20 give a height of 10 and a center Y of
		// 17.5. The height is the full 3D distance between the switches.
		triggerCollider.center = new Vector3( triggerCollider.center.x, 2.5f + SwitchOff.position.y + ( offsetY / 2.0f ), triggerCollider.center.z );
	}


	public static void StartTiltLerp( float tiltStart )
	{
		m_TiltStart = tiltStart;
		m_TiltLerpAmount = 0.0f;

		// Reuses slot 0, so a new call replaces a lerp that is still running.
		m_UpdateHandler.SetHandler( 0, delegate()
			{
				m_TiltLerpAmount += Time.deltaTime / TiltLerpDuration;

				// With TiltLerpDuration 0.5 this ends after about half a second. The amount then
				// returns to 0, so SampleTiltLerp gives the start value again.
				if ( m_TiltLerpAmount > 1.0f )
				{
					TiltLerpFinishedEvent();
					m_TiltLerpAmount = 0.0f;
					m_UpdateHandler.RemoveHandler( 0 );
				}
			} );
	}


	public static float SampleTiltLerp( float target )
	{
		// Example: a start of 0, a target of 180 and an amount of 0.25 give 45.
		return Mathf.Lerp( m_TiltStart, target, m_TiltLerpAmount );
	}
}
