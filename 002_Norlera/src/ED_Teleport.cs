using UnityEngine;
using System.Collections;

public class ED_Teleport : MonoBehaviour 
{
    public const float FreezeTime = 0.3f;       // The time it takes to freeze Edison
    public const float Timeout = 2.0f;          // Time it takes before a teleport can be re-activated after entry
    const float YOffset = 0.9f;                 // Offset of teleport Y Pos from target spawn Y Pos

    public ED_Teleport Target;                  // Target teleport

    [HideInInspector]                           // Hide this variable from the inspector
    public bool FilterNextEnter = false;        // Used to filter out subsequent Enter calls from collider

    /// <summary>
    /// A fixed offset is enough because teleports are assumed not to move.
    /// </summary>
    Vector3 m_Offset;                           // Is just set once, since teleports don't move
    
    ParticleSystem m_PSIdle;
    ParticleSystem m_PSTeleporting;

    void Awake()
	{
        // Reset
        ED_Controller.Instance.ResetLevelEvent += ResetLevelHandler;
        
        // Get vector to add to target teleport's position
        m_Offset = new Vector3(0, YOffset, 0);
        FilterNextEnter = false;

        // Get fx references
        m_PSIdle = transform.FindChild("PSIdle").particleSystem;
        m_PSTeleporting = transform.FindChild("PSTeleporting").particleSystem;
	}

    void OnTriggerStay(Collider other)
    {
        // TeleportStay must return true for the jump to happen; FilterNextEnter blocks re-firing
        // during the Timeout.
        if (!FilterNextEnter && other.tag == "Body" && ED_Controller.Instance.TeleportStay(this))
        {
            PlayTeleportFX(1.0f);
            m_PSIdle.Stop(true);

            FilterNextEnter = true;
            // Both ends are locked for Timeout seconds, so arriving at Target does not send the
            // player straight back.
            StartCoroutine(TeleportTimeoutCR());
            // Target must be assigned; a null Target throws here after the effect has already
            // begun.
            Target.TargetSpawn();
        }
    }

    public void TargetSpawn()
    {
        m_PSIdle.Stop(true);
        
        FilterNextEnter = true;
        StartCoroutine(TeleportTimeoutCR());
    }

    public void PlayTeleportFX(float pitch)
    {
        // Play sound & fx
        ED_AudioManager.Instance.Teleport.AS.pitch = pitch;
        ED_AudioManager.Instance.Teleport.AS.Play();

        // Play teleporting FX
        m_PSTeleporting.Play(true);
        // Started by name so the reset can stop it by name; the effect stops after the system's
        // own duration.
        StartCoroutine("TeleportFxCR", m_PSTeleporting.duration);
    }

    IEnumerator TeleportTimeoutCR()
    {
        yield return new WaitForSeconds(Timeout);
        FilterNextEnter = false;
        m_PSIdle.Play(true);
    }

    IEnumerator TeleportFxCR(float duration)
    {
        yield return new WaitForSeconds(duration);
        m_PSTeleporting.Stop(true);
    }

    public Vector3 TargetPos()
    {
        // Spawn point sits YOffset above the target teleport's origin.
        return Target.transform.position + m_Offset;
    }

    void ResetLevelHandler()
    {
        // TeleportTimeoutCR is started by reference and is not stopped here, so a pending timeout
        // can still fire after reset.
        StopCoroutine("TeleportFxCR");
        FilterNextEnter = false;
        m_PSIdle.Play(true);
    }
}
