/*
 * Holds the victory screen's sound clips and initialises each on this object in Awake. Instance
 * finds the component in the scene on first use, or again once the cached one is destroyed, and
 * OnDestroy clears that cache.
 */
using UnityEngine;

[AddComponentMenu("Custom/BE/AudioManager")]
public class VictoryAudioManager : MonoBehaviour {

    #region INSPECTOR

    public AudioData VictoryMusic;
    public AudioData NewStarIn;
    public AudioData NewStarOut;
    public AudioData Woosh;
    public AudioData Chimes;

    #endregion

    private static VictoryAudioManager m_Instance;
    public static VictoryAudioManager Instance {
        get {
            if (!m_Instance) {
                m_Instance = FindObjectOfType(typeof(VictoryAudioManager)) as VictoryAudioManager;
            }
            return m_Instance;
        }
    }

    void OnDestroy() {
        Destroy(m_Instance);
        m_Instance = null;
    }

	// Use this for initialization
	void Awake () {
        VictoryMusic.Init(gameObject);
        NewStarIn.Init(gameObject);
        NewStarOut.Init(gameObject);
        Woosh.Init(gameObject);
        Chimes.Init(gameObject);
	}
}
