using System;
using UnityEngine;
using System.Linq;

/// <summary>
/// Instances are pooled; EnterSleeping hands the object back through PoolComponent.Ditch instead of
/// destroying it.
/// </summary>
[RequireComponent(typeof(PoolComponent))]
public class CH_Trampoline : MonoBehaviour
{
    /// <summary>
    /// Multiplies bounce force.
    /// </summary>
    public float BounceMultiplier = 1f;

    /// <summary>
    /// Minimal length of trampoline. Behaviour: Below that, trampoline is not created.
    /// </summary>
    public float MinLength = 100f;

    /// <summary>
    /// Maximal length of trampoline. Behaviour: Above that, length is capped.
    /// </summary>
    public float MaxLength = 500f;

    /// <summary>
    /// Transparency of newly spawned trampoline.
    /// </summary>
    public float GhostAlpha = 0.5f;

    /// <summary>
    /// If true, collider velocity is set to zero prior to bouncing. 
    /// </summary>
    public bool ResetCollidersVelocity = true;

    /// <summary>
    /// Strip Prefix of standard trampoline type. Usage: Sprite/Animation resource looukup.
    /// </summary>
    public string StandardPrefix = "Bouncer_Strip_";

    /// <summary>
    /// Strip Prefix of Golden trampoline type. Usage: Sprite/Animation resource lookup.
    /// </summary>
    public string GoldPrefix = "Bouncer_Gold_";

    /// <summary>
    /// Link to trampoline touch collider.
    /// </summary>
    public CH_Tappable TapCollider;

    /// <summary>
    /// Occurs when trampoline is removed.
    /// </summary>
    public event Action RemoveEvent = delegate { };

    /// <summary>
    /// OnMove behaviour, depending on state.
    /// </summary>
    private Action<Vector2> m_MoveHandler;

    /// <summary>
    /// OnRelease behaviour, depending on state.
    /// </summary>
    private Action m_ReleaseHandler;

    /// <summary>
    /// Trampoline type. Standard or Golden.
    /// </summary>
    private TrampolineType m_TrampolineType;

    /// <summary>
    /// Keeps track of state with events: OnEnter, OnLeave.
    /// </summary>
    private SimpleStateMachine<State> m_StateMachine;

    /// <summary>
    /// Initial position of drag.
    /// </summary>
    private Vector2 m_StartPos;

    /// <summary>
    /// Current end pos of drag.
    /// </summary>
    private Vector2 m_EndPos;

    /// <summary>
    /// Direction of trampoline in scene units, normalized value.
    /// </summary>
    private Vector2 m_Direction;

    /// <summary>
    /// Length of trampoline in scene units.
    /// </summary>
    private float m_Length;

    /// <summary>
    /// Impulse trampoline gives to coliding agent.
    /// </summary>
    private float m_BounceForce;

    /// <summary>
    /// Tracks which finger input belongs to.
    /// </summary>
    private int m_FingerId;

    /// <summary>
    /// Collider list for tramoline. Mainly used for disabling.
    /// </summary>
    private Collider[] m_Colliders;

    private PoolComponent m_PoolComponent;

    /// <summary>
    /// Start sprite.
    /// </summary>
    private UISprite m_SprtStart;

    /// <summary>
    /// End sprite.
    /// </summary>
    private UISprite m_SprtEnd;

    /// <summary>
    /// Body sprite.
    /// </summary>
    private UISprite m_SprtBody;

    /// <summary>
    /// Info Start sprite.
    /// </summary>
    private UISprite m_SprtInfoStart;

    /// <summary>
    /// Info End sprite.
    /// </summary>
    private UISprite m_SprtInfoEnd;

    /// <summary>
    /// Body bounce animation. Usage: played when trampoline is hit.
    /// </summary>
    private UISpriteAnimation m_SAnimBounce;

    /// <summary>
    /// Limit length signal. 
    /// </summary>
    private bool m_LimitLength;

    /// <summary>
    /// State of trampoline, based on drag and release conditions.
    /// </summary>
    public enum State
    {
        /// <summary>
        /// Waiting for drag.
        /// </summary>
        Sleeping,

