/*
 * Maps arrow-key presses to ED_InputController calls on the same GameObject; each key is checked
 * separately, so several can fire in one frame.
 */
using UnityEngine;

public class ED_InputKeyboard : MonoBehaviour
{
	private ED_InputController m_InputController;

	private void Awake()
	{
		m_InputController = GetComponent<ED_InputController>();
	}

	private void Update()
	{
		if(Input.GetKeyDown(KeyCode.LeftArrow))
		{
			m_InputController.TurnLeft();
		}

		if(Input.GetKeyDown(KeyCode.RightArrow))
		{
			m_InputController.TurnRight();
		}

		if(Input.GetKeyDown(KeyCode.UpArrow))
		{
			m_InputController.Jump();
		}

		if(Input.GetKeyDown(KeyCode.DownArrow))
		{
			m_InputController.Slide();
		}
	}
}
