/*
 * Groups the UITweener components on this object by tweenGroup and plays a whole group at once,
 * calling back when its longest tween ends. Awake resets every tweener to its from value and
 * disables it. A PlayTween that arrives before Awake is remembered and replayed at the end of
 * Awake. UITweenReset does the per-type reset for position, scale and alpha tweens.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[AddComponentMenu("Custom/UI/TweenCaller")]
public class UITweenCaller : MonoBehaviour
{
    private Dictionary<int, List<UITweener>> m_Tweeners;
    private bool m_IsReady                                      = false;
    private bool m_WhenReadyForward                             = false;
    /// <summary>
    /// -1 means no play is pending; only the latest early PlayTween call is kept.
    /// </summary>
    private int m_PlayWhenReadyGroup                            = -1;
    private Action m_FinishedHandler                            = () => { };
    private int m_finishedCallerGrp                             = -1;

    void Awake()
    {
        m_Tweeners = new Dictionary<int, List<UITweener>>();

        var tweeners = GetComponents<UITweener>();
        foreach (var tweener in tweeners)
        {
            UITweenReset.Reset(tweener);           
            var grpIndx = tweener.tweenGroup;
            if (!m_Tweeners.ContainsKey(grpIndx))
            {
                m_Tweeners.Add(grpIndx, new List<UITweener>());
            }
            m_Tweeners[grpIndx].Add(tweener);
        }

        m_IsReady = true;
        if (m_PlayWhenReadyGroup >= 0)
        {
            PlayTween(m_PlayWhenReadyGroup, m_WhenReadyForward, m_FinishedHandler);
        }
    }

    void UpdateFinishedCaller(int tweenGroup)
    {
        // The callback tween is chosen only when the group changes; replaying the same group
        // reuses it.
        if (m_finishedCallerGrp != tweenGroup)
        {
            m_finishedCallerGrp = tweenGroup;
            UITweener longestTween = null;
            float longestDuration = 0f;
            foreach (var tweener in m_Tweeners[tweenGroup])
            {
                // Example: tweens with delay 0 and duration 0.3, and with delay 0.2 and duration
                // 0.2, end at 0.3 and 0.4, so the second gets the callback; on a tie, the first
                // one found keeps it.
                var duration = tweener.delay + tweener.duration;
                if (duration > longestDuration)
                {
                    longestDuration = duration;
                    longestTween = tweener;
                }
            }
            longestTween.eventReceiver = gameObject;
            longestTween.callWhenFinished = "FinishedHandler";
        }
    }

    public void PlayTween(int tweenGroup, bool forward, Action callWhenFinished = null)
    {
        // The handler is stored even when not ready, so the deferred play in Awake still calls it.
        m_FinishedHandler = callWhenFinished == null ? () => { } : callWhenFinished;
        if (m_IsReady)
        {
            UpdateFinishedCaller(tweenGroup);
            // The group must exist among this object's tweeners; an unknown group makes the
            // dictionary indexer throw KeyNotFoundException.
            foreach (var tweener in m_Tweeners[tweenGroup])
            {
                tweener.Play(forward);
            }
        }
        else
        {
            m_PlayWhenReadyGroup = tweenGroup;
            m_WhenReadyForward = forward;
        }
    }

    public void ResetVisual(int tweenGroup, bool forward)
    {
        foreach (var tweener in m_Tweeners[tweenGroup])
        {
            tweener.ResetVisual(forward);
        }
    }

    void FinishedHandler(UITweener tweener)
    {
        m_FinishedHandler();
    }
}

public static class UITweenReset
{
    public static void Reset(UITweener tweener, bool isFrom = true)
    {
        if (tweener is TweenPosition)
        {
            Reset((TweenPosition)tweener, isFrom);
        }
        if (tweener is TweenScale)
        {
            Reset((TweenScale)tweener, isFrom);
        }
        if (tweener is TweenAlpha)
        {
            Reset((TweenAlpha)tweener, isFrom);
        }
        // Tweeners of other types are only disabled, with no value reset.
        tweener.enabled = false;
    }
    private static void Reset(TweenPosition tween, bool isFrom)
    {
        tween.transform.localPosition = isFrom ? tween.from : tween.to;
    }
    private static void Reset(TweenScale tween, bool isFrom)
    {
        tween.transform.localScale = isFrom ? tween.from : tween.to;
    }
    private static void Reset(TweenAlpha tween, bool isFrom)
    {
        tween.alpha = isFrom ? tween.from : tween.to;
    }
}
