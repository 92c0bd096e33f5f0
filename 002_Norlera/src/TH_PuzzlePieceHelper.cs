/*
 * Holds scene-wide tuning values, colours and shared effects for puzzle pieces, reached through a
 * lazily found Instance. The "appear" effect pulses its tint. PlayAppear activates it and fades
 * the tint in, the completion handler plays the tween back, and the reversed completion hides the
 * effect again.
 */
using UnityEngine;

public class TH_PuzzlePieceHelper : MonoBehaviour {
	static TH_PuzzlePieceHelper m_Instance;
	public static TH_PuzzlePieceHelper Instance {
		get {
			// Uses Unity's null check, so a destroyed instance is searched for again; OnDestroy
			// also clears it.
			if(!m_Instance) {
				m_Instance = GameObject.FindObjectOfType(typeof(TH_PuzzlePieceHelper)) as TH_PuzzlePieceHelper;
			}
			return m_Instance;
		}
	}

	public float SlowUpdateInterval = 0.2f;
	public float MinAngle = 20;
	public float MinLoopInterval = 0.15f;
	public float MaxLoopInterval = 6;
	/// <summary>
	/// Squared in Awake, so other code reads the squared value.
	/// </summary>
	public float DingAppearDistance = 8;

	public Color Transparent;
	public Color OutOfRange;
	public Color Visible;

	public Mathfx.LerpType LoopLerpType;

	public ParticleSystem PsStars;

	public Color AppearColor;
	public GameObject Appear;

	public LayerMask RayMask;

	GoTween m_AppearTween;

	void OnDestroy() {
		Go.removeTween(m_AppearTween);
		m_Instance = null;
	}

	public Color AppearTintColor {
		get {
			return Appear.renderer.material.GetColor("_TintColor");
		}
		set {
			Appear.renderer.material.SetColor("_TintColor", value);
		}
	}

	void Awake () {
		PsStars.Simulate(0.2f);
		PsStars.Stop();
		PsStars.Clear();

		// The tint starts at alpha 0 so the fade-in begins invisible.
		AppearTintColor = new Color(AppearColor.r, AppearColor.g, AppearColor.b, 0);

		DingAppearDistance *= DingAppearDistance;


		var conf = new GoTweenConfig()
			.colorProp("AppearTintColor", AppearColor);
		// Animates the AppearTintColor property by name, which writes the material's "_TintColor".
		m_AppearTween = new GoTween(this, 0.4f, conf, TweenCompleteHandler);
		m_AppearTween.autoRemoveOnComplete = false;
		Go.addTween(m_AppearTween);
		m_AppearTween.rewind();

		Appear.SetActive(false);
	}

	public void PlayAppear() {
		Appear.SetActive(true);
		m_AppearTween.restart();
		m_AppearTween.playForward();
	}

	void TweenCompleteHandler(AbstractGoTween twn) {
		// The end of the forward run triggers the backward run, and the end of the backward run
		// hides the effect.
		if(twn.isReversed) {
			Appear.SetActive(false);
		} else {
			m_AppearTween.playBackwards();
		}
	}
}
