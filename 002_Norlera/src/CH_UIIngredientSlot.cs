/*
 * Shows one ingredient in the HUD and switches its look through five states held in a
 * SimpleStateMachine. Each state sets the ingredient sprite's suffix (_N, _G or _R), its alpha and
 * the outline's colour or visibility, and the combo state runs the outline's pulsing tween. Setup
 * builds the outline on first use and reuses it afterwards, so a slot can be set up again for
 * another ingredient.
 */
using System;
using UnityEngine;
using static Norlera.Model.Chef;

public class CH_UIIngredientSlot : MonoBehaviour {
    public float WaitingAlpha = 0.4f;
    SimpleStateMachine<State> m_StateMachine;

    public enum State {
        Waiting,
        WaitingCombo,
        Collected,
        CollectedGold,
        Rotten
    }
    public State CurrentState {
        get {
            return m_StateMachine.CurrentState;
        }
    }
    [HideInInspector]
    public Ingredient IngredientType;
    UISprite m_SprtIngredient;

    UISprite m_SprtOutline;
    TweenAlpha m_ComboTweener;

    string m_SpriteNameBase;
    bool m_Initialized;
    
    void Awake () {

    }

    /// <summary>
    /// A pooled slot (the fridge's) starts before its Setup; the outline sprite only exists after Setup,
    /// which makes it pixel-perfect itself.
    /// </summary>
    void Start(){
        Initialize();
        m_SprtIngredient.MakePixelPerfect();
    }

    /// <summary>
    /// Guarded by a flag so Start and Setup can both call it in either order; it finds the
    /// ingredient sprite and registers each state's enter and exit handlers.
    /// </summary>
    void Initialize() {
        if (!m_Initialized) {
            m_Initialized = true;
            m_SprtIngredient = transform.FindChild("SprtIngredient").GetComponent<UISprite>();
            m_StateMachine = new SimpleStateMachine<State>();
            m_StateMachine.AddState(State.Waiting, new SimpleState(new Action(EnterWaiting), new Action(ExitWaiting)));
            m_StateMachine.AddState(State.WaitingCombo, new SimpleState(new Action(EnterWaitingCombo) , new Action(ExitWaitingCombo)));
            m_StateMachine.AddState(State.Collected, new SimpleState(new Action(EnterCollected), new Action(ExitCollected)));
            m_StateMachine.AddState(State.CollectedGold, new SimpleState(new Action(EnterCollectedGold), new Action(ExitCollectedGold)));
            m_StateMachine.AddState(State.Rotten, new SimpleState(new Action(EnterRotten), new Action(ExitRotten)));
        }
    }
    public void Setup(Vector3 pos, Ingredient ingrType, float scaleMod, float rotateMod) {
        Initialize();
        IngredientType = ingrType;
        // Sprite names are ING_, the enum name and a state suffix such as _N, _G, _R or _O.
        m_SpriteNameBase = "ING_" + ingrType.ToString();

        m_SprtIngredient.spriteName = m_SpriteNameBase + "_N";
        m_SprtIngredient.MakePixelPerfect();
        // The outline is generated only on the first Setup; later Setups just rename it to match
        // the new ingredient.
        if (m_SprtOutline == null) {
            CH_UIIngredientManager.GenerateOutline(m_SprtIngredient,
                                   m_SprtIngredient.name + "_Outline", out m_SprtOutline, out m_ComboTweener);
        }
        else {
        	m_SprtOutline.spriteName = m_SpriteNameBase + "_O";
        	m_SprtOutline.MakePixelPerfect();
        }
        
        transform.localRotation = Quaternion.Euler(0, 0, rotateMod);
        transform.localScale *= scaleMod;
        transform.localPosition = pos;
        // Every Setup ends in Waiting, whose enter handler needs the outline to exist.
        m_StateMachine.SwitchState(State.Waiting);
    }
    
    void OnEnable() {

    }
    
    void OnDisable() {
        // A disabled slot is parked at local x -500.
        transform.SetLocalX(-500);
    }

    public void Hide() {
        m_SprtIngredient.enabled = false;
        m_SprtOutline.enabled = false;
    }
    
    public void Show() {
        m_SprtIngredient.enabled = true;
        m_SprtOutline.enabled = true;
    }
    
    public void StartCombo() {
        m_StateMachine.SwitchState(State.WaitingCombo);
    }
    
    public void StopCombo() {
        m_StateMachine.SwitchState(State.Waiting);
    }

    public void StartCollected(bool isGold) {
        if (isGold) {
            m_StateMachine.SwitchState(State.CollectedGold);
        }
        else {
            m_StateMachine.SwitchState(State.Collected);
        }
    }

    public void StartRotten() {
        m_StateMachine.SwitchState(State.Rotten);
    }

    public void Reset() {
        m_StateMachine.SwitchState(State.Waiting);
    }

    #region StateMachine
    /// <summary>
    /// The ingredient and outline both fade to WaitingAlpha, 0.4 by default, to show the ingredient
    /// is still missing.
    /// </summary>
    void EnterWaiting() {
        m_SprtIngredient.spriteName = m_SpriteNameBase + "_N";
        m_SprtOutline.color = CH_UIIngredientManager.Instance.ClrOutlineStandard;
        m_SprtIngredient.alpha = WaitingAlpha;
        m_SprtOutline.alpha = WaitingAlpha;
    }

    void ExitWaiting() {

    }

    /// <summary>
    /// The outline takes the combo colour and its alpha tween starts; the ingredient stays faded.
    /// </summary>
    void EnterWaitingCombo() {
        m_SprtOutline.color = CH_UIIngredientManager.Instance.ClrOutlineCombo;
        m_SprtIngredient.alpha = WaitingAlpha;
        m_ComboTweener.Play(true);
    }

    /// <summary>
    /// Stopping the tween alone would leave the outline at whatever alpha it had reached, so it is
    /// set back to full.
    /// </summary>
    void ExitWaitingCombo() {
        m_ComboTweener.enabled = false;
        m_SprtOutline.alpha = 1;
    }

    void EnterCollected() {
        m_SprtIngredient.alpha = 1;
        m_SprtIngredient.spriteName = m_SpriteNameBase + "_N";
        m_SprtOutline.color = CH_UIIngredientManager.Instance.ClrOutlineStandard;
    }

    void ExitCollected() {

    }

    /// <summary>
    /// Same as Collected but with the _G sprite and the gold outline colour.
    /// </summary>
    void EnterCollectedGold() {
        m_SprtIngredient.alpha = 1;
        m_SprtIngredient.spriteName = m_SpriteNameBase + "_G";
        m_SprtOutline.color = CH_UIIngredientManager.Instance.ClrOutlineGold;
    }

    void ExitCollectedGold() {

    }
    
    /// <summary>
    /// Rotten hides the outline, and leaving Rotten shows it again.
    /// </summary>
    void EnterRotten() {
        m_SprtIngredient.alpha = 1;
        m_SprtIngredient.spriteName = m_SpriteNameBase + "_R";

        m_SprtOutline.enabled = false;
    }

    void ExitRotten() {
        m_SprtOutline.enabled = true;
    }
    #endregion
}
