/*
 * Plays the child tween forward whenever the object is enabled, and Hide plays it backward. When
 * the tween finishes back at factor 0, the object deactivates itself.
 */
using UnityEngine;

public class BE_UIShakeInstructions : MonoBehaviour
{
	UITweener m_Tween;

	private void Awake ()
    {
		m_Tween = GetComponentInChildren<UITweener>();
		m_Tween.onFinished = (tween) =>
		{
			if (tween.tweenFactor == 0.0f)
			{
				gameObject.SetActive(false);
			}
		};
	}

    private void Start()
    {

    }

    private void OnEnable()
    {
        m_Tween.Play(true);
    }

    public void Hide()
    {
        m_Tween.Play(false);
    }
}
