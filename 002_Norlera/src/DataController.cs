/*
 * Provides a single, scene-persistent owner for the game's GameDataController and collects debug
 * text in a string buffer. The static Instance accessor finds the component in the scene, or
 * creates it. Awake then either wipes every PlayerPrefs entry, when the reset flag is set, or
 * keeps the object across scene loads, builds GameData and raises IsReady.
 */
using UnityEngine;
using System.Text;
using Norlera.Controller;

public class DataController : MonoBehaviour 
{
    public bool DEBUG_DataReset = false;

    [HideInInspector]
    public GameDataController GameData;

    [HideInInspector]
    public bool IsReady;

    private static DataController m_Instance;

    /// <summary>
    /// LogOutput returns the whole buffer, with one line for each Log call, because Log appends a
    /// newline after every message.
    /// </summary>
    private StringBuilder m_DebugLog = new StringBuilder();
    public string LogOutput { get { return m_DebugLog.ToString(); } }
    public void Log(string msg)
    {
        m_DebugLog.Append(msg + "\n");
    }

    public static DataController Instance
    {
        get
        {
            // Same lazy lookup as the logger: search the scene first, then create a named
            // GameObject carrying this component.
            if (!m_Instance)
            {
                m_Instance = FindObjectOfType(typeof(DataController)) as DataController;

                if (!m_Instance)
                {
                    GameObject obj = new GameObject();
                    obj.name = "DataController";
                    m_Instance = obj.AddComponent(typeof(DataController)) as DataController;
                }
            }
            return m_Instance;
        }
    }

    public void Create()
    {
    }

    // Use this for initialization
    void Awake() 
    {
        // In reset mode GameData stays null and IsReady stays false. That instance only clears
        // stored preferences and is not kept across loads.
        if (DEBUG_DataReset)
        {
            PlayerPrefs.DeleteAll();
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            GameData = new GameDataController();
            IsReady = true;
        }


    }

    void OnApplicationQuit()
    {
    }
}
