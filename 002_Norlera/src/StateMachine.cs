using System;
using System.Collections.Generic;


/// <summary>
/// A (stateful) state machine that will use three delegates (Enter/Execute/Exit) to define behaviour
/// </summary>
public class StateMachine<TStateId, TTrigger> where TStateId : IComparable
                                              where TTrigger : IComparable
{
    private Dictionary<TStateId, IState>                                m_States;
    private Dictionary<TTrigger, List<Transition>>                      m_Transitions;

    /// <summary>
    /// The active state that the machine is in (Readonly)
    /// </summary>
    public TStateId CurrentState { get; private set; }
    /// <summary>
    /// The state that was exited going in to the current state (Readonly)
    /// </summary>
    public TStateId PreviousState { get; private set; }


    public StateMachine()
    {
        m_States = new Dictionary<TStateId, IState>();
        m_Transitions = new Dictionary<TTrigger, List<Transition>>();
    }


    /// <summary>
    /// The initial state must already be added. Only its Enter runs.
    /// </summary>
    public void Initialize( TStateId initialState )
    {
        CurrentState = initialState;
        m_States[ CurrentState ].Enter();
    }


    /// <summary>
    /// Create a new state and add it to the machine
    /// </summary>
    public void AddState( TStateId stateId, IState state )
    {
        m_States.Add( stateId, state );
    }


    /// <summary>
    /// Creates a new transition when a trigger is pulled from multiple states
    /// </summary>
    public void AddTransition( TTrigger trigger, TStateId[] fromStates, TStateId toState )
    {
        foreach( TStateId state in fromStates ) {
            AddTransition( trigger, state, toState );
        }
    }


    /// <summary>
    /// Creates a new transition when a trigger is pulled
    /// </summary>
    public void AddTransition( TTrigger trigger, TStateId fromState, TStateId toState )
    {
        // Transitions are grouped by trigger, and each list is scanned in insertion order.
        if( m_Transitions.ContainsKey( trigger ) == false ) {
            m_Transitions[ trigger ] = new List<Transition>();
        }

        Transition newTransition;
        newTransition.from = fromState;
        newTransition.to = toState;
        // Duplicates are kept, and Trigger uses the first one added for a given from-state.
        m_Transitions[ trigger ].Add( newTransition );
    }


    /// <summary>
    /// Runs the event loop for the currently active state
    /// </summary>
    public void Update()
    {
        DebugUtils.Assert( m_States[ CurrentState ] != null, "State Machine: Execute called on null" );

        m_States[ CurrentState ].Execute();
    }


    /// <summary>
    /// Check a state to see if it has the requested trigger
    /// </summary>
    /// <param name="trigger">Trigger.</param>
    /// <param name="state">State.</param>
    public bool TriggerAllowedOnState( TTrigger trigger, TStateId state )
    {
        // Throws KeyNotFoundException for a trigger that never had a transition added.
        foreach( Transition transition in m_Transitions[ trigger ] ) {
            if( transition.from.Equals( state ) ) {
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// Pull the requested Trigger.  The first transition from the current state is run by <see cref="ExecuteTransition"/>
    /// </summary>
    public void Trigger( TTrigger trigger )
    {
        // Only the first transition from the current state runs. A trigger with no match for that
        // state does nothing.
        foreach( Transition transition in m_Transitions[ trigger ] ) {
            if( transition.from.Equals( CurrentState ) ) {
                ExecuteTransition( transition );
                break;
            }
        }
    }


    private void ExecuteTransition( Transition transition )
    {
        // State ids change before Exit runs, so during Exit CurrentState already holds the target.
        PreviousState = CurrentState;
        CurrentState = transition.to;

        m_States[ PreviousState ].Exit();
        m_States[ CurrentState  ].Enter();
    }


    /// <summary>
    /// Sidesteps the transition mapping, and allows one to force a switch while still triggering each state's Exit and Enter methods.
    /// </summary>
    public void SwitchState( TStateId targetState )
    {
        // Transition is a struct, so both fields must be set before it is passed on.
        Transition transition;
        transition.from = CurrentState;
        transition.to = targetState;
        
        ExecuteTransition( transition );
    }


    public struct Transition
    {
        public TStateId from;
        public TStateId to;
    }
}
