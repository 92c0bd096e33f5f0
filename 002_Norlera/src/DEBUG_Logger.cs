/*
 * Keeps the most recent log messages in a bounded queue and draws each one as a label in Unity's
 * immediate-mode GUI on every OnGUI pass. A static accessor finds the component in the scene, or
 * creates one, when it is first needed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DEBUG_Logger : MonoBehaviour 
{
    public int MaxLines = 5;

    #region Singleton
    /// <summary>
    /// Created in Awake, so Log and OnGUI rely on Awake having run first.
    /// </summary>
    private Queue<string> m_LogQueue;

    private static DEBUG_Logger m_Instance;
    public static DEBUG_Logger Instance
    {
        get
        {
            if (!m_Instance)
            {
                // The first access searches the loaded scene. A new GameObject carrying the
                // component is created only when none is found.
                m_Instance = FindObjectOfType(typeof(DEBUG_Logger)) as DEBUG_Logger;

                if (!m_Instance)
                {
                    GameObject obj = new GameObject();
                    obj.name = "DEBUG_Logger";
                    m_Instance = obj.AddComponent(typeof(DEBUG_Logger)) as DEBUG_Logger;
                }
            }
            return m_Instance;
        }
    }

    void OnDestroy()
    {
        // Clearing the static reference makes the next Instance access search or create again.
        Destroy(m_Instance);
        m_Instance = null;
    }
    #endregion

    void Awake()
    {
        m_LogQueue = new Queue<string>();
    }

    public void Log(string msg)
    {
        m_LogQueue.Enqueue(msg);

        // The newest message goes in first and the oldest comes out after. With MaxLines 5, the
        // sixth call drops the first message, so at most MaxLines lines are drawn.
        if (m_LogQueue.Count > MaxLines)
        {
            m_LogQueue.Dequeue();
        }
    }

    void OnGUI()
    {
        foreach (string msg in m_LogQueue)
        {
            GUILayout.Label(msg);
        }
    }
}
