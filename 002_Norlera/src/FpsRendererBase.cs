/*
 * Draws the HudFps reading as an IMGUI label, first in black shifted one pixel right and down as a
 * shadow, then in the FPS colour on top; the rect is computed once in Start.
 */
using UnityEngine;

[RequireComponent(typeof(HudFps))]
[AddComponentMenu("Custom/Debug/FpsRendererBase")]
public class FpsRendererBase : MonoBehaviour
{
    private HudFps m_Fps;
    private Rect m_StartRect;
    
    void Start() {
        m_Fps = GetComponent<HudFps>();
        m_StartRect = Utils.RectCentered(100, 40, -1, 5);
    }

    void OnGUI() {
        GUI.color = Color.black; GUI.Label(new Rect(m_StartRect.x+1, m_StartRect.y+1, m_StartRect.width, m_StartRect.height), string.Format("{0} FPS", m_Fps.FormattedFps));
        GUI.color = m_Fps.FpsColor; GUI.Label(m_StartRect, string.Format("{0} FPS", m_Fps.FormattedFps));
    }
}
