/*
 * Animates the menu camera rig: yaw turns in StepSize increments, and zooms that move the child
 * camera along its local Z axis. Each animation is a closure registered in an UpdateHandler, key 0
 * for rotation and key 1 for zoom. Update drives the closure until its progress reaches 1, and the
 * closure then removes itself. SetRotatePos and a skipped zoom apply their end state at once
 * instead.
 */
using UnityEngine;

public class BE_MenuCamera : MonoBehaviour 
{
	public float StepSize = 45.0f;
	public float RotationDuration = 0.5f;

	public float ZoomDistance = 5.0f;
	public float ZoomDuration = 0.5f;

	private float m_FromAngle;
	private float m_TargetAngle;
	/// <summary>
	/// Progress from 0 to 1 of the running turn; it is reset to 0 only when a turn completes.
	/// </summary>
	private float m_RotationValue = 0.0f;
	private float m_FromDistance;
	private float m_TargetDistance;
	private float m_DistanceValue = 0.0f;

	private static BE_MenuCamera m_Instance;
	/// <summary>
	/// The child camera's X and Y are always restored from this value; only Z changes with zooming.
	/// </summary>
	private Vector3 m_OriginalLocalCamPos;
	private Camera m_Camera;

	private UpdateHandler m_UpdateHandler = new UpdateHandler();

//--------------------------------------------------
	public static BE_MenuCamera Instance
	{
		get
		{
			if ( ! m_Instance)
			{
				// Search for existing instance.
				m_Instance = (BE_MenuCamera)FindObjectOfType(typeof(BE_MenuCamera));
				
				// Create new instance if one doesn't already exist.
				if (!m_Instance)
				{
					// Need to create a new GameObject to attach the singleton to.
					var singletonObject = new GameObject();
					m_Instance = (BE_MenuCamera)singletonObject.AddComponent(typeof(BE_MenuCamera));
					singletonObject.name = "BE_MenuCamera";
				}
			}
			
			return m_Instance;
		}
	}

//--------------------------------------------------
	void OnDestroy()
	{
		Destroy(m_Instance);
		m_Instance = null;
	}

//--------------------------------------------------
	void Awake()
	{
		m_Camera = GetComponentInChildren<Camera>();
		m_OriginalLocalCamPos = m_Camera.transform.localPosition;
	}

//--------------------------------------------------
	void Update()
	{
		m_UpdateHandler.Update();
	}

//--------------------------------------------------
	public void RotateLeft()
	{
		RotateWithOffset(StepSize);
	}

//--------------------------------------------------
	public void RotateRight()
	{
		RotateWithOffset(-StepSize);
	}

//--------------------------------------------------
	public void SetRotatePos(int index)
	{
		// This is relative to the current yaw, not absolute. With index 2 and StepSize 45, the
		// camera turns a further 90 degrees to the right, as two RotateRight steps do.
		float offset = index * -StepSize;

		m_FromAngle = transform.rotation.eulerAngles.y;
		m_TargetAngle = m_FromAngle + offset;
		// Applied at once without an animation, unlike RotateLeft and RotateRight.
		transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, m_TargetAngle, transform.rotation.eulerAngles.z);
	}

//--------------------------------------------------
	public void ZoomIn(bool skip = false)
	{
		Zoom(ZoomDistance, skip);
	}

//--------------------------------------------------
	public void ZoomOut(bool skip = false)
	{
		Zoom(-ZoomDistance, skip);
	}

//--------------------------------------------------
	private void Zoom(float distance, bool skip)
	{
		// Relative to the current depth; e.g. a local Z of -10 becomes -5 after ZoomIn with
		// ZoomDistance 5, and returns to -10 after ZoomOut.
		m_FromDistance = m_Camera.transform.localPosition.z;
		m_TargetDistance = m_Camera.transform.localPosition.z + distance;

		if (skip)
		{
			// Skipping sets the final position right away and registers no handler.
			m_Camera.transform.localPosition = new Vector3(m_OriginalLocalCamPos.x, m_OriginalLocalCamPos.y, m_TargetDistance);
		}
		else
		{
			m_UpdateHandler.SetHandler(1, () => 
			{
				// Progress grows by deltaTime / ZoomDuration, so with 0.5 seconds the zoom takes
				// about 30 frames at 60 fps.
				m_DistanceValue += Time.deltaTime / ZoomDuration;
				m_Camera.transform.localPosition = new Vector3(m_OriginalLocalCamPos.x, m_OriginalLocalCamPos.y, Mathf.Lerp(m_FromDistance, m_TargetDistance, m_DistanceValue));
				// Mathf.Lerp clamps at 1, so the last frame lands exactly on the target; progress
				// is then reset for the next zoom.
				if (m_DistanceValue >= 1.0f)
				{
					m_DistanceValue = 0.0f;
					m_UpdateHandler.RemoveHandler(1);
				}
			});
		}
	}

//--------------------------------------------------
	private void RotateWithOffset(float offset)
	{
		// Angles come from the current rotation, so consecutive calls add up. m_RotationValue is
		// not reset here, so a call made during a turn starts at the progress already reached.
		m_FromAngle = transform.rotation.eulerAngles.y;
		m_TargetAngle = m_FromAngle + offset;
		m_UpdateHandler.SetHandler(0, () => 
		{
			m_RotationValue += Time.deltaTime / RotationDuration;
			// LerpAngle takes the shortest way around, so a 45-degree step across 0/360 does not
			// spin the long way.
			transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, Mathf.LerpAngle(m_FromAngle, m_TargetAngle, m_RotationValue), transform.rotation.eulerAngles.z);
			if (m_RotationValue >= 1.0f)
			{
				m_RotationValue = 0.0f;
				m_UpdateHandler.RemoveHandler(0);
			}
		});
	}
}
