using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ED_ShockTile))]
public class ED_ShockTileTiming : MonoBehaviour 
{
	public float WarnDuration = 0.4f;       // How long to show the warn state before toggling

    public float[] ToggleWaitEntries;   // How long to wait before switching
    public float Delay;                 // Delay after starting sequence
    public bool StartOn = true;         // Start on or off

    ED_ShockTile m_ShockTile;           // Shock tile to control
    int m_TimingIndex;                  // Current index of toggle wait entries

    void Awake()
    {
        ED_Controller.Instance.ResetLevelEvent += ResetLevelHandler;
        ED_Controller.Instance.StartGameplayEvent += StartGameplayHandler;
        
        m_ShockTile = GetComponent<ED_ShockTile>();
    }

    /// <summary>
    /// Coroutine is started and stopped by name, so renaming this method silently breaks both
    /// StartGameplayHandler and ResetLevelHandler.
    /// </summary>
    IEnumerator ShockCycleCR()
    {
        // Wait before starting
        yield return new WaitForSeconds(Delay);

        // Loops until StopCoroutine("ShockCycleCR") on reset; each pass waits one entry of
        // ToggleWaitEntries, then toggles once.
        while (true)
        {
            // Handle the warn blinks

            if (!m_ShockTile.IsOn)
            {
                // If the shock tile is currently off, switch on depending on the warn duration
                yield return new WaitForSeconds(ToggleWaitEntries[m_TimingIndex] - WarnDuration);
                
                // Blink 2 times
                m_ShockTile.ShowWarn();
                // The four quarter waits add up to exactly WarnDuration, so with 2.0 wait and 0.4
                // warn the tile stays dark 1.6s, blinks 0.4s, then switches on at 2.0s.
                yield return new WaitForSeconds(WarnDuration / 4);
                m_ShockTile.HideWarn();
                yield return new WaitForSeconds(WarnDuration / 4);
                m_ShockTile.ShowWarn();
                yield return new WaitForSeconds(WarnDuration / 4);
                m_ShockTile.HideWarn();
                yield return new WaitForSeconds(WarnDuration / 4);
            }
            else
            {
                // If the shock tile is currently on, switch off after a delay
                yield return new WaitForSeconds(ToggleWaitEntries[m_TimingIndex]);
            }

            // Toggle
            m_ShockTile.Toggle();

            // Increment index
            m_TimingIndex++;
            // Entries wrap around, so the pattern repeats indefinitely; even-length arrays keep on
            // and off waits paired.
            if (m_TimingIndex >= ToggleWaitEntries.Length)
            {
                m_TimingIndex = 0;
            }
        }
    }

    /// <summary>
    /// Resets the level.
    /// </summary>
    void ResetLevelHandler()
    {
        // Stop coroutine and reinitialize variables
        StopCoroutine("ShockCycleCR");

        // Index restarts at zero so a replayed level follows the same timing from its first entry.
        m_TimingIndex = 0;
        if (StartOn)
        {
            m_ShockTile.On();
        }
        else
        {
            m_ShockTile.Off();
        }
    }

    /// <summary>
    /// Starting the gameplay.
    /// </summary>
    void StartGameplayHandler()
    {
        // Kick off the cycle
        if (ToggleWaitEntries.Length > 0)
        {
            // An empty ToggleWaitEntries never starts the cycle, leaving the tile in its StartOn
            // state.
            StartCoroutine("ShockCycleCR");
        }
    }
}
