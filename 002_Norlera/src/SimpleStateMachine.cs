using System;
using System.Collections.Generic;


/// <summary>
/// A state machine that uses the Enter/Exit methods of its states to define behaviour
/// </summary>
public class SimpleStateMachine<TStateId> where TStateId : IComparable
{
    private Dictionary<TStateId, ISimpleState>  m_States;


    /// <summary>
    /// The active state that the machine is in (Readonly)
    /// </summary>
    public TStateId CurrentState { get; private set; }
    /// <summary>
    /// The state that was exited going in to the current state (Readonly)
    /// </summary>
    public TStateId PreviousState { get; private set; }


    public SimpleStateMachine()
    {
        m_States = new Dictionary<TStateId, ISimpleState>();
    }


    /// <summary>
    /// The initial state must already be added. Only its Enter runs, with no Exit.
    /// </summary>
    public void Initialize( TStateId initialState )
    {
        CurrentState = initialState;
        m_States[ CurrentState ].Enter();
    }


    /// <summary>
    /// Create a new state and add it to the machine
    /// </summary>
    public void AddState( TStateId stateId, ISimpleState state )
    {
        // Dictionary.Add throws on a duplicate stateId.
        m_States.Add( stateId, state );
    }


    public void SwitchState( TStateId targetState )
    {
        // Switching to the current state still runs its Exit, then its Enter.
        PreviousState = CurrentState;
        CurrentState = targetState;

        m_States[ PreviousState ].Exit();
        m_States[ CurrentState  ].Enter();
    }
}
