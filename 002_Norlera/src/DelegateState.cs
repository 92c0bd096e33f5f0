using System;

/// <summary>
/// A generic state using Action delegates
/// </summary>
public class DelegateState : IState
{
    private Action                          m_Enter;
    private Action                          m_Execute;
    private Action                          m_Exit;


    /// <summary>
    /// Instantiate a state with a delegate method for entering, executing and exiting state.
    /// </summary>
    public DelegateState( Action enter, Action execute, Action exit )
    {
        // All three delegates are called without a null check. Pass an empty lambda for a phase
        // with no work.
        m_Enter = enter;
        m_Execute = execute;
        m_Exit = exit;
    }


    public void Enter()
    {
        m_Enter();
    }


    public void Execute()
    {
        m_Execute();
    }


    public void Exit()
    {
        m_Exit();
    }
}
