/*
 * Pops a child object named Icon in and out with the interactive item's range events. It grows
 * from a tiny hidden scale when the player comes in range and then pulses; it shrinks and hides
 * when the player leaves. Pausing the highlight only hides or shows the icon, with no tweens.
 */
using Norlera.Model;
using UnityEngine;

public class TH_InteractiveIcon : MonoBehaviour {

	private TH_InteractiveItem m_InteractiveItem;
	private Transform m_Icon;

	private GoTween m_ScaleLoop;
	private GoTween m_HideTween;

	void Awake () 
	{	
		m_InteractiveItem = GetComponent<TH_InteractiveItem>();

		m_Icon = transform.FindChild("Icon");
		m_Icon.localScale = new Vector3(0.01f, 0.01f, 0.01f);
		m_Icon.gameObject.SetActive(false);

	}
	
	void Start () 
	{
		// A component that is disabled before Start never subscribes or builds the pulse, so it
		// stays inert.
		if(!enabled)
			return;
		
		m_InteractiveItem.InRangeEvent += InRangeHandler;
		m_InteractiveItem.OutOfRangeEvent += OutOfRangeHandler;
		m_InteractiveItem.PauseHighlightEvent += PauseHighlightHandler;
		m_InteractiveItem.UnPauseHighlightEvent += UnPauseHighlightHandler;

		// Iterations of -1 with ping-pong looping make the pulse run forever, toward 0.85 and back
		// every 0.6 seconds. The tween is created paused and is only played after the grow-in
		// finishes.
		GoTweenConfig cfg = new GoTweenConfig().scale(0.85f, false).setEaseType(GoEaseType.CubicOut).setIterations(-1);
		cfg.loopType = GoLoopType.PingPong;
		m_ScaleLoop = new GoTween(m_Icon, 0.6f, cfg);
		Go.addTween(m_ScaleLoop);
		m_ScaleLoop.pause();
	}

	private void InRangeHandler(TH_Tappable tappable) {
		// A shrink still running would hide the icon when it completes.
		if (m_HideTween != null) m_HideTween.destroy();

		m_Icon.gameObject.SetActive(true);
		Go.to(m_Icon, 0.3f, new GoTweenConfig().scale(1.0f, false).setEaseType( GoEaseType.BackOut).onComplete(
			(AbstractGoTween twn) => {
			m_ScaleLoop.play();
			}
		));
	}

	private void OutOfRangeHandler(TH_Tappable tappable) {

		m_ScaleLoop.pause();

		m_HideTween = Go.to(m_Icon, 0.3f, new GoTweenConfig().scale(0.01f, false).setEaseType( GoEaseType.BackIn).onComplete(
			(AbstractGoTween twn) => {
			m_Icon.gameObject.SetActive(false);
			}
		));

	}

	private void PauseHighlightHandler(TH_Tappable tappable) {
		m_Icon.gameObject.SetActive(false);
	}

	private void UnPauseHighlightHandler(TH_Tappable tappable) {
		m_Icon.gameObject.SetActive(true);
	}

	void OnDestroy () {
		Go.killAllTweensWithTarget(m_Icon);
	}
}
