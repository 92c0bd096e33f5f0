/*
 * Drives an array of ST_FlowControl objects from a filtered ball trigger. Awake picks one
 * enter/exit handler pair according to TriggerMode and subscribes it to FilteredTrigger's events.
 * When PS is assigned, the object counts as visual: it finds a child card by the name CardName
 * builds, and on enter and exit it toggles that card's color, starts or stops particles and plays
 * audio. In ActivateOnce mode the enter handler unsubscribes itself after the first hit, and Reset
 * later re-subscribes it; the other modes only reset every flow on reset.
 */
using UnityEngine;
using System.Collections;

public class ST_MoveTrigger : MonoBehaviour
{
    /// <summary>
    /// Trigger behavior
    /// </summary>
    public enum ST_TriggerMode
    {
        /// <summary>
        /// Activate once when entering, play flow forward.
        /// </summary>
        ActivateOnce,
        /// <summary>
        /// Play flow forward on enter, backward on exit.
        /// </summary>
        Rollback,
        /// <summary>
        /// Play forward on enter, pause on exit.
        /// </summary>
        PlayPauseForward,
        /// <summary>
        /// Play backward on enter, pause on exit.
        /// </summary>
        PlayPauseBackward
    }

    /// <summary>
    /// Read in Awake to choose the handlers, so changing it at runtime does not rewire them;
    /// CardName and Reset still read the current value.
    /// </summary>
    public ST_TriggerMode TriggerMode;
    /// <summary>
    /// FlowControl array to manipulate.
    /// </summary>
    public ST_FlowControl[] FlowControl;
    /// <summary>
    /// Filter used to detect trigger.
    /// </summary>
    public ST_TriggerBallFilter FilteredTrigger;

    public ParticleSystem PS;

    /// <summary>
    /// Kept in a field so the same delegate instance can be removed from and re-added to
    /// FilteredTrigger's enter event in ActivateOnce mode.
    /// </summary>
    private System.Action<Collider> m_OnTriggerEnterHandler;
    private System.Action<Collider> m_OnTriggerExitHandler;

    private GameObject m_ActivateUsed;
    private GameObject m_OriginalCard;
    private ST_ColorToggle m_ColorToggle;

    /// <summary>
    /// Is able to get ColorToggler component.
    /// </summary>
    private bool m_IsVisual;
    /// <summary>
    /// Reset the flow when the level is reset.
    /// </summary>
    public bool ResetOnDeath = true;

    /// <summary>
    /// Set when an ActivateOnce trigger fires; Reset re-arms the trigger and resets the flows only
    /// while this is true.
    /// </summary>
    private bool m_IsActivateOnceActive;

    /// <summary>
    /// Use this for initialization
    /// </summary>
    private void Awake ()
    {
        // PS is the only switch for visual work: without it, no card, color toggle, particles or
        // audio are touched anywhere in this class.
        m_IsVisual = PS != null;
        if (m_IsVisual)
        {
            m_ColorToggle = GetComponent<ST_ColorToggle>();
            // The card name depends on FilteredTrigger.TriggeredBy and TriggerMode, so both must
            // be set before Awake; if no child has that name, FindChild returns null and reading
            // gameObject throws.
            m_OriginalCard = transform.FindChild(CardName()).gameObject;
            m_ColorToggle.Target = m_OriginalCard.GetComponent<Renderer>();
        }

        switch (TriggerMode)
        {
            case ST_TriggerMode.ActivateOnce:
                m_OnTriggerEnterHandler += ActivateOnceEnter;
                m_OnTriggerExitHandler += ActivateOnceExit;
                m_IsActivateOnceActive = false;
                if (m_IsVisual)
                    m_ActivateUsed = transform.FindChild("ST_SpecialCard_OnceActivateUsed").gameObject;
                break;
            case ST_TriggerMode.Rollback:
                m_OnTriggerEnterHandler += RollbackEnter;
                m_OnTriggerExitHandler += RollbackExit;
                // Rollback mode sets PathRepeat to None on every flow once, before any trigger can
                // fire.
                SetFlowRepeat(ST_PathRepeat.None);
                break;
            case ST_TriggerMode.PlayPauseForward:
                m_OnTriggerEnterHandler += PlayPauseForwardEnter;
                m_OnTriggerExitHandler += PlayPauseExit;
                break;
            case ST_TriggerMode.PlayPauseBackward:
                m_OnTriggerEnterHandler += PlayPauseBackwardEnter;
                m_OnTriggerExitHandler += PlayPauseExit;
                break;
            default:
                break;
        }

        // events
        FilteredTrigger.TriggerEnterEvent += m_OnTriggerEnterHandler;
        FilteredTrigger.TriggerExitEvent += m_OnTriggerExitHandler;
    }

    void Start()
    {
        // Subscribed in Start rather than Awake, after this object's own setup has finished.
        ST_Controller.Instance.ResetEvent += Reset;
    }

    private void SetFlowRepeat(ST_PathRepeat repeatType)
    {
        foreach (var flowControl in FlowControl)
        {
            flowControl.PathRepeat = repeatType;
        }
    }

    private void Reset()
    {
        // With ResetOnDeath off, flows and a used ActivateOnce card stay as they are across level
        // resets.
        if (!ResetOnDeath)
        {
            return;
        }
        switch (TriggerMode)
        {
            case ST_TriggerMode.ActivateOnce:
                // An ActivateOnce trigger that never fired needs nothing here, because its enter
                // handler is still subscribed.
                if (m_IsActivateOnceActive)
                {
                    // enable trigger
                    m_IsActivateOnceActive = false;
                    if (m_IsVisual)
                    {
                        m_OriginalCard.SetActive(true);
                        m_ActivateUsed.SetActive(false);
                    }
                    // Pairs with the removal in ActivateOnceEnter; because this runs only while
                    // the flag is set, the handler is never subscribed a second time.
                    FilteredTrigger.TriggerEnterEvent += m_OnTriggerEnterHandler;
                    foreach (var flowControl in FlowControl)
                    {
                        flowControl.ResetFlow();
                    }
                }
                break;
            default:
                // Every mode except ActivateOnce resets all flows on each reset, whether or not it
                // was ever triggered.
                foreach (var flowControl in FlowControl)
                {
                    flowControl.ResetFlow();
                }
                break;
        }
    }

