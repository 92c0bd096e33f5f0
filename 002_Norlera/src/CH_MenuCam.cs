/*
 * Moves the menu camera to a pose and runs a callback when it gets there. Awake stores the
 * starting pose for ReturnToOriginal. MoveTo either snaps into place and calls back at once, or
 * tweens position and rotation over 0.5 s; only the move tween's oncomplete calls CamArrived.
 */
using UnityEngine;

public class CH_MenuCam : MonoBehaviour {
	
	private Vector3 m_OriginalPosition;
	private Quaternion m_OriginalRotation;
	
	/// <summary>
	/// Defaults to an empty action, so CamArrived does nothing before any MoveTo has set a
	/// callback.
	/// </summary>
	private System.Action m_CallOnArrive = () => {};
	
	void Awake()
	{
		m_OriginalPosition = transform.position;
		m_OriginalRotation = transform.rotation;
	}
	
	public void ReturnToOriginal(bool skip, System.Action callOnArrive)
	{
		MoveTo(m_OriginalPosition, m_OriginalRotation, skip, callOnArrive);
	}
	
	public void MoveTo(Vector3 pos, Quaternion rot, bool skip, System.Action callOnArrive)
	{
		// Each MoveTo replaces the stored callback, so CamArrived runs the one set last.
		m_CallOnArrive = callOnArrive;
		if (skip)
		{
			transform.position = pos;
			transform.rotation = rot;
			CamArrived();
		}
		else
		{
			Vector3 euler = rot.eulerAngles;
			iTween.MoveTo(gameObject, iTween.Hash(
				"x", pos.x,
				"y", pos.y,
				"z", pos.z,
				"time", 0.5f,
				"easetype", iTween.EaseType.easeOutQuart,
				"oncomplete", "CamArrived"
			));
			iTween.RotateTo(gameObject, iTween.Hash(
				"x", euler.x,
				"y", euler.y,
				"z", euler.z,
				"time", 0.5f,
				"easetype", iTween.EaseType.easeOutQuart
			));
		}
	}
	
	/// <summary>
	/// iTween calls this by name through oncomplete, so renaming it stops arrival callbacks.
	/// </summary>
	public void CamArrived()
	{
		m_CallOnArrive();
	}
}