        /// <summary>
        /// Drag is shorter than min.
        /// </summary>
        TooSmall,

        /// <summary>
        /// Drag went over min.
        /// </summary>
        PreGhost,

        /// <summary>
        /// Drag released over min.
        /// </summary>
        Alive,

        /// <summary>
        /// Trampoline was hit. Used for small fade out.
        /// </summary>
        Hit,

        /// <summary>
        /// Trampoline was clicked. Used for small fade out.
        /// </summary>
        Dying
    }

    public enum TrampolineType
    {
        Standard,
        Gold
    }

    /// <summary>
    /// Tells you in what state trampoline is at the moment.
    /// </summary>
    public State CurrentState
    {
        // Only valid after Awake has created the state machine.
        get { return m_StateMachine.CurrentState; }
    }

    /// <summary>
    /// Occurs on touch down. Inits trampoline.
    /// </summary>
    /// <param name="startPos"></param>
    /// <param name="trampolineType"></param>
    public void StartDrag(Vector2 startPos, TrampolineType trampolineType)
    {
        m_TrampolineType = trampolineType;
        m_StartPos = startPos;
        m_EndPos = startPos;
        m_Length = 0;

        if (m_TrampolineType == TrampolineType.Standard)
        {
            m_SAnimBounce.namePrefix = StandardPrefix;
            m_SprtBody.spriteName = StandardPrefix + "01";
        }
        else if (m_TrampolineType == TrampolineType.Gold)
        {
            m_SAnimBounce.namePrefix = GoldPrefix;
            m_SprtBody.spriteName = GoldPrefix + "01";
        }

        m_StateMachine.SwitchState(State.TooSmall);
    }

    private void UpdateLimitLengthVisual(bool value)
    {
        m_LimitLength = value;
        // Red marks a too-short drag and is never overwritten here; yellow or green only replaces
        // green or yellow, after EnterPreGhost has set the color to green.
        if (m_SprtInfoEnd.color != Color.red)
            m_SprtInfoEnd.color = m_LimitLength ? Color.yellow : Color.green;
    }

    public Vector2 EndPos
    {
        get { return m_EndPos; }
        set { m_EndPos = value; }
    }

    public Vector2 StartPos
    {
        get { return m_StartPos; }
        set { m_StartPos = value; }
    }

    /// <summary>
    /// Tells collision state. If false, trampoline does not bounce ingredient.
    /// </summary>
    private bool CollisionEnabled
    {
        // Reads only the first collider; the setter keeps all of them equal, so the first stands
        // for the whole set.
        get { return m_Colliders[0].enabled; }
        set
        {
            foreach (Collider col in m_Colliders)
            {
                col.enabled = value;
            }
        }
    }

    /// <summary>
    /// Used for trampoline disappearance when it bounces ingredient.
    /// </summary>
    private bool TrampolineVisible
    {
        get { return m_SprtBody.enabled; }
        set
        {
            // All three sprites are switched together, so checking only the body is enough to skip
            // redundant toggles.
            if (m_SprtBody.enabled != value)
            {
                m_SprtStart.enabled = value;
                m_SprtEnd.enabled = value;
                m_SprtBody.enabled = value;
            }
        }
    }

    private bool m_TrampolineGhost;

    /// <summary>
    /// Indicates if trampoline is in ghost mode.
    /// </summary>
    private bool TrampolineGhost
    {
        get { return m_TrampolineGhost; }
        set
        {
            m_TrampolineGhost = value;
            if (value)
            {
                m_SprtStart.alpha = GhostAlpha;
                m_SprtEnd.alpha = GhostAlpha;
                m_SprtBody.alpha = GhostAlpha;
            }
            else
            {
                m_SprtStart.alpha = 1;
                m_SprtEnd.alpha = 1;
                m_SprtBody.alpha = 1;
            }
        }
    }