    /// <summary>
    /// Get the name of the card in Unity Editor scene (hierarchy).
    /// </summary>
    /// <returns>The name of the Card GameObject.</returns>
    public string CardName()
    {
        // Builds "ST_SpecialCard_" plus a mode word plus a color word. For example, Rollback with
        // Blue gives "ST_SpecialCard_StayActivateBlue", and ActivateOnce with AnyBall gives
        // "ST_SpecialCard_OnceActivateAll". A filter value that is not listed leaves the color
        // part empty.
        string colorName = string.Empty;
        switch (FilteredTrigger.TriggeredBy)
        {
            case ST_TriggerBallFilter.ST_BallTriggerType.AnyBall:
                colorName = "All";
                break;
            case ST_TriggerBallFilter.ST_BallTriggerType.Blue:
                colorName = "Blue";
                break;
            case ST_TriggerBallFilter.ST_BallTriggerType.Green:
                colorName = "Green";
                break;
            case ST_TriggerBallFilter.ST_BallTriggerType.Red:
                colorName = "Red";
                break;
            case ST_TriggerBallFilter.ST_BallTriggerType.Yellow:
                colorName = "Yellow";
                break;
            default:
                break;
        }
        string modeName = string.Empty;
        if (TriggerMode == ST_TriggerMode.ActivateOnce)
        {
            modeName = "OnceActivate";
        }
        else
        {
            modeName = "StayActivate";
        }
        return "ST_SpecialCard_" + modeName + string.Empty + colorName;
    }

    /// <summary>
    /// Call flow forward on trigger enter. Based on mode.
    /// </summary>
    /// <param name="other">Ball collider.</param>
    private void ActivateOnceEnter(Collider other)
    {
        // The flag is set and the handler removed before the flows start, so later entries do
        // nothing until Reset.
        m_IsActivateOnceActive = true;
        FilteredTrigger.TriggerEnterEvent -= m_OnTriggerEnterHandler;
        foreach (var flowControl in FlowControl)
        {
            flowControl.PlayForward();
        }
        CommonEnter();
        if (m_IsVisual)
        {
            // The card swap is delayed in a coroutine so the lit color and particles from
            // CommonEnter show briefly first.
            StartCoroutine(WaitAndStopVisualCR());
        }
    }

    private void ActivateOnceExit(Collider other)
    {
        // not used in this mode
    }

    private IEnumerator WaitAndStopVisualCR()
    {
        // After 0.2 seconds the card returns to its normal color, is replaced by the used card,
        // and particles stop; no exit handler undoes this in this mode.
        yield return new WaitForSeconds(0.2f);
        m_ColorToggle.SetColorToAlt(false);
        m_OriginalCard.SetActive(false);
        m_ActivateUsed.SetActive(true);
        PS.Stop();
    }

    private void RollbackEnter(Collider other)
    {
        foreach (var flowControl in FlowControl)
        {
            flowControl.PlayForward();
        }
        CommonEnter();

        if (m_IsVisual)
        {
            // The stay sound starts on enter and is stopped by RollbackExit, so it plays only
            // while a ball is inside.
            ST_AudioManager.Instance.SwitchCardStay.AS.Play();
        }
    }

    private void RollbackExit(Collider other)
    {
        foreach (var flowControl in FlowControl)
        {
            flowControl.PlayBackwards();
        }
        CommonExit();

        if (m_IsVisual)
        {
            ST_AudioManager.Instance.SwitchCardStay.AS.Stop();
        }
    }

    private void PlayPauseForwardEnter(Collider other)
    {
        foreach (var flowControl in FlowControl)
        {
            flowControl.PlayForward();
        }
        CommonEnter();

        if (m_IsVisual)
        {
            ST_AudioManager.Instance.SwitchCardStay.AS.Play();
        }
    }

    private void PlayPauseBackwardEnter(Collider other)
    {
        foreach (var flowControl in FlowControl)
        {
            flowControl.PlayBackwards();
        }
        CommonEnter();
        if (m_IsVisual)
        {
            ST_AudioManager.Instance.SwitchCardStay.AS.Play();
        }
    }

    /// <summary>
    /// Shared by both PlayPause modes: pausing leaves each flow where it is, and the next enter
    /// resumes it.
    /// </summary>
    private void PlayPauseExit(Collider other)
    {
        foreach (var flowControl in FlowControl)
        {
            flowControl.Pause();
        }
        CommonExit();
        if (m_IsVisual)
        {
            ST_AudioManager.Instance.SwitchCardStay.AS.Stop();
        }
    }

    /// <summary>
    /// Shared visual feedback for every mode's enter; CommonExit undoes the color and particles but
    /// leaves the CardOn sound alone.
    /// </summary>
    private void CommonEnter()
    {
        if (m_IsVisual)
        {
            m_ColorToggle.SetColorToAlt(true);
            PS.Play();
            ST_AudioManager.Instance.CardOn.AS.Play();
        }
    }

    private void CommonExit()
    {
        if (m_IsVisual)
        {
            m_ColorToggle.SetColorToAlt(false);
            PS.Stop();
        }
    }
}
