/*
 * Animates a star reveal. Both the scale tween on this object and the alpha tween on the child
 * star are disabled at Start. UnlockStar then sets the star type and plays both forward.
 */
using UnityEngine;

public class BE_UIStars : MonoBehaviour
{
	UIStar m_UIStar;
	TweenScale m_TS;
    TweenAlpha m_TA;

	private void Awake ()
    {
		m_UIStar = GetComponentInChildren<UIStar>();
		m_TS = GetComponent<TweenScale>();
        m_TA = m_UIStar.GetComponent<TweenAlpha>();
	}

    private void Start()
    {
        m_TS.enabled = false;
        m_TA.enabled = false;
    }

    public void UnlockStar(StarType type)
    {
        m_UIStar.SetStar(type);
        m_TS.Play(true);
        m_TA.Play(true);
    }
}
