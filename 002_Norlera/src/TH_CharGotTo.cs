/*
 * Moves a character across the NavMesh, either by tap-and-hold or by TryMoveTo, and picks its
 * idle, walk or trot animation from the agent's velocity. A finger-down is first raycast through
 * the UI camera, and any UI hit rejects it. It is then raycast through MainCamera against Allowed
 * and snapped to the NavMesh within MaxTapDistance. While the finger is held, Update keeps
 * retargeting to the latest drag position. Release lets the paw marker animation play. A marker
 * found by name under the parent is placed at each destination facing the character.
 */
using UnityEngine;

public class TH_CharGotTo : MonoBehaviour
{

	/// <summary>
	/// Each name must be a clip on the child Animation, since Awake sets their wrap modes by
	/// indexer.
	/// </summary>
	public const string StrIdleAnim = "idle"; //override (standard has no name on anyway)
	public const string StrIdleTalkingAnim = "idleTalking";
	public const string StrWalkAnim = "walk"; //override
	public const string StrRunAnim = "trot"; //override
	public const string StrPawAnim = "TH_AnimPawPlace";


	public Camera MainCamera; // set in inpector we choose between cameras at runtime.

	public LayerMask Allowed; // set in inspector which layers are included.
	public LayerMask UIMask; // set this to the layer on which the UI lies

	public float MaxTapDistance = 1f;

	public float IdleSpeedLimit = 1f;
	public float MinRunDist = 5;
	public float NavWalkSpeed = 4;
	public float NavRunSpeed = 12;
	public float VelLimit = 200;
	/// <summary>
	/// While true, finger-down is ignored, and the next finger-up clears the flag instead of ending
	/// a drag. OnEnable also clears it.
	/// </summary>
	public bool DisableNextTap;

	[HideInInspector]
	public Transform VisualTarget;

	UnityEngine.NavMeshAgent m_NavMeshAgent;
	Animation m_Animation;
	Animation m_AnimVisualTarget;

	Vector2 m_DragPos;
	bool m_Dragging;

	CharacterController m_CharacterController;

	bool m_WalkEnabled;

	float m_AnimationSpeedTarget = 1f;

	public bool WalkEnabled
	{
		get
		{
			return m_WalkEnabled;
		}
		set
		{
			m_WalkEnabled = value;
		}
	}

	void Awake()
	{
		m_WalkEnabled = true;
		m_CharacterController = GetComponent<CharacterController>();
		// The parent must have a child with this name, and that child must have a first child
		// carrying an Animation. Otherwise Awake fails.
		Transform result = transform.parent.FindChild("TH_VisualMoveTarget");
		VisualTarget = result;
		m_Dragging = false;
		m_AnimVisualTarget = VisualTarget.transform.GetChild(0).animation;
		m_NavMeshAgent = GetComponent<UnityEngine.NavMeshAgent>();

		FingerGestures.OnFingerDown += OnFingerDownHandler;
		FingerGestures.OnFingerUp += OnFingerUpHandler;
		FingerGestures.OnDragMove += OnDragMoveHandler;

		m_Animation = transform.GetComponentInChildren<Animation>();
		
		m_Animation[StrWalkAnim].wrapMode = WrapMode.Loop;
		m_Animation[StrIdleAnim].wrapMode = WrapMode.Loop;
		m_Animation[StrRunAnim].wrapMode = WrapMode.Loop;
		m_Animation[StrIdleTalkingAnim].wrapMode = WrapMode.Loop;

	}

	void OnDestroy()
	{
		FingerGestures.OnFingerDown -= OnFingerDownHandler;
		FingerGestures.OnFingerUp -= OnFingerUpHandler;
		FingerGestures.OnDragMove -= OnDragMoveHandler;
	}

	void Update()
	{
		if(m_Dragging)
		{
			HoldMoveTo(m_DragPos);
		}

		// Walks only when close and not dragging. With MinRunDist 5, a destination 3 units away
		// uses NavWalkSpeed 4. While dragging, NavRunSpeed is always used.
		float aDist = Vector3.Distance(transform.position, m_NavMeshAgent.destination);

		if(aDist < MinRunDist && !m_Dragging)
		{
			m_NavMeshAgent.speed = NavWalkSpeed;
		}
		else
		{
			m_NavMeshAgent.speed = NavRunSpeed;
		}

		float vel = m_NavMeshAgent.velocity.sqrMagnitude;

		// vel is the squared speed. At 4 units/s, 16/20 gives a walk speed of 0.8. From about 4.47
		// units/s upward the clamp holds it at 1.
		float newSpeed = Mathf.Clamp( vel/20, 0f, m_AnimationSpeedTarget);

		m_Animation[StrWalkAnim].speed = newSpeed;

		// Both thresholds compare squared speed. IdleSpeedLimit 1 means below 1 unit/s, and
		// VelLimit 200 means above about 14.1 units/s.
		if(vel < IdleSpeedLimit)
		{
			m_Animation.CrossFade(StrIdleAnim);
		}
		else if( m_NavMeshAgent.velocity.sqrMagnitude > VelLimit)
		{
			m_Animation.CrossFade(StrRunAnim);
		}
		else
		{
			m_Animation.CrossFade(StrWalkAnim);
		}

	}

