/*
 * Holds the menu's sound clips and initialises each AudioData on this object in Awake; Instance
 * finds the component in the scene on first use. On Start the global listener volume is set to
 * full or muted from the audio preference, but only when the game data and its account controller
 * exist.
 */
using UnityEngine;

public class MenuAudioManager : MonoBehaviour {

    #region INSPECTOR

    public AudioData Music;
    public AudioData Select;
    public AudioData Return;
    public AudioData BtnClick;
    public AudioData BtnRelease;


    #endregion

    private static MenuAudioManager m_Instance;
    public static MenuAudioManager Instance {
        get {
            if (!m_Instance) {
                m_Instance = FindObjectOfType(typeof(MenuAudioManager)) as MenuAudioManager;
            }
            return m_Instance;
        }
    }

    /// <summary>
    /// Clearing the static reference makes the next Instance read search the scene again.
    /// </summary>
    void OnDestroy() {
        Destroy(m_Instance);
        m_Instance = null;
    }

    void Awake () {
        Music.Init(gameObject);
        Select.Init(gameObject);
        Return.Init(gameObject);
        BtnClick.Init(gameObject);
        BtnRelease.Init(gameObject);
    }

    void Start()
    {
        if (DataController.Instance.GameData != null && DataController.Instance.GameData.AccountGlobalController != null)
        {
            AudioListener.volume = AudioPreferences.Instance.AudioEnabled ? 1 : 0;
        }
    }
}
