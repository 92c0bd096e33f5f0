/*
 * Slides a gear-count badge in whenever CH_Controller reports a gear, ticks the number up, then
 * slides it back out after a second. The holder rests OffsetX left of its scene position, and the
 * component's enabled flag doubles as the visibility switch for the label and sprite.
 */
using UnityEngine;

public class CH_UIGearCount : MonoBehaviour {
    public float OffsetX;

    Transform m_Holder;
    UILabel m_LblAmount;
    UISprite m_SprtGear;
    Vector3 m_OriginalPos;

    void Awake() {
        m_Holder = transform.Find("Grp");
        m_LblAmount = m_Holder.FindChild("LblAmount").GetComponent<UILabel>();
        m_SprtGear = m_Holder.FindChild("SprtGear").GetComponent<UISprite>();
        m_OriginalPos = m_Holder.gameObject.transform.localPosition;

        m_Holder.gameObject.transform.localPosition = new Vector3(m_OriginalPos.x - OffsetX, m_OriginalPos.y,
                                                                    m_OriginalPos.z);
        CH_Controller.Instance.GearAddedEvent += HandleGearAdded;
        // Disabling here runs OnDisable, hiding the badge until the first gear arrives.
        enabled = false;
    }

    void OnEnable() {
        m_LblAmount.enabled = true;
        m_SprtGear.enabled = true;
    }

    void OnDisable() {
        m_LblAmount.enabled = false;
        m_SprtGear.enabled = false;
    }

    void HandleGearAdded() {
        enabled = true;
        // Shows one less than the collected total while sliding in; ArrivedStep1 then shows the
        // real total, so 5 gears reads 4, then 5.
        m_LblAmount.text = (CH_SessionDataLevel.GearsCollected -1).ToString();
        iTween.MoveTo(m_Holder.gameObject, iTween.Hash("x", m_OriginalPos.x, "islocal", true,
                                                        "time", 0.4f, "oncompletetarget", gameObject,
                                                        "oncomplete", "ArrivedStep1", "easetype", iTween.EaseType.easeOutBack));
    }

    void ArrivedStep1() {
        m_LblAmount.text = CH_SessionDataLevel.GearsCollected.ToString();
        WaitManager.Instance.WaitAndCall(1f, delegate {
            iTween.MoveTo(m_Holder.gameObject, iTween.Hash("x", m_OriginalPos.x - OffsetX, 
                                                            "islocal", true, "time", 0.2f, "oncompletetarget", gameObject, "oncomplete", "ArrivedStep2",
                                                            "easetype", iTween.EaseType.easeInExpo));
        }, false);
    }

    /// <summary>
    /// Reached only after the slide-out, so the badge hides once it is back at rest.
    /// </summary>
    void ArrivedStep2() {
    	enabled = false;
    }
}
