/*
 * Clones each child of this object twice into two new holder objects under the same parent. Start
 * places one holder a full world circumference to the left and the other one to the right, using
 * this transform's position and rotation at that moment. As a result, the child colliders also
 * exist on both sides of the wrap seam.
 */
using UnityEngine;


[AddComponentMenu("Custom/BE/CollisionWrap")]
public class BE_CollisionWrap : MonoBehaviour
{
	private Transform m_CmMinus;
	private Transform m_CmPlus;

	private Vector3 m_RegularPos;
	private Vector3 m_MinusPos;
	private Vector3 m_PlusPos;

	private float m_DistanceToHero;
	private Vector3 m_NewPos;
	private Vector3 m_PrevPos;



	public void Awake()
	{
		m_CmMinus = new GameObject( "CS_Minus" ).transform;
		m_CmPlus = new GameObject( "CS_Plus" ).transform;

		for ( int i = 0; i < transform.childCount; i++ )
		{
			// Instantiate copies the child's whole hierarchy, including its colliders and
			// components.
			var minus = ( GameObject )( Instantiate( transform.GetChild( i ).gameObject ) );
			var plus = ( GameObject )( Instantiate( transform.GetChild( i ).gameObject ) );

			plus.transform.parent = m_CmMinus;
			minus.transform.parent = m_CmPlus;
		}

		m_CmMinus.parent = transform.parent;
		m_CmPlus.parent = transform.parent;
	}


	public void Start()
	{
		CalculatePositions( transform.position );

		m_CmMinus.position = m_MinusPos;
		m_CmMinus.rotation = transform.rotation;

		m_CmPlus.position = m_PlusPos;
		m_CmPlus.rotation = transform.rotation;
	}


	private void CalculatePositions( Vector3 newPosition )
	{
		m_RegularPos = newPosition;
		// Example: x 10 on a circumference of 200 gives copies at x -190 and x 210.
		m_MinusPos = new Vector3( m_RegularPos.x - BE_World.Instance.Circumference, m_RegularPos.y, m_RegularPos.z );
		m_PlusPos = new Vector3( m_RegularPos.x + BE_World.Instance.Circumference, m_RegularPos.y, m_RegularPos.z );
	}
}