	void OnFingerDownHandler( int fingerIndex, Vector2 fingerPos )
	{
		if(!m_WalkEnabled)
			return;
		
		Vector3 navResult;

		if(enabled && !DisableNextTap && 
		   ScreenPosToNavResult(fingerPos, out navResult))
		{
			m_Dragging = true;
			m_DragPos = fingerPos;
			
			TH_AudioManager.Instance.ThunderDestination.AS.Play();
			
			m_AnimVisualTarget.Rewind();
			m_AnimVisualTarget.Play();
			// Freezes the paw marker while the finger is held. Release sets its speed back to 1.
			m_AnimVisualTarget[StrPawAnim].speed = 0;
			
			HoldMoveTo(fingerPos);
		}
	}

	void OnFingerUpHandler( int fingerIndex, Vector2 fingerPos, float timeHeldDown )
	{
		if(!m_WalkEnabled)
			return;
		
		if(DisableNextTap)
		{
			DisableNextTap = false;
		}
		else if(m_Dragging)
		{
			m_Dragging = false;
			
			m_AnimVisualTarget[StrPawAnim].speed = 1;
			m_AnimVisualTarget.Play();
		}
	}

	void OnDragMoveHandler( Vector2 fingerPos, Vector2 delta )
	{
		// Recorded even when not dragging, but Update reads it only while m_Dragging is true.
		m_DragPos = fingerPos;
	}

	public void Rest()
	{
		// When the agent's object is inactive, the nav calls are skipped, but the talking idle
		// still plays.
		if (m_NavMeshAgent.gameObject.activeSelf)
		{
			m_NavMeshAgent.SetDestination( transform.position);
			m_NavMeshAgent.Stop( true );
		}

		m_Animation.Play(StrIdleTalkingAnim);
	}

	public void Resume()
	{
		if(m_NavMeshAgent.gameObject.activeSelf)
		{
			m_NavMeshAgent.Resume();
			m_NavMeshAgent.Stop ();

			m_Animation.CrossFade(StrIdleAnim);
		}
	}

	/// <summary>
	/// Returns false when walking is disabled or no NavMesh point lies within MaxTapDistance.
	/// Unlike HoldMoveTo, it ignores the enabled flag and plays the paw animation from the start at
	/// normal speed.
	/// </summary>
	public bool TryMoveTo( Vector3 target )
	{
		if(!m_WalkEnabled)
			return false;

		Vector3 navResult;

		if(WorldPosToNavResult(target, out navResult))
		{
			VisualTarget.position = navResult;
			// Looking at a point at the marker's own height keeps its rotation horizontal, so it
			// faces the character without tilting.
			Vector3 targetlook = new Vector3(transform.position.x, VisualTarget.position.y, transform.position.z);
			VisualTarget.LookAt(targetlook);

			m_NavMeshAgent.destination = navResult;

			m_AnimVisualTarget[StrPawAnim].speed = 1;
			m_AnimVisualTarget.Rewind();
			m_AnimVisualTarget.Play();

			return true;
		}

		return false;
	}

	void HoldMoveTo(Vector2 fingerPos)
	{
		if(!m_WalkEnabled || !enabled)
			return;
		
		Vector3 navResult;

		if(ScreenPosToNavResult(fingerPos, out navResult))
		{
			VisualTarget.position = navResult;
			Vector3 targetlook = new Vector3(transform.position.x, VisualTarget.position.y, transform.position.z);
			VisualTarget.LookAt(targetlook);

			m_NavMeshAgent.destination = navResult;
		}
	}

	bool ScreenPosToNavResult(Vector2 fingerPos, out Vector3 navResult)
	{
		navResult = Vector3.zero;

		// Both cameras are required, or every tap is rejected.
		if(UICamera.currentCamera == null || MainCamera == null)
			return false;

		Ray ray = UICamera.currentCamera.ScreenPointToRay( fingerPos );

		// Any UIMask hit within 100 units means the tap landed on UI and is not a move.
		if(Physics.Raycast(ray, 100f, UIMask))
		{
			return false;
		}

		ray = this.MainCamera.ScreenPointToRay( fingerPos );
		
		RaycastHit hitInfo;

		if(Physics.Raycast( ray, out hitInfo, 100f, Allowed))
		{
			// Hits on layer 9 are rejected even when Allowed includes that layer.
			if(hitInfo.collider.gameObject.layer != 9 && WorldPosToNavResult(hitInfo.point, out navResult))
			{
				return true;
			}
		}

		return false;
	}

	bool WorldPosToNavResult(Vector3 worldPos, out Vector3 navResult)
	{
		navResult = Vector3.zero;

		UnityEngine.NavMeshHit hit;
		// Snaps to the nearest NavMesh point within MaxTapDistance. With the default of 1, a point
		// 0.6 away succeeds and a point 1.5 away fails.
		if(NavMesh.SamplePosition( worldPos, out hit, MaxTapDistance, Allowed))
		{
			navResult = hit.position;
			return true;
		}

		return false;
	}

	void OnEnable()
	{
		DisableNextTap = false;
		// The CharacterController is enabled and disabled together with this component.
		m_CharacterController.enabled = true;
	}

	void OnDisable()
	{
		m_CharacterController.enabled = false;
	}

}
