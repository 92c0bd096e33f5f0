/*
 * Shows a tip screen when a ball of the chosen type enters the trigger, and can also unlock
 * jumping for the main ball. The collider is switched off after a hit, so the tip fires once until
 * the component is enabled again.
 */
using UnityEngine;

public class ST_TipTrigger : MonoBehaviour 
{
    public TriggerUpwards Trigger;
    public GameObject TipScreen;
    public bool EnableJump;
    public ST_PoolManager.ST_PoolTypeBalls TriggeredBy = ST_PoolManager.ST_PoolTypeBalls.YellowBall;

    //UnityEngine functions

    private void Awake()
    {
        this.Trigger.OnTriggerEnterEvent += this.TriggerEnterHandler;
    }

    //Custom event handlers
    private void TriggerEnterHandler(object sender, Collider other)
    {
        // The ball type is read from the collider's parent, so the ball's collider must sit under
        // the object that holds ST_BallType.
        if (other.tag == "ST_Ball" && other.transform.parent.GetComponent<ST_BallType>().BallType == this.TriggeredBy)
        {
            if (this.EnableJump)
            {
                ST_Controller.Instance.MainBall.CanJump = true;
            }
            this.TipScreen.SetActive(true);
            ST_Controller.Instance.TipClosedEvent += delegate(){
                    this.TipScreen.SetActive(false);
            };
            ST_Controller.Instance.StartTip();
            this.Trigger.collider.enabled = false;
        }
    }

    private void OnEnable()
    {
        this.Trigger.collider.enabled = true;
    }

    private void OnDisable()
    {
        this.Trigger.collider.enabled = false;
    }
}
