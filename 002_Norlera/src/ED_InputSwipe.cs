/*
 * Turns FingerGestures swipes and taps into ED_InputController calls: left and right swipes turn,
 * down slides, up jumps when SwipeJump is set, and a tap jumps when TapJump is set.
 */
using UnityEngine;

public class ED_InputSwipe : MonoBehaviour
{
	public bool TapJump = true;
	public bool SwipeJump = true;
	public LayerMask UIMask;

	private ED_InputController m_InputController;

	private void Awake()
	{
		m_InputController = GetComponent<ED_InputController>();
	}

	private void OnEnable()
	{
		// Handlers are attached only while enabled; OnDestroy removes them again, which does
		// nothing if they are already removed.
		FingerGestures.OnSwipe += SwipeHandeler;
		FingerGestures.OnTap += TapHandler;
	}

	private void OnDisable()
	{
		FingerGestures.OnSwipe -= SwipeHandeler;
		FingerGestures.OnTap -= TapHandler;
	}

	private void OnDestroy()
	{
		FingerGestures.OnSwipe -= SwipeHandeler;
		FingerGestures.OnTap -= TapHandler;
	}

	private void SwipeHandeler(Vector2 startPos, FingerGestures.SwipeDirection direction, float velocity)
	{
		switch(direction)
		{
			case FingerGestures.SwipeDirection.Left:
				m_InputController.TurnLeft();
				break;
				
			case FingerGestures.SwipeDirection.Right:
				m_InputController.TurnRight();
				break;
			
			case FingerGestures.SwipeDirection.Up:
				if(SwipeJump)
				{
					m_InputController.Jump();
				}
				break;
				
			case FingerGestures.SwipeDirection.Down:
				m_InputController.Slide();
				break;
				
			default:
				break;
		}
	}

	private void TapHandler(Vector2 fingerPos)
	{
		if(!TapJump)
		{
			return;
		}

		// A tap whose ray from the UI camera hits something in UIMask within 100 units is left to
		// the UI and does not jump.
		Ray ray = UICamera.currentCamera.ScreenPointToRay(fingerPos);
		if (Physics.Raycast(ray, 100f, UIMask))
		{
			return;
		}

		m_InputController.Jump();
	}
}
