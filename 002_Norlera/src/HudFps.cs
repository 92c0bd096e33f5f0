/*
 * Measures frame rate by adding timeScale divided by deltaTime each frame and counting frames.
 * Every Frequency seconds the coroutine divides the sum by the count, formats the result and picks
 * a colour, then resets both counters. Readers get the text and colour from the last interval.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Custom/Debug/HudFps")]
public class HudFps : MonoBehaviour {
    public float Frequency = 0.5f;
    public int Decimals = 1;
    public float TargetFps = 30.0f;
    public float MinFps = 16.0f;

    float m_Accum = 0; 
    int m_Frames = 0;
    Color m_Color = Color.white;
    string m_StrFps = string.Empty;

    public string FormattedFps { get { return m_StrFps; } }
    public Color FpsColor { get { return m_Color; } }

    void Start() {
        StartCoroutine(FPS());
    }

    void Update() {
        m_Accum += UnityEngine.Time.timeScale / UnityEngine.Time.deltaTime; ++m_Frames;
    }

    IEnumerator FPS() {
        while (true) {
            // Update the FPS
            float fps = m_Accum / m_Frames;
            m_StrFps = fps.ToString("f"+Mathf.Clamp(Decimals, 0, 10));

            // With a target of 30 and a minimum of 16, a rate of 30 or more is green, 20 is
            // yellow, and 16 or less is red.
            m_Color = (fps >= TargetFps) ? Color.green : ((fps > MinFps) ? Color.yellow : Color.red);
            
            m_Accum = 0.0F;
            m_Frames = 0;

            yield return new WaitForSeconds(Frequency);
        }
    }
}
