/*
 * Runs the registered actions once per Update call, in ascending priority order, with one action
 * per priority; removals are queued and applied at the start of the next Update. For example,
 * priorities 5, -2 and 10 run as -2, 5, 10.
 */
using System;
using System.Collections.Generic;

public class UpdateHandler
{
    private SortedDictionary<short, Action> m_Handlers;
    private List<short> m_RemoveList;

    public UpdateHandler()
    {
        m_Handlers = new SortedDictionary<short, Action>();
        m_RemoveList = new List<short>();
    }

    public void SetHandler(short priority, Action handler)
    {
        if (m_Handlers.ContainsKey(priority))
        {
            m_Handlers[priority] = handler;
        }
        else
        {
            m_Handlers.Add(priority, handler);
        }
    }

    public void RemoveHandler(short priority)
    {
        if (m_Handlers.ContainsKey(priority))
        {
            // A queued key is still removed at the next Update, even if SetHandler assigned it
            // again in the meantime.
            m_RemoveList.Add(priority);
        }
    }

    public void ClearHandlers()
    {
        foreach (short priority in m_Handlers.Keys)
        {
            RemoveHandler(priority);
        }
    }

    public void Update()
    {
        // Quita los requeridos a quitar
        foreach (short priority in m_RemoveList)
        {
            m_Handlers.Remove(priority);
        }

        // Limpia la lista
        m_RemoveList.Clear();

        // Actualiza todos los métodos suscritos
        foreach (Action action in new List<Action>(m_Handlers.Values))
        {
            // The loop runs over a copy of the values, so handlers may call SetHandler or
            // RemoveHandler mid-pass.
            action();
        }
    }
}
