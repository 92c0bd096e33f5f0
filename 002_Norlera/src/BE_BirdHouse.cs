/*
 * Sways the object up to 5 degrees about world Z on a sine of time, always starting from the
 * rotation saved in Start so offsets don't accumulate. Start disables the component, so Update
 * runs only once something enables it again.
 */
using UnityEngine;



[AddComponentMenu("Custom/BE/BirdHouse")]
public class BE_BirdHouse : MonoBehaviour
{
	private Quaternion m_OriginalRotation;
	private float m_RotOffset;



	private void Start()
	{
		enabled = false;
		m_OriginalRotation = transform.rotation;
	}


	private void Update()
	{
		transform.rotation = m_OriginalRotation;
		m_RotOffset = Mathf.Sin(Time.time) * 5.0f;
		transform.Rotate(0, 0, m_RotOffset, Space.World);
	}
}
