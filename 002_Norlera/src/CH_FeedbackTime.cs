/*
 * Pooled popup that shows a gain or loss of seconds: Awake gathers the UITweeners and UIWidgets on
 * this object and every descendant, SetValues places it and writes the signed amount, and each
 * enable plays the tweens and returns the object to its pool after a wait of 1 through
 * WaitManager. Disabling resets the tweens and disables the widgets for the next use.
 */
using System.Collections.Generic;
using UnityEngine;

public class CH_FeedbackTime : MonoBehaviour
{
    private List<UITweener> m_Tweeners;
    private List<UIWidget> m_Widgets;

    private UILabel m_LblAmount;

    private void Awake()
    {
        m_Tweeners = new List<UITweener>();
        m_Widgets = new List<UIWidget>();

        m_Tweeners.AddRange(transform.GetComponents<UITweener>());
        m_Widgets.AddRange(transform.GetComponents<UIWidget>());

        RecursiveTweenerSearch(transform);
        RecursiveWidgetSearch(transform);

        // The label sits one level deeper than in the score popup, under LocalTween.
        m_LblAmount = transform.FindChild("LocalTween").FindChild("LblAmount").GetComponent<UILabel>();
    }

    public void SetValues(Vector3 targetPos, int seconds)
    {
        // Same bounds as the score popup: x at least 50 from each side, y from 0 to 100 below the
        // top.
        var clampedX = Mathf.Clamp(targetPos.x, 50, CH_ScaleInfo.SceneWidth - 50);
        var clampedY = Mathf.Clamp(targetPos.y, 0, CH_ScaleInfo.SceneHeight - 100);
        transform.localPosition = new Vector3(clampedX, clampedY, targetPos.z);

        // Positive values get a "+"; negative ones keep the minus from the integer, and 0 shows
        // "0".
        m_LblAmount.text = (seconds > 0 ? "+" : string.Empty) + seconds;
    }

    /// <summary>
    /// Depth-first; the root's own components were added in Awake because this only walks children.
    /// </summary>
    private void RecursiveTweenerSearch(Transform tsf)
    {
        foreach (Transform child in tsf)
        {
            RecursiveTweenerSearch(child);

            if (child.GetComponent<UITweener>())
            {
                m_Tweeners.AddRange(child.GetComponents<UITweener>());
            }
        }
    }

    private void RecursiveWidgetSearch(Transform tsf)
    {
        foreach (Transform child in tsf)
        {
            RecursiveWidgetSearch(child);

            if (child.GetComponent<UIWidget>())
            {
                m_Widgets.AddRange(child.GetComponents<UIWidget>());
            }
        }
    }

    private void OnEnable()
    {
        foreach (var tweener in m_Tweeners)
        {
            tweener.enabled = true;
            tweener.Play(true);
        }

        foreach (var widget in m_Widgets)
        {
            widget.enabled = true;
        }

        // Returning to the pool disables the object, which triggers OnDisable's reset.
        WaitManager.Instance.WaitAndCall(1, () =>
        {
            GetComponent<PoolComponent>().Ditch();
        }, false);
    }

    private void OnDisable()
    {
        foreach (var tweener in m_Tweeners)
        {
            tweener.ResetVisual(false);
            tweener.enabled = false;
        }

        foreach (var widget in m_Widgets)
        {
            widget.enabled = false;
        }
    }
}
