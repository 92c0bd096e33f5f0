/*
 * Shows one ingredient's sprites: a base sprite and an outline, with a three-state machine that
 * picks the base sprite suffix (_N, _G, _R) and the outline color or visibility. Awake finds or
 * generates the outline and builds the state machine, so the Show methods rely on it having run.
 * Enabling and disabling toggles the colliders, both sprites and the optional rot-timeout and
 * dough components together. Combo mode saves the outline color, applies the combo color and plays
 * an alpha tween; while that tween is enabled, Standard and Golden leave the outline color alone.
 */
using UnityEngine;
using static Norlera.Model.Chef;

public class CH_IngredientDetail : MonoBehaviour
{
    private const string SprtOutlineName = "SprtOutline";
    public enum State
    { Standard, Golden, Rotten }
    private SimpleStateMachine<State> m_StateMachine;
    /// <summary>
    /// Its name seeds SIngrType in Awake until SetSpriteName replaces it.
    /// </summary>
    public Ingredient IngredientType;
    /// <summary>
    /// The middle part of sprite names of the form "ING_&lt;type&gt;_&lt;suffix&gt;", used by the
    /// state enter handlers.
    /// </summary>
    public string SIngrType
    {
        get;
        private set;
    }

    public Color IngredientColor = Color.white;

    private UISprite m_SprtBase;
    public UISprite SprtBase
    {
        get
        {
            return m_SprtBase;
        }
    }
    [HideInInspector]
    public UISprite SprtOutline;
    private TweenAlpha m_ComboTweener;
    private Color m_OutlineClrBeforeCombo;
    private CH_RotTimeout m_RotTimeout;
    private CH_Dough m_Dough;
    private Collider[] m_Colliders;


    public void ShowStandard()
    {
        m_StateMachine.SwitchState(State.Standard);
    }
    public void ShowGolden()
    {
        m_StateMachine.SwitchState(State.Golden);
    }
    public void ShowRotten()
    {
        m_StateMachine.SwitchState(State.Rotten);
    }

    public void ActivateCombo()
    {
        // The saved color is what StopCombo restores.
        m_OutlineClrBeforeCombo = SprtOutline.color;
        SprtOutline.color = CH_UIIngredientManager.Instance.ClrOutlineCombo;

        m_ComboTweener.Play(true);
    }
    public void StopCombo()
    {
        // Alpha is reset to 1 because the stopped tween can leave it partway.
        m_ComboTweener.enabled = false;
        SprtOutline.alpha = 1;
        SprtOutline.color = m_OutlineClrBeforeCombo;
    }

    public void Hide()
    {
        m_SprtBase.enabled = false;
        SprtOutline.enabled = false;
    }

    /// <summary>
    /// Strips the first four and last two characters: "ING_Tomato_N" (length 12) gives Substring(4,
    /// 6) = "Tomato", and the outline becomes "ING_Tomato_O". Names shorter than six characters
    /// throw.
    /// </summary>
    public void SetSpriteName(string name)
    {
        SIngrType = name.Substring(4, name.Length - 6);
        m_SprtBase.spriteName = name;
        SprtOutline.spriteName = name.Substring(0, name.Length - 1) + "O";
        m_SprtBase.MakePixelPerfect();
        SprtOutline.MakePixelPerfect();
    }

    private void Awake()
    {
        SIngrType = IngredientType.ToString();
        m_RotTimeout = GetComponent<CH_RotTimeout>();
        m_Dough = GetComponent<CH_Dough>();
        m_SprtBase = transform.FindChild("GrpScale").FindChild("SprtBase").GetComponent<UISprite>();
        // Without an existing outline child, one is generated together with its alpha tweener.
        if (transform.FindChild("GrpScale").FindChild(SprtOutlineName) == null)
        {
            //Create outline sprite
            CH_UIIngredientManager.GenerateOutline(m_SprtBase, SprtOutlineName, out SprtOutline, out m_ComboTweener);
        }
        else
        {
            //Find outline sprite
            SprtOutline = transform.FindChild("GrpScale").FindChild(SprtOutlineName).GetComponent<UISprite>();
            m_ComboTweener = SprtOutline.GetComponent<TweenAlpha>();
        }

        // Collected once here; colliders that are reparented later stay in this array and are
        // still toggled by OnEnable and OnDisable.
        m_Colliders = GetComponentsInChildren<Collider>();
        m_StateMachine = new SimpleStateMachine<State>();
        m_StateMachine.AddState(State.Standard, new SimpleState(EnterStandard, ExitStandard));
        m_StateMachine.AddState(State.Golden, new SimpleState(EnterGolden, ExitGolden));
        m_StateMachine.AddState(State.Rotten, new SimpleState(EnterRotten, ExitRotten));

    }

    private void OnEnable()
    {
        foreach (Collider collider in m_Colliders)
        {
            collider.enabled = true;
        }
        m_SprtBase.enabled = true;
        SprtOutline.enabled = true;
        if (m_RotTimeout)
        {
            m_RotTimeout.enabled = true;
        }
        if (m_Dough)
        {
            m_Dough.enabled = true;
        }
    }
    private void OnDisable()
    {
        foreach (Collider collider in m_Colliders)
        {
            collider.enabled = false;
        }
        m_SprtBase.enabled = false;
        SprtOutline.enabled = false;
        if (m_RotTimeout)
        {
            m_RotTimeout.enabled = false;
        }
        if (m_Dough)
        {
            m_Dough.enabled = false;
        }
    }

    private void EnterStandard()
    {
        m_SprtBase.spriteName = "ING_" + SIngrType + "_N";
        if (!m_ComboTweener.enabled)
        {
            SprtOutline.color = CH_UIIngredientManager.Instance.ClrOutlineStandard;
        }
    }

    private void ExitStandard()
    {
    }

    private void EnterGolden()
    {
        m_SprtBase.spriteName = "ING_" + SIngrType + "_G";
        if (!m_ComboTweener.enabled)
        {
            SprtOutline.color = CH_UIIngredientManager.Instance.ClrOutlineGold;
        }
    }
    private void ExitGolden()
    {
    }
    /// <summary>
    /// The rotten look has no outline; ExitRotten shows it again.
    /// </summary>
    private void EnterRotten()
    {
        m_SprtBase.spriteName = "ING_" + SIngrType + "_R";
        SprtOutline.enabled = false;
    }
    private void ExitRotten()
    {
        SprtOutline.enabled = true;
    }
}
