using System;

/// <summary>
/// A generic state using Action delegates
/// </summary>
public class SimpleState : ISimpleState
{
    private Action                          m_Enter;
    private Action                          m_Exit;


    /// <summary>
    /// Instantiate a state with a delegate method for entering and exiting state.
    /// </summary>
    public SimpleState( Action enter, Action exit )
    {
        // Both delegates are called without a null check, so each must be non-null.
        m_Enter = enter;
        m_Exit = exit;
    }


    public void Enter()
    {
        m_Enter();
    }


    public void Exit()
    {
        m_Exit();
    }
}
