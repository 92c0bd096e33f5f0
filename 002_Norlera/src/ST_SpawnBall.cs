using UnityEngine;
using System.Collections;

/// <summary>
/// Respawn card. A yellow ball touching it respawns the ball of BallType at SpawnPosition. The card
/// is off while that ball is on screen.
/// </summary>
public class ST_SpawnBall : MonoBehaviour
{
    /// <summary>
    /// Every ST_SpawnBall has a unique ball type. (tag type)
    /// </summary>
    public ST_PoolManager.ST_PoolTypeBalls BallType;
    /// <summary>
    /// Position to respawn at
    /// </summary>
    public Transform SpawnPosition;
    /// <summary>
    /// Main card - the active card gameobject
    /// </summary>
    public GameObject MainCard;
    /// <summary>
    /// Secondary card - the inactive card gameobject
    /// </summary>
    public GameObject UsedCard;

    /// <summary>
    /// TO be able to toggle a color id necessary.
    /// </summary>
    private ST_ColorToggle m_ColorToggle;

    private DualTrigger m_DualTrigger;

    private bool m_RespawnWaiting;

    void Awake()
    {
        m_ColorToggle = GetComponent<ST_ColorToggle>();
        m_ColorToggle.Target = GetComponentInChildren<Renderer>();
        m_DualTrigger = GetComponent<DualTrigger>();
        m_DualTrigger.EnterEvent += HandleDtEnterEvent;
        m_DualTrigger.ExitEvent += HandleDtExitEvent;
    }

    /// <summary>
    /// Static cache shared by all spawn cards, indexed by BallType's numeric value, so each type is
    /// looked up once. Unity's == also treats a destroyed ball as null, so the lookup repeats after
    /// a scene change.
    /// </summary>
    private static ST_BallController[] Balls = new ST_BallController[3];
    /// <summary>
    /// Get the ball of the type this respawn is, and register for
    /// events of the ball
    /// </summary>
    void Start()
    {
        ST_BallController ball = Balls[(int)BallType];
        if (ball == null)
        {
            ball = ST_Controller.Instance.BallManager.GetBall(BallType);
            Balls[(int)BallType] = ball;
        }

        ball.VisibleSender.BecameVisibleEvent += DeActivateCard;
        ball.VisibleSender.BecameInvisibleEvent += ActivateCard;

        // ball dead, reactivate card.
        ball.BallDeadEvent += ActivateCard;
    }

    private void HandleDtEnterEvent(Collider other)
    {
        Transform parent = other.transform.parent;
        // only yellow
        if (parent.GetComponent<ST_BallType>().BallType == ST_PoolManager.ST_PoolTypeBalls.YellowBall)
        {
            // Blocks ActivateCard and DeActivateCard during the 0.5 second delay, so visibility
            // changes caused by the respawn don't swap the cards early.
            m_RespawnWaiting = true;
            // Stops repeat respawns until the card is activated again.
            m_DualTrigger.enabled = false;
            Balls[(int)BallType].Respawn(SpawnPosition.position);
            m_ColorToggle.SetColorToAlt(true);
            // delay wait
            StartCoroutine(WaitAndStopVisualCR());
        }
    }

    private IEnumerator WaitAndStopVisualCR()
    {
        yield return new WaitForSeconds(0.5f);
        m_RespawnWaiting = false;
        m_ColorToggle.SetColorToAlt(false);
        MainCard.SetActive(false);
        UsedCard.SetActive(true);
    }

    private void HandleDtExitEvent(Collider other)
    {
    }

    private void ActivateCard()
    {
        // The Unity bool test skips this when the trigger component has been destroyed but ball
        // events still reach this card.
        if (!m_RespawnWaiting && m_DualTrigger)
        {
            m_DualTrigger.enabled = true;
            MainCard.SetActive(true);
            UsedCard.SetActive(false);
        }
    }

    /// <summary>
    /// Runs while the ball is on screen. ActivateCard brings the card back when the ball leaves
    /// view or dies.
    /// </summary>
    private void DeActivateCard()
    {
        if (!m_RespawnWaiting && m_DualTrigger)
        {
            m_DualTrigger.enabled = false;
            MainCard.SetActive(false);
            UsedCard.SetActive(true);
        }
        
    }
}
