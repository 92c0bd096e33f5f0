/*
 * Runs the tutorial's step screens. StartTutorial takes a one-based step: it freezes movement,
 * dims the HUD, shows that step's screen and subscribes one handler to the input event the step
 * expects. That handler unsubscribes itself and performs the move on the movement component.
 * Through CommonHandler it then hides the screen and restores the HUD and pause button. Start
 * switches off movement's own input listening.
 */
using UnityEngine; 
using System.Collections;

public class ED_UITutorial : MonoBehaviour 
{   
	private static ED_UITutorial m_Instance = null; 
	public static ED_UITutorial Instance 
	{ 
		get 
		{ 
			// Looks the instance up lazily and caches it; a destroyed instance tests false, which
			// triggers a new lookup.
			if ( !m_Instance ) m_Instance = GameObject.FindObjectOfType(typeof(ED_UITutorial)) as ED_UITutorial; 
			return m_Instance; 
		} 
	} 
	
	public GameObject[] Screens;
	private ED_InputController m_InputController;
	private ED_Movement m_Movement;
	private int m_TutorialIndex;
	private ED_UIHud m_UIHud;
	
	void OnDestroy()
	{
		Destroy(m_Instance);
		m_Instance = null;
	}
	
	void Awake()
	{
		m_InputController 	= (ED_InputController) GameObject.FindObjectOfType(typeof(ED_InputController));
		m_Movement 			= (ED_Movement) 		GameObject.FindObjectOfType(typeof(ED_Movement));
		m_UIHud 			= (ED_UIHud) 			GameObject.FindObjectOfType(typeof(ED_UIHud));
		
		
		m_TutorialIndex = 0;
		
		foreach(GameObject go in Screens)
		{
			go.SetActive(false);
		}
	}
	
	void Start()
	{
		m_Movement.ListenToInput(false);
	}
	
	public void StartTutorial(int index)
	{
		// Steps count from 1, so index 3 shows Screens[2] and waits for a slide.
		m_TutorialIndex = index - 1;
		m_Movement.StartFreeze();
		
		m_UIHud.FadeToScreens();
		m_UIHud.PauseBtnEnabled(false);
		
		Screens[m_TutorialIndex].SetActive(true);
		
		switch(m_TutorialIndex)
		{
		case 0: m_InputController.TurnLeftEvent += TurnLeftHandler; break;
		case 1: m_InputController.TurnRightEvent += TurnRightHandler; break;
		case 2: m_InputController.SlideEvent += SlideHandler; break;
		// Steps 4, 6 and 7 use a jump input to start running.
		case 3: m_InputController.JumpEvent += RunHandler; break;
		case 4: m_InputController.JumpEvent += JumpHandler; break;
		case 5: m_InputController.JumpEvent += RunHandler; break;
		case 6: m_InputController.JumpEvent += RunHandler; break;
		case 7: m_InputController.SlideEvent += SlideHandler; break;
		case 8: m_InputController.JumpEvent += TutorialFinishedHandler; break;
		}
	}
	
	void TurnLeftHandler()
	{
		m_InputController.TurnLeftEvent -= TurnLeftHandler;
		m_Movement.TurnLeftHandler();
		CommonHandler();
	}
	
	void TurnRightHandler()
	{
		m_InputController.TurnRightEvent -= TurnRightHandler;
		m_Movement.TurnRightHandler();
		CommonHandler();
	}
	
	void SlideHandler()
	{
		m_InputController.SlideEvent -= SlideHandler;
		StartCoroutine(SlideAfterDelayCR());
		CommonHandler();
	}
	
	bool JumpHandler()
	{
		m_InputController.JumpEvent -= JumpHandler;
		StartCoroutine(JumpAfterDelayCR());
		CommonHandler();
		// Jump handlers return bool because they subscribe to JumpEvent; each returns true.
		return true;
	}
	
	bool RunHandler()
	{
		m_InputController.JumpEvent -= RunHandler;
		m_Movement.StartRunning();
		CommonHandler();
		return true;
	}
	
	bool CommonHandler()
	{
		m_InputController.JumpEvent -= CommonHandler;
		Screens[m_TutorialIndex].SetActive(false);
		m_UIHud.FadeToGame();
		m_UIHud.PauseBtnEnabled(true);
		return true;
	}
	
	bool TutorialFinishedHandler()
	{
		return true;
	}
	
	IEnumerator SlideAfterDelayCR()
	{
		yield return new WaitForSeconds(0.1f);
		m_Movement.StartSlide();
	}
	
	IEnumerator JumpAfterDelayCR()
	{
		yield return new WaitForSeconds(0.1f);
		m_Movement.StartJump();
	}
}
