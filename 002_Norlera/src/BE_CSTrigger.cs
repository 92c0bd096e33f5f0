/*
 * Keeps a box trigger on layer 8. When ManualUpdate is called, the box is stretched along X to the
 * world circumference plus 4, with its center at half that length, and a LockTransform is added if
 * missing.
 */
using UnityEngine;



[AddComponentMenu("Custom/BE/CSTrigger")]
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(CollisionStatic))]
public class BE_CSTrigger : MonoBehaviour
{
	private BoxCollider m_BoxCollider;



	private void Awake()
	{
		gameObject.layer = 8;
		collider.isTrigger = true;
	}


	public void ManualUpdate()
	{
		if (m_BoxCollider == null) m_BoxCollider = (BoxCollider) collider;

		if (GetComponent<LockTransform>() == null)
		{
			gameObject.AddComponent<LockTransform>();
			m_BoxCollider = (BoxCollider) collider;
		}

		if (!collider.isTrigger) collider.isTrigger = true;

		// Example: a circumference of 100 gives a size X of 104 and a center X of 52.
		float halfCircumference = BE_World.Instance.Circumference + 4f;
		m_BoxCollider.size = new Vector3(halfCircumference, m_BoxCollider.size.y, m_BoxCollider.size.z);
		m_BoxCollider.center = new Vector3(halfCircumference / 2f, m_BoxCollider.center.y, m_BoxCollider.center.z);
	}
}