    private void Awake()
    {
        m_PoolComponent = GetComponent<PoolComponent>();
        m_PoolComponent.ActivateEvent += () =>
        {

        };
        m_PoolComponent.DeactivateEvent += () =>
        {
            // Resets the pooled object's position so a reused trampoline starts from its local
            // origin.
            transform.localPosition = Vector3.zero;
        };

        m_SprtStart = transform.FindChild("SprtStart").GetComponent<UISprite>();
        m_SprtEnd = transform.FindChild("SprtEnd").GetComponent<UISprite>();
        m_SprtBody = transform.FindChild("BodyScale").FindChild("SprtBody").GetComponent<UISprite>();
        m_SprtInfoStart = transform.FindChild("SprtInfoStart").GetComponent<UISprite>();
        m_SprtInfoEnd = transform.FindChild("SprtInfoEnd").GetComponent<UISprite>();
        m_SAnimBounce = m_SprtBody.GetComponent<UISpriteAnimation>();
        m_Colliders = GetComponentsInChildren<Collider>();
        // Colliders stay off until a drag passes MinLength, so an unfinished trampoline cannot
        // bounce anything.
        CollisionEnabled = false;

        TapCollider.TapEvent += Kill;

        m_StateMachine = new SimpleStateMachine<State>();
        m_StateMachine.AddState(State.Sleeping, new SimpleState(EnterSleeping, ExitSleeping));
        m_StateMachine.AddState(State.TooSmall, new SimpleState(EnterTooSmall, ExitTooSmall));
        m_StateMachine.AddState(State.PreGhost, new SimpleState(EnterPreGhost, ExitPreGhost));
        m_StateMachine.AddState(State.Alive, new SimpleState(EnterAlive, ExitAlive));
        m_StateMachine.AddState(State.Hit, new SimpleState(EnterHit, ExitHit));
        m_StateMachine.AddState(State.Dying, new SimpleState(EnterDying, ExitDying));
    }

    private void Start()
    {
        // Entering Sleeping calls PoolComponent.Ditch, so a freshly spawned instance immediately
        // returns to sleeping pooled state until StartDrag.
        m_StateMachine.Initialize(State.Sleeping);
    }

    private void OnCollisionEnter(Collision collision)
    {
        ContactPoint contact = collision.contacts[0];
        Vector3 dir = -1 * contact.normal;
        // The ingredient's rigidbody sits on the collider's parent; if the other collider is this
        // trampoline's first collider, the contact is reversed and the ingredient is on
        // thisCollider instead.
        Rigidbody rb = contact.otherCollider.transform.parent.rigidbody;
        if (contact.otherCollider == m_Colliders[0])
        {
            rb = contact.thisCollider.transform.parent.rigidbody;
        }
        if ((rb == null) || (rb.isKinematic))
            return;

        if (ResetCollidersVelocity)
            rb.velocity = Vector3.zero;

        // The impulse pushes opposite the contact normal with a fixed force, not scaled by
        // trampoline length, since ExitSleeping sets it once per drag.
        rb.AddForce(dir * m_BounceForce, ForceMode.Impulse);

        if (m_TrampolineType == TrampolineType.Gold && rb.GetComponent<CH_Ingredient>() != null
            && !rb.GetComponent<CH_Ingredient>().IngredientData.IsGolden)
        {
            rb.GetComponent<CH_Ingredient>().TurnIntoGold();
        }

        // Guards against re-entering Hit when several contacts arrive, which would fire
        // RemoveEvent and schedule Ditch again.
        if (m_StateMachine.CurrentState != State.Hit)
        {
            m_StateMachine.SwitchState(State.Hit);
        }

        CH_Ingredient ingr = rb.GetComponent<CH_Ingredient>();
        if (ingr != null && !ingr.IngredientData.IsRotten)
        {
            ingr.IncreaseBounceCount();
        }

        CH_Package pack = rb.GetComponent<CH_Package>();
        if (pack != null)
        {
            pack.PackageHit();
        }
    }

    private void Ditch()
    {
        m_StateMachine.SwitchState(State.Sleeping);
    }

