/*
 * Pop-up prompt for a tappable object. Show fills its label from the tappable's key, shows only
 * the matching icon and plays an opening tween, while a looping pulse runs on the group. A click
 * hides it temporarily and raises ButtonPressedEvent. InteractionReappear later reshows the same
 * tappable unless Hide was called without the temporary flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TH_UIInteract : MonoBehaviour {
	public event System.Action ButtonPressedEvent = delegate {};

	private const float ShakeMagnitude = 20f;

	public float AnimationDelay = 1f;

	public TH_SelectIcon[] Icons;

	private Dictionary<TH_SelectIcon, UISprite> m_Sprites;

	private UITweener m_Tween;
	private Transform m_Grp;
	private UILocalize m_Lcl;
	private TH_Tappable m_ReappearAs;
	private UIButtonEvent m_Btn;

	void Awake () {
		m_Grp = transform.GetChild(0);
		m_Tween = m_Grp.GetComponent<UITweener>();
		m_Lcl = m_Grp.GetComponentInChildren<UILocalize>();
		m_Btn = m_Grp.GetComponentInChildren<UIButtonEvent>();
		m_Btn.OnClickEvent += ClickHandler;

		m_Sprites = new Dictionary<TH_SelectIcon, UISprite>();

		// Endless chain: wait AnimationDelay seconds, then scale to 1.5 over 0.3 s and back, so
		// AnimationDelay is read only here.
		GoTweenCollectionConfig tweenConfig = new GoTweenCollectionConfig().setIterations(int.MaxValue);
		GoTweenConfig scaleConfig = new GoTweenConfig().scale(new Vector3(1.5f, 1.5f, 1f), false).setEaseType(GoEaseType.BackInOut).setIterations(2, GoLoopType.PingPong);
		GoTweenChain scaleTween = new GoTweenChain(tweenConfig);
		scaleTween.appendDelay(AnimationDelay).append(new GoTween(m_Grp, 0.3f, scaleConfig));
		scaleTween.play();
		Go.addTween(scaleTween);

		// Each listed icon needs a child under the first child named "Sprt" plus the icon name.
		foreach (TH_SelectIcon icon in Icons) m_Sprites.Add(icon, m_Grp.FindChild("Sprt"+icon.ToString()).GetComponent<UISprite>());

		m_Tween.ResetVisual(false);
		m_Grp.gameObject.SetActive(false);
	}

	private void ClickHandler () {
		Hide(true);
		ButtonPressedEvent();
	}

	public void Show (TH_Tappable tappable) {
		// Cancels a pending deactivation from an earlier Hide, so the group isn't switched off
		// right after reappearing.
		StopAllCoroutines();
		m_ReappearAs = tappable;
		m_Grp.gameObject.SetActive(true);
		if (m_Lcl != null) {
			m_Lcl.key = tappable.GetLclKey();
			m_Lcl.Localize();
		}

		foreach (KeyValuePair<TH_SelectIcon, UISprite> iconPair in m_Sprites) {
			iconPair.Value.enabled = iconPair.Key == tappable.Icon;
		}

		m_Tween.Play(true);

		// Disable click for duration of animation
		m_Btn.enabled = false;
		StartCoroutine(WaitAndCallCR(m_Tween.duration, ()=>{
			m_Btn.enabled = true;
		}));
	}

	public void Hide (bool temp = false) {
		if (m_ReappearAs == null) return;
		// A temporary hide keeps the tappable so InteractionReappear can show it again.
		if (!temp) m_ReappearAs = null;

		if (m_Tween != null) {
			m_Tween.Play(false);
			StartCoroutine(WaitAndCallCR(m_Tween.duration, ()=>{
				m_Grp.gameObject.SetActive(false);
			}));
		}
		m_Btn.enabled = false;
	}

	public void InteractionReappear () {
		if (m_ReappearAs != null) Show(m_ReappearAs);
	}

	private IEnumerator WaitAndCallCR (float delay, System.Action action) {
		yield return new WaitForSeconds(delay);
		action();
	}
}
