/*
 * Pooled score popup: Awake gathers the UITweeners and UIWidgets on this object and all its
 * descendants, SetValues places it and writes the score, and each enable plays the tweens and
 * hands the object back to its pool after a wait of 1 through WaitManager. Disabling resets the
 * tweens and disables the widgets, so the next use starts from the same look.
 */
using System.Collections.Generic;
using UnityEngine;

public class CH_FeedbackScore : MonoBehaviour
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

        // The recursion only visits children, so the root's own components are added just above.
        RecursiveTweenerSearch(transform);
        RecursiveWidgetSearch(transform);

        m_LblAmount = transform.FindChild("LblAmount").GetComponent<UILabel>();
    }

    public void SetValues(Vector3 targetPos, int score)
    {
        // Keeps the popup on screen: x stays at least 50 from either side and y between 0 and 100
        // below the top, so x 10 becomes 50.
        var clampedX = Mathf.Clamp(targetPos.x, 50, CH_ScaleInfo.SceneWidth - 50);
        var clampedY = Mathf.Clamp(targetPos.y, 0, CH_ScaleInfo.SceneHeight - 100);
        transform.localPosition = new Vector3(clampedX, clampedY, targetPos.z);

        m_LblAmount.text = score.ToString();
    }

    /// <summary>
    /// Depth-first, adding a child's descendants before the child's own components.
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

        // The popup's own life ends here, so a caller only fetches it from the pool and calls
        // SetValues.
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