    private void UpdatePlacement()
    {
        m_SprtStart.transform.localPosition = m_StartPos;
        m_SprtInfoStart.transform.localPosition = m_StartPos;

        m_SprtEnd.transform.localPosition = m_EndPos;
        m_SprtInfoEnd.transform.localPosition = m_EndPos;

        // Atan2 takes (x, y) here, giving the angle from +Y; 90 minus it is the angle from +X.
        // Example: direction (1,0) gives 90, so rotation 0.
        float angle = Mathf.Atan2(m_Direction.x, m_Direction.y) * Mathf.Rad2Deg;
        Quaternion rot = Quaternion.Euler(0, 0, 90 - angle);
        // whole thing sits one level deeper
        Transform body = m_SprtBody.transform.parent;
        // length factor
        float scaleX = m_Length / m_SprtBody.transform.localScale.x;
        // positioning
        Vector2 pos = m_StartPos;
        body.localPosition = pos;
        body.localRotation = rot;
        Vector3 ls = body.localScale;
        body.localScale = new Vector3(scaleX, ls.y, ls.z);
    }

    private void UpdatePositionValues(Vector2 endPos)
    {
        m_EndPos = endPos;

        // Distance is capped at MaxLength; a drag of 700 with MaxLength 500 gives length 500.
        m_Length = Mathf.Clamp(Vector3.Distance(m_StartPos, m_EndPos), 0, MaxLength);
        m_Direction = (m_EndPos - m_StartPos).normalized;

        // Only layer 8 is tested; of the hits, only colliders tagged CH_NoTrampoline or CH_Goal
        // shorten the trampoline.
        int physicsMask = 1 << 8;
        RaycastHit[] hits = Physics.RaycastAll(m_SprtStart.transform.position, m_Direction, m_Length * CH_ScaleInfo.SceneToWorld, physicsMask);
        bool limitLength = false;
        if (hits.Length > 0)
        {
            float minDist = float.MaxValue;
            foreach (var h in hits)
            {
                if (h.collider.tag == "CH_NoTrampoline" || h.collider.tag == "CH_Goal")
                {
                    minDist = Mathf.Min(minDist, h.distance);
                    limitLength = true;
                }
            }
            if (limitLength)
            {
                // Hit distance is in world units, so it is converted back to scene units; the
                // visual is updated only when the ray hit something on the layer.
                m_Length = minDist / CH_ScaleInfo.SceneToWorld;
            }
            UpdateLimitLengthVisual(limitLength);
        }

        // Recomputes the end from the clamped length so the drawn end never goes beyond MaxLength
        // or a blocking collider.
        m_EndPos = m_StartPos + m_Direction * m_Length;
    }

    #region State behaviours

    private void EnterSleeping()
    {
        m_Length = 0;
        TrampolineVisible = false;
        m_SprtInfoStart.enabled = false;
        m_SprtInfoEnd.enabled = false;
        CollisionEnabled = false;
        m_StartPos = Vector2.zero;
        m_EndPos = Vector2.zero;

        m_MoveHandler = delegate(Vector2 endPos)
        {

        };
        m_ReleaseHandler = delegate()
        {

        };
        // Clears all subscribers so a pooled instance does not call listeners from its previous
        // use; invoking it while null would throw, so StartDrag callers must subscribe again.
        RemoveEvent = null;

        m_SAnimBounce.enabled = false;
        m_SAnimBounce.Reset();
        m_PoolComponent.Ditch();
    }

    private void ExitSleeping()
    {
        // Bounce force is the midpoint length times the multiplier; with 100 and 500 and
        // multiplier 1 it is 300.
        m_BounceForce = BounceMultiplier * (MinLength + MaxLength) / 2;
    }

    private void EnterTooSmall()
    {
        m_SprtInfoStart.transform.localPosition = m_StartPos;
        m_SprtInfoStart.enabled = true;
        m_SprtInfoStart.color = Color.red;
        m_SprtInfoEnd.enabled = true;
        m_SprtInfoEnd.color = Color.red;
        TrampolineVisible = false;
        CollisionEnabled = false;
        m_MoveHandler = MovedTooSmall;
        m_ReleaseHandler = ReleaseTooSmall;
    }

