/*
 * Runs one pooled falling ingredient through five states (Standard, Golden, Rotten, InPan,
 * Following) with a SimpleStateMachine whose enter and exit handlers swap collision and tap
 * subscriptions, particles and the per-frame update delegate. Create adds the detail object that
 * Initialize then looks up, so Create must come first; Initialize also builds the shadow, the
 * incoming indicator and the state machine, then disables the component. Pool activation toggles
 * enabled, so OnEnable starts each life in Standard with reset counters and OnDisable clears
 * visuals and some subscribers. Entering a kill trigger applies a penalty or fan handling and
 * returns the object to the pool.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using static Norlera.Model.Chef;
using Norlera.Controller;

[RequireComponent(typeof(CH_PooledRigidbody))]
public class CH_Ingredient : MonoBehaviour
{
    public enum State
    { Standard, Golden, Rotten, InPan, Following }
    /// <summary>
    /// Upward speed given when a same-type collision turns this ingredient gold and when
    /// StopFollowing releases it.
    /// </summary>
    public float GoldUpVelocity = 4;
    /// <summary>
    /// In scene units; EnterFollowing multiplies it by CH_ScaleInfo.SceneToWorld before adding it
    /// to the target position.
    /// </summary>
    public Vector3 FollowOffset = new Vector3(0, 40, 0);
    private SimpleStateMachine<State> m_StateMachine;
    /// <summary>
    /// Each event starts with an empty handler so it can be raised without a null check. OnDisable
    /// resets EnterRotten, CuredFromRotten, EnterGold and EnterStandard between pooled lives; the
    /// other four keep their subscribers.
    /// </summary>
    public event Action EnterRottenEvent = () => { };
    public event Action TurnGoldEvent = () => { };
    public event Action EnterGoldEvent = () => { };
    public event Action EnterStandardEvent = () => { };
    public event Action CuredFromRottenEvent = () => { };
    public event Action EnterPanEvent = () => { };
    public event Action BounceEvent = () => { };
    public event Action RottenTappedEvent = () => { };
    [HideInInspector]
    public bool FliesOnRotten = true;
    [HideInInspector]
    public CH_IngredientData IngredientData;
    private CH_Shadow m_Shadow;
    private CH_Incoming m_Incoming;
    private ParticleSystem m_PSRotten;
    private ParticleSystem m_PSGolden;
    private PoolComponent m_PoolComponent;
    private CH_PooledRigidbody m_PooledRigidbody;
    private CH_Tappable m_Tappable;
    private CH_IngredientDetail m_IngredientDetail;
    /// <summary>
    /// Guards OnEnable and OnDisable, which Unity can call before Initialize has run.
    /// </summary>
    private bool m_Initialized = false;
    /// <summary>
    /// Random offset from the pan center, chosen by MoveInPan and used by the InPan update handler.
    /// </summary>
    private Vector3 m_PanCenterOffset;
    private State m_VisibleState;
    /// <summary>
    /// Called from Update each frame; EnterInPan and EnterFollowing install movement here and their
    /// exit handlers put back the no-op.
    /// </summary>
    private Action m_UpdateHandler = () => { };
    private Transform m_FollowTarget;

    public State CurrentState
    {
        get
        {
            return m_StateMachine.CurrentState;
        }
    }
    public bool Initialized
    {
        get
        {
            return m_Initialized;
        }
    }

    public void SetRotten()
    {
        m_StateMachine.SwitchState(State.Rotten);
    }
    public void SetGolden()
    {
        m_StateMachine.SwitchState(State.Golden);
    }

    /// <summary>
    /// Works only for ingredients whose detail object carries a CH_Dough component.
    /// </summary>
    public bool GetDoughReady()
    {
        return m_IngredientDetail.GetComponent<CH_Dough>().IsReady;
    }

    public void StartFollowing(Transform target)
    {
        m_FollowTarget = target;
        m_StateMachine.SwitchState(State.Following);
    }

    public void StopFollowing()
    {
        // Returns to Golden or Standard depending on the stored flag, since entering Standard
        // clears IsGolden.
        if (IngredientData.IsGolden)
        {
            m_StateMachine.SwitchState(State.Golden);
        }
        else
        {
            m_StateMachine.SwitchState(State.Standard);
        }
        // The launch comes after the state switch, so ExitFollowing has already turned manual mode
        // off and re-enabled colliders.
        rigidbody.velocity = Vector3.up * GoldUpVelocity;
    }

    private int m_Bounces;
    private bool m_RicochetActive;
    /// <summary>
    /// Clearing the ricochet flag here means EnterInPan only awards a ricochet when an ingredient
    /// contact happened after the last bounce.
    /// </summary>
    public void IncreaseBounceCount()
    {
        m_Bounces++;
        CH_SessionDataLevel.RegisterBounceCount(m_Bounces);
        BounceEvent();
        m_RicochetActive = false;
    }

    /// <summary>
    /// Hides the sprites, shadow and incoming indicator without touching physics or state.
    /// </summary>
    public void Hide()
    {
        m_IngredientDetail.Hide();
        m_Shadow.enabled = false;
        m_Incoming.enabled = false;
    }

    public void Ditch()
    {
        m_PoolComponent.Ditch();
    }


    public Color IngredientColor
    {
        get
        {
            return m_IngredientDetail.IngredientColor;
        }
    }

    /// <summary>
    /// Applies one sprite name to the detail base, the incoming icon and the shadow so all three
    /// stay in sync.
    /// </summary>
    public void SetSpriteName(string name)
    {
        m_IngredientDetail.SetSpriteName(name);
        m_Incoming.SprtIcon.spriteName = name;
        m_Shadow.SprtShadow.spriteName = name;
    }

    public void RemoveRotTimeout()
    {
        Destroy(m_IngredientDetail.GetComponent<CH_RotTimeout>());
    }

    private void Awake()
    {

    }

    private void Update()
    {
        m_UpdateHandler();
    }

    /// <summary>
    /// Uses the first prefab in the pool manager's list whose type matches; if none matches, only
    /// the type is recorded and no detail object is created.
    /// </summary>
    public void Create(Ingredient ingrType)
    {
        IngredientData.IngredientType = ingrType;

        GameObject ingredientPrefab = null;
        foreach (CH_IngredientPrefab prefab in CH_PoolManager.Instance.IngredientPrefabs)
        {
            if (ingrType == prefab.IngredientType)
            {
                ingredientPrefab = prefab.Prefab;
                break;
            }
        }
        if (ingredientPrefab != null)
        {
            GameObject detailObj = (GameObject)Instantiate(ingredientPrefab);
            detailObj.name = ingredientPrefab.name;
            detailObj.transform.parent = this.transform;
            detailObj.transform.localPosition = Vector3.zero;

            // The children are copied first because reparenting them while iterating
            // detailObj.transform would change the set being enumerated.
            List<Transform> children = new List<Transform>();
            foreach (Transform child in detailObj.transform)
            {
                children.Add(child);
            }
            foreach (Transform child in children)
            {
                // Only children with a Collider move directly under this object, which is why
                // HandleCollisionStandard finds an ingredient through a collider's parent.
                if (child.GetComponent<Collider>() != null)
                {
                    child.parent = this.transform;
                }
            }
        }
    }

    /// <summary>
    /// Expects Create to have run, since the detail, its SprtBase hierarchy and the moved colliders
    /// are all looked up here.
    /// </summary>
    public void Initialize()
    {
        m_IngredientDetail = GetComponentInChildren<CH_IngredientDetail>();
        m_PoolComponent = GetComponent<PoolComponent>();
        m_PooledRigidbody = GetComponent<CH_PooledRigidbody>();
        m_PooledRigidbody.RBType = CH_PooledRigidbody.Type.Ingredient;
        m_PooledRigidbody.OnKillTriggerEnterEvent += OnKillTriggerEnter;
        m_PSRotten = transform.FindChild("PSRotten").GetComponent<ParticleSystem>();
        m_PSGolden = transform.FindChild("PSGolden").GetComponent<ParticleSystem>();
        // Advances both particle systems, children included, by 0.2 seconds before their first
        // use.
        m_PSRotten.Simulate(0.2f, true);
        m_PSGolden.Simulate(0.2f, true);
        m_Tappable = GetComponent<CH_Tappable>();
        // The tappable component may sit on this object or on one of its children.
        if (!m_Tappable)
        {
            m_Tappable = GetComponentInChildren<CH_Tappable>();
        }

        UISprite sprtIncomingBg = transform.Find("SprtIncomingBg").GetComponent<UISprite>();
        m_Incoming = gameObject.AddComponent<CH_Incoming>();
        m_Incoming.Initialize(m_IngredientDetail.SprtBase.transform.parent,
                              sprtIncomingBg,
                              m_IngredientDetail.SprtBase.transform.parent.parent.parent);

        // The shadow is a separate object under the pool manager's Layer02, not a child of this
        // ingredient.
        GameObject shadowObj = new GameObject();
        shadowObj.name = m_IngredientDetail.transform.parent.name + "_SHADOW";
        shadowObj.transform.parent = CH_PoolManager.Instance.Layer02;
        m_Shadow = shadowObj.AddComponent<CH_Shadow>();
        m_Shadow.SetSprite(m_IngredientDetail.SprtBase.transform.parent, m_IngredientDetail.SprtBase.transform.parent.parent.parent);

        // Runs after Create has moved the collider children under this object.
        m_PooledRigidbody.UpdateColliders();


        m_StateMachine = new SimpleStateMachine<State>();
        m_StateMachine.AddState(State.Standard, new SimpleState(EnterStandard, ExitStandard));
        m_StateMachine.AddState(State.Golden, new SimpleState(EnterGolden, ExitGolden));
        m_StateMachine.AddState(State.Rotten, new SimpleState(EnterRotten, ExitRotten));
        m_StateMachine.AddState(State.InPan, new SimpleState(EnterInPan, ExitInPan));
        m_StateMachine.AddState(State.Following, new SimpleState(EnterFollowing, ExitFollowing));

        // Pool activation and deactivation only toggle enabled, which in turn drives OnEnable and
        // OnDisable.
        m_PoolComponent.ActivateEvent += () => { enabled = true; };
        m_PoolComponent.DeactivateEvent += () => { enabled = false; };

        m_Initialized = true;
        // m_Initialized is already true, so the OnDisable this triggers runs its full teardown.
        enabled = false;
    }

    private void OnEnable()
    {
        if (!m_Initialized) { return; }
        // Per-life counters are reset because a pooled object is reused.
        m_Bounces = 0;
        m_RicochetActive = false;
        m_Tappable.enabled = false;
        m_PooledRigidbody.enabled = true;
        GetComponent<LimitVelocity>().enabled = true;
        m_IngredientDetail.enabled = true;
        m_Shadow.enabled = true;
        m_StateMachine.SwitchState(State.Standard);
        StartCoroutine(LateEnableCR());
    }
    private IEnumerator LateEnableCR()
    {
        // Waits until the end of the frame, then shows the incoming indicator only if the
        // ingredient is still active and its position lies outside the camera trigger bounds.
        yield return new WaitForEndOfFrame();
        if (enabled == true && m_Shadow.enabled == true)
        {
            m_Incoming.enabled = !CH_CameraTrigger.Instance.Trigger.bounds.Contains(transform.position);
        }
    }
    private void OnDisable()
    {
        if (!m_Initialized) { return; }
        m_PooledRigidbody.enabled = false;
        GetComponent<LimitVelocity>().enabled = false;
        EnterRottenEvent = () => { };
        CuredFromRottenEvent = () => { };
        EnterGoldEvent = () => { };
        EnterStandardEvent = () => { };
        #region Particles
        m_PSRotten.Stop();
        m_PSRotten.Clear();
        m_PSRotten.gameObject.SetActive(false);
        m_PSGolden.Stop();
        m_PSGolden.Clear();
        m_PSGolden.gameObject.SetActive(false);
        #endregion Particles
        m_Shadow.enabled = false;
        m_Incoming.enabled = false;
        m_IngredientDetail.enabled = false;
    }


    private void Start()
    {
        m_IngredientDetail.SprtBase.MakePixelPerfect();
        m_IngredientDetail.SprtOutline.MakePixelPerfect();
    }

    /// <summary>
    /// Ignored while disabled. Hits on anything other than goal, fridge or fan subtract one unit of
    /// time at this position, and rotten ingredients also spawn flies; fan hits are handled
    /// separately; every path ends in Ditch.
    /// </summary>
    private void OnKillTriggerEnter(GameObject go)
    {
        if (!enabled) { return; }
        if (go.tag != "CH_Goal" && go.tag != "CH_Fridge" && go.tag != "CH_Fan")
        {
            if (IngredientData.IsRotten && FliesOnRotten)
            {
                // Two flies: i = 0 spawns at localPosition + (0, -300, 0) with no delay, i = 1 at
                // localPosition + (50, -350, 0) after one second.
                for (int i = 0; i < 2; i++)
                {
                    // startPos is declared inside the loop, so each delayed call captures its own
                    // position.
                    Vector3 startPos = transform.localPosition + new Vector3(i * 50, -300 - i * 50, 0);
                    WaitManager.Instance.WaitAndCall(1 * i, () =>
                    {
                        CH_Spawner.Instance.SpawnPrbAt(CH_PooledRigidbody.Type.Fly, startPos, Vector3.zero);

                    }, false);
                }
            }
            CH_Controller.Instance.ChangeTime(-1.0f, transform.localPosition);
        }
        // A fan hit on a normal ingredient is reported to the controller; a rotten one goes
        // through the same handler as a tap.
        if (go.tag == "CH_Fan")
        {
            if (!IngredientData.IsRotten)
            {
                CH_Controller.Instance.IngredientHitFan(transform.localPosition);
            }
            else
            {
                TapRottenHandler();
            }
        }

        m_PoolComponent.Ditch();
    }

    public void ActivateCombo()
    {
        m_IngredientDetail.ActivateCombo();
    }

    public void StopCombo()
    {
        m_IngredientDetail.StopCombo();
    }


    /// <summary>
    /// The offset x lies in [-0.3, 0.3] and y in [0, 0.2], so ingredients spread across the pan
    /// instead of stacking on its center.
    /// </summary>
    public void MoveInPan()
    {
        m_PanCenterOffset = new Vector3(UnityEngine.Random.Range(-0.3f, 0.3f), UnityEngine.Random.Range(0, 0.2f), 0.0f);
        m_StateMachine.SwitchState(State.InPan);
    }


    private void EnterStandard()
    {
        EnterStandardEvent();
        IngredientData.IsGolden = false;
        IngredientData.IsRotten = false;
        m_IngredientDetail.ShowStandard();
        m_Incoming.SprtIcon.spriteName = m_IngredientDetail.SprtBase.spriteName;
        m_PooledRigidbody.OnCollisionEnterEvent += HandleCollisionStandard;
    }

    private void ExitStandard()
    {
        m_PooledRigidbody.OnCollisionEnterEvent -= HandleCollisionStandard;
    }

    /// <summary>
    /// Subscribed only while Standard. Takes the ingredient owning the contact's other collider; if
    /// that turns out to be this one, it uses thisCollider instead. Any ingredient contact arms the
    /// ricochet bonus. A matching type that is also Standard is ditched and this one turns gold and
    /// jumps up; a rotten partner turns this one rotten.
    /// </summary>
    private void HandleCollisionStandard(Collision collision)
    {
        CH_Ingredient ingr = collision.contacts[0].otherCollider.transform.parent.GetComponent<CH_Ingredient>();
        if (ingr == this)
        {
            ingr = collision.contacts[0].thisCollider.transform.parent.GetComponent<CH_Ingredient>();
        }
        if (ingr)
        {
            m_RicochetActive = true;
            if (ingr.IngredientData.IngredientType == IngredientData.IngredientType && ingr.CurrentState == State.Standard)
            {
                ingr.GetComponent<PoolComponent>().Ditch();
                TurnIntoGold();
                rigidbody.velocity = Vector3.up * GoldUpVelocity;
            }
            if (ingr.CurrentState == State.Rotten)
            {
                CH_AudioManager.Instance.TurnRottenSound.AS.Play();
                m_StateMachine.SwitchState(State.Rotten);
            }
        }
    }

    /// <summary>
    /// CuredFromRottenEvent is raised before the switch, while CurrentState still reports Rotten.
    /// </summary>
    public void TurnIntoGold()
    {
        TurnGoldEvent();
        CH_AudioManager.Instance.TurnGoldSound.AS.Play();
        if (m_StateMachine.CurrentState == State.Rotten)
        {
            CuredFromRottenEvent();
        }
        m_StateMachine.SwitchState(State.Golden);
    }

    /// <summary>
    /// Sets both flags, so an ingredient is never golden and rotten at once after this.
    /// </summary>
    private void EnterGolden()
    {
        EnterGoldEvent();
        IngredientData.IsRotten = false;
        IngredientData.IsGolden = true;
        m_PSGolden.gameObject.SetActive(true);
        m_PSGolden.Play();
        m_IngredientDetail.ShowGolden();
        m_Incoming.SprtIcon.spriteName = m_IngredientDetail.SprtBase.spriteName;
    }

    private void ExitGolden()
    {
        m_PSGolden.Stop();
        m_PSGolden.Clear();
    }

    /// <summary>
    /// Tapping is enabled only while rotten; ExitRotten removes the handler so a later re-entry
    /// does not subscribe it twice.
    /// </summary>
    private void EnterRotten()
    {
        IngredientData.IsRotten = true;
        m_PSRotten.gameObject.SetActive(true);
        m_PSRotten.Play();
        m_IngredientDetail.ShowRotten();
        m_Incoming.SprtIcon.spriteName = m_IngredientDetail.SprtBase.spriteName;
        m_Tappable.enabled = true;
        m_Tappable.TapEvent += TapRottenHandler;
        EnterRottenEvent();
    }

    private void ExitRotten()
    {
        m_PSRotten.Stop();
        m_PSRotten.Clear();
        m_Tappable.enabled = false;
        m_Tappable.TapEvent -= TapRottenHandler;

    }
    /// <summary>
    /// Reports the tap at this position and returns the ingredient to the pool.
    /// </summary>
    private void TapRottenHandler()
    {
        RottenTappedEvent();
        CH_Controller.Instance.TappedRotten(transform.localPosition);
        m_PoolComponent.Ditch();
    }

    /// <summary>
    /// An armed ricochet adds 2 points, a ricochet count and an achievement check. Physics then
    /// goes manual with colliders off, the update handler eases the ingredient toward the pan, and
    /// the goal is told of its arrival 0.3 seconds later.
    /// </summary>
    private void EnterInPan()
    {
        EnterPanEvent();

        if (m_RicochetActive)
        {
            m_RicochetActive = false;
            CH_Controller.Instance.AddScore(2, transform.localPosition);
            CH_SessionDataLevel.NumRicochets++;
            DataController.Instance.GameData.ChefController.CheckRealtimeAchievement(AchievementId.CH_Ricochet);

            CH_Goal.Instance.PlayRicochet();
        }

        m_PooledRigidbody.SetManualMode(true);
        m_PooledRigidbody.SetCollidersEnabled(false);
        m_UpdateHandler = () =>
        {
            // velocity is a fresh local every frame, so SmoothDamp with a 0.05 s smooth time
            // starts from rest on each call.
            Vector3 velocity = Vector3.zero;
            Vector3 target = CH_Goal.Instance.CurrentPanCenter.position + m_PanCenterOffset;
            // Keeps the ingredient's own z so that only x and y follow the pan.
            target = new Vector3(target.x, target.y, transform.position.z);
            transform.position = Vector3.SmoothDamp(transform.position, target, ref velocity, 0.05f);
        };
        WaitManager.Instance.WaitAndCall(0.3f, () =>
            {
                CH_Goal.Instance.IngredientArrivedInGoal(this);
            }, false);
    }
    private void ExitInPan()
    {
        m_PooledRigidbody.SetManualMode(false);
        m_PooledRigidbody.SetCollidersEnabled(true);
        m_UpdateHandler = () => { };
    }

    /// <summary>
    /// Each frame snaps to the target's x and y plus the scaled offset, keeping its own z; with the
    /// default offset (0, 40, 0) it sits 40 * SceneToWorld above the target.
    /// </summary>
    private void EnterFollowing()
    {
        m_PooledRigidbody.SetManualMode(true);
        m_PooledRigidbody.SetCollidersEnabled(false);
        m_UpdateHandler = () =>
        {
            transform.position = new Vector3(m_FollowTarget.position.x, m_FollowTarget.position.y, transform.position.z) + (FollowOffset * CH_ScaleInfo.SceneToWorld);
        };
    }
    private void ExitFollowing()
    {
        m_PooledRigidbody.SetManualMode(false);
        m_PooledRigidbody.SetCollidersEnabled(true);
        m_UpdateHandler = () => { };
    }
}
