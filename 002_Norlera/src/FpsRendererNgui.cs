/*
 * Copies the HudFps text and colour into an NGUI label every frame; m_Fps comes from Start, which
 * Unity runs before the first Update.
 */
using UnityEngine;

[AddComponentMenu("Custom/Debug/FpsRendererNgui")]
[RequireComponent(typeof(HudFps))]
public class FpsRendererNgui : MonoBehaviour
{
    #region INSPECTOR

    public UILabel LabelFps;
    #endregion

    private HudFps m_Fps;

    #region UNITY_CALLS

    void Awake() {
        
    }

    void Start() {
        m_Fps = GetComponent<HudFps>();
    }

    void Update() {

        LabelFps.color = m_Fps.FpsColor;
        LabelFps.text = m_Fps.FormattedFps;
    }
    #endregion
}
