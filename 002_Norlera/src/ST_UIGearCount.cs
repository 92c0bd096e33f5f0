/*
 * Animates a gear counter that slides in, ticks up by one and slides back out each time the
 * controller reports a gear added. Awake parks the Grp holder OffsetX to the left of its original
 * local position and disables the component. Enabling the component shows the label and sprite,
 * and disabling it hides them. The sequence runs from HandleGearAdded to ArrivedStep1 and then
 * ArrivedStep2, with the last two called as iTween completion callbacks.
 */
using UnityEngine;

public class ST_UIGearCount : MonoBehaviour 
{
    //Offset
    public float OffsetX;

    //Settings
    private Transform m_Holder;
    private UILabel m_LblAmount;
    private UISprite m_SprtGear;

    private Vector3 m_OriginalPos;

    private void Awake()
    {
        this.m_Holder = this.transform.Find("Grp");
        this.m_LblAmount = this.m_Holder.FindChild("LblAmount").GetComponent<UILabel>();
        this.m_SprtGear = this.m_Holder.FindChild("SprtGear").GetComponent<UISprite>();
        this.m_OriginalPos = this.m_Holder.transform.localPosition;

        //Off screen
        this.m_Holder.transform.localPosition = new Vector3( this.m_OriginalPos.x - this.OffsetX, this.m_OriginalPos.y, this.m_OriginalPos.z );

        ST_Controller.Instance.GearAddedEvent += this.HandleGearAdded;

        this.enabled = false;
    }

	
    private void OnEnable()
    {
        this.m_LblAmount.enabled = true;
        this.m_SprtGear.enabled = true;
    }
	
    private void OnDisable()
    {
        this.m_LblAmount.enabled = false;
        this.m_SprtGear.enabled = false;
    }

	
	//Custom event handlers
    private void HandleGearAdded()
    {
        this.enabled = true;

        //Set label
        this.m_LblAmount.text = (ST_SessionDataLevel.GearsCollected - 1).ToString();

        //Move
        iTween.MoveTo( 
            this.m_Holder.gameObject, 
            iTween.Hash( 
                "x", this.m_OriginalPos.x, 
                "islocal", true,
                "time", 0.4f,
                "oncompletetarget", this.gameObject,
                "oncomplete", "ArrivedStep1",
                "easetype", iTween.EaseType.easeOutBack 
                ) 
            ); 
    }

    /// <summary>
    /// Called by iTween through its method-name string, so renaming this or ArrivedStep2 breaks the
    /// sequence.
    /// </summary>
    private void ArrivedStep1()
    {
        //Change label
        this.m_LblAmount.text = ST_SessionDataLevel.GearsCollected.ToString();
        //Wait and go
        WaitManager.Instance.WaitAndCall( 1f, delegate () {
            //Move
            iTween.MoveTo( 
                this.m_Holder.gameObject, 
                iTween.Hash( 
                    "x", this.m_OriginalPos.x - this.OffsetX, 
                    "islocal", true,
                    "time", 0.2f,
                    "oncompletetarget", this.gameObject,
                    "oncomplete", "ArrivedStep2",
                    "easetype", iTween.EaseType.easeInExpo 
                    ) 
                ); 
        });
    }

    private void ArrivedStep2()
    {
        // Disabling hides the label and sprite until the next gear arrives.
        this.enabled = false;
    }
}
