using UnityEngine;

/// <summary>
/// Keeps the local position, rotation and scale the object had when this component woke up.
/// </summary>
public class LockTransform : MonoBehaviour
{
	private Vector3 m_LocalPosition;
	private Quaternion m_LocalRotation;
	private Vector3 m_LocalScale;


	private void Awake()
	{
		m_LocalPosition = transform.localPosition;
		m_LocalRotation = transform.localRotation;
		m_LocalScale = transform.localScale;
	}


	private void LateUpdate()
	{
		transform.localPosition = m_LocalPosition;
		transform.localRotation = m_LocalRotation;
		transform.localScale = m_LocalScale;
	}
}
