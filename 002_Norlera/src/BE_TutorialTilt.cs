/*
 * Runs the tilt tutorial. Awake saves gravity, turns it off and sets Twiggy to start the tilt
 * tutorial after waking. Twiggy's body reaching the right trigger switches the prompt to tilt left
 * and mirrors its icon. Reaching the left trigger starts the missions, restores gravity and hides
 * this object.
 */
using UnityEngine;

[RequireComponent(typeof(EasyTween))]
public class BE_TutorialTilt : MonoBehaviour 
{
    public TriggerUpwards TiltTriggerRight;
    public TriggerUpwards TiltTriggerLeft;

    UILocalize m_LclDirection;
    UITexture m_TexTilt;
    Vector3 m_PrevGravity;

	void Awake()
	{
        m_PrevGravity = Physics.gravity;
        Physics.gravity = Vector3.zero;
        BE_Twiggy.Instance.TriggerAfterWakeup = BE_Twiggy.Trigger.StartTutorialTilt;

        m_LclDirection = GetComponentInChildren<UILocalize>();
        m_TexTilt = GetComponentInChildren<UITexture>();
        TiltTriggerRight.OnTriggerEnterEvent += (object sender, Collider collider) => 
        {
            // Only colliders tagged Body count as Twiggy reaching the trigger.
            if(collider.tag == "Body")
            {
                // Turning off the collider makes this side fire only once.
                TiltTriggerRight.collider.enabled = false;
                BE_Twiggy.Instance.IsTutorialTiltRight = false;
                m_LclDirection.key = "BE_TiltLeft";
                m_LclDirection.Localize();
                Vector3 steerScale = m_TexTilt.transform.localScale;
                // Negating x mirrors the icon to point the other way.
                m_TexTilt.transform.localScale = new Vector3(steerScale.x * -1, steerScale.y, steerScale.z);
            }
        };

        TiltTriggerLeft.OnTriggerEnterEvent += (object sender, Collider collider) => 
        {
            if(collider.tag == "Body")
            {
                TiltTriggerLeft.collider.enabled = false;
                BE_TutorialManager.Instance.StartMissions();

                Physics.gravity = m_PrevGravity;
                gameObject.SetActive(false);
            }
        };
	}

    void OnDestroy()
    {
        // Puts gravity back if the object is destroyed before the left trigger restores it.
        if(m_PrevGravity != Vector3.zero)
            Physics.gravity = m_PrevGravity;
    }
}
