/*
 * Slides a transform between its starting local position and that position shifted by Offset, over
 * SlideDuration seconds. Start records both ends and moves the object to the offset end unless
 * StartSlidedIn is set. SlideIn and SlideOut only swap the per-frame delegate that Update calls.
 * That delegate advances a shared timer until it passes 1, then goes idle and raises the matching
 * completion event.
 */
using UnityEngine;
using System;

[AddComponentMenu("Custom/UI/SlideIn")]
public class UISlideIn : MonoBehaviour
{
    public event Action SlideInComplete;
    public event Action SlideOutComplete;

    public Transform SlidingObject      = null;
    public Vector2 Offset               = new Vector2(1024f,0f);
    public float SlideDuration          = 0.5f;
    public bool StartSlidedIn           = false;

    public Interpolation SlideInterpolation;

    /// <summary>
    /// The per-frame step: empty while idle, OnSlideIn or OnSlideOut while moving.
    /// </summary>
    private Action m_HandleSlide        = () => { };
    private Vector3 m_OriginalPosition  = Vector3.zero;
    private Vector3 m_TargetPosition    = Vector3.zero;
    private float m_SlideTimer          = 0f;

    #region MonoBehaviour implementation
    void Start()
    {
        m_TargetPosition    = SlidingObject.localPosition;
        // Example: with the default Offset (1024, 0) and a start at (0, 50, 0), the slid-out end
        // is (1024, 50, 0); z is kept.
        m_OriginalPosition  = new Vector3(SlidingObject.localPosition.x + Offset.x, SlidingObject.localPosition.y + Offset.y, SlidingObject.localPosition.z);
        if ( StartSlidedIn == false )
        {
            SlidingObject.localPosition = m_OriginalPosition;
        }
        SlideInterpolation.Init();
    }
    void Update()
    {
        m_HandleSlide();
    }
    #endregion

    #region UISlideIn implementation
    public void SlideIn()
    {
        m_HandleSlide = OnSlideIn;
    }
    public void SlideOut()
    {
        m_HandleSlide = OnSlideOut;
    }
    #endregion

    #region UISlideIn private implementation
    void OnSlideIn()
    {
        // The timer is a 0 to 1 fraction: with SlideDuration 0.5 at 60 frames per second, each
        // frame adds about 0.033, so a slide ends after about 30 frames. The timer is not reset on
        // a change of direction, so reversing mid-slide resumes from the same fraction.
        m_SlideTimer += Time.deltaTime / SlideDuration;
        float x = SlideInterpolation.Interpolate(m_OriginalPosition.x, m_TargetPosition.x, m_SlideTimer);
        float y = SlideInterpolation.Interpolate(m_OriginalPosition.y, m_TargetPosition.y, m_SlideTimer);
        SlidingObject.localPosition = new Vector3(x,y,SlidingObject.localPosition.z);

        if ( m_SlideTimer > 1f )
        {
            m_SlideTimer = 0f;
            m_HandleSlide = () => { };
            if (SlideInComplete != null)
                SlideInComplete();
        }
    }
    void OnSlideOut()
    {
        m_SlideTimer += Time.deltaTime / SlideDuration;
        float x = SlideInterpolation.Interpolate(m_TargetPosition.x, m_OriginalPosition.x, m_SlideTimer);
        float y = SlideInterpolation.Interpolate(m_TargetPosition.y, m_OriginalPosition.y, m_SlideTimer);
        SlidingObject.localPosition = new Vector3(x, y, SlidingObject.localPosition.z);

        if (m_SlideTimer > 1f)
        {
            m_SlideTimer = 0f;
            m_HandleSlide = () => { };
            if (SlideOutComplete != null)
                SlideOutComplete();
        }
    }
    #endregion
}