    private void ExitTooSmall()
    {
        m_MoveHandler = delegate(Vector2 endPos)
        {

        };
        m_ReleaseHandler = delegate()
        {

        };
    }

    private void MovedTooSmall(Vector2 endPos)
    {
        UpdatePositionValues(endPos);
        UpdatePlacement();

        if (m_Length >= MinLength)
        {
            m_StateMachine.SwitchState(State.PreGhost);
        }
    }

    private void ReleaseTooSmall()
    {
        RemoveEvent();
        Ditch();
    }

    private void EnterPreGhost()
    {
        m_MoveHandler = MovedPreGhost;
        m_ReleaseHandler = ReleasePreGhost;

        // Run after assigning the handlers, since MovedPreGhost may switch straight back to
        // TooSmall.
        MovedPreGhost(m_EndPos);

        m_SprtInfoStart.enabled = true;
        m_SprtInfoStart.color = Color.green;
        m_SprtInfoEnd.enabled = true;
        m_SprtInfoEnd.color = Color.green;
        TrampolineVisible = true;
        TrampolineGhost = false;
        CollisionEnabled = true;

        // stretch sound
        CH_AudioManager.Instance.StretchLoop.AS.Play();
    }

    private void ExitPreGhost()
    {
        CH_AudioManager.Instance.StretchLoop.AS.Stop();
        m_MoveHandler = delegate(Vector2 endPos)
        {

        };
        m_ReleaseHandler = delegate()
        {

        };
    }

    private void MovedPreGhost(Vector2 endPos)
    {
        UpdatePositionValues(endPos);
        UpdatePlacement();

        // stretch sound
        CH_AudioManager.Instance.StretchLoop.AS.pitch = Mathf.Lerp(0.7f, 1.3f, (m_Length - MinLength) / (MaxLength - MinLength));

        if (m_Length < MinLength)
        {
            m_StateMachine.SwitchState(State.TooSmall);
        }
    }

    private void ReleasePreGhost()
    {
        m_StateMachine.SwitchState(State.Alive);
    }

    private void EnterAlive()
    {
        m_SprtInfoStart.enabled = false;
        m_SprtInfoEnd.enabled = false;
        TrampolineVisible = true;
        CollisionEnabled = true;
    }

    private void ExitAlive()
    {

    }

    private void EnterHit()
    {
        // RemoveEvent fires on hit or tap, so listeners learn about removal before the 0.5 s fade.
        RemoveEvent();

        CollisionEnabled = false;
        TrampolineVisible = true;
        TrampolineGhost = true;
        m_SprtInfoStart.enabled = false;
        m_SprtInfoEnd.enabled = false;
        m_SAnimBounce.enabled = true;

        // play bounce sound
        CH_AudioManager.Instance.PlayBounceSound();

        // The delayed Ditch is not cancelled, so if the state changes within 0.5 s it still
        // returns the object to Sleeping.
        WaitManager.Instance.WaitAndCall(0.5f, delegate()
        {
            Ditch();
        }, false);
    }

    private void ExitHit()
    {
        TrampolineVisible = false;
    }

    private void EnterDying()
    {
        RemoveEvent();

        CollisionEnabled = false;
        TrampolineVisible = true;
        TrampolineGhost = true;
        m_SprtInfoStart.enabled = false;
        m_SprtInfoEnd.enabled = false;

        WaitManager.Instance.WaitAndCall(0.5f, delegate()
        {
            Ditch();
        }, false);
    }

    private void ExitDying()
    {
        TrampolineVisible = false;
    }
    #endregion

    #region Input Handling

    public void Moved(Vector2 endPos)
    {
        m_MoveHandler(endPos);
    }

    public bool Release()
    {
        m_ReleaseHandler();
        // True means the trampoline survived the release (it became Alive); false means it was too
        // short and was ditched.
        return m_StateMachine.CurrentState != State.Sleeping;
    }

    public void Kill()
    {
        // Can be called from any state, including Sleeping, since no current state is checked.
        m_StateMachine.SwitchState(State.Dying);
    }
    #endregion
}
