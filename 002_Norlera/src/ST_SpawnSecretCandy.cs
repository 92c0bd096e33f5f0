/*
 * Handles a hidden spot. When a yellow ball enters, it records the find, checks the hidden-place
 * achievement, scatters pooled physics candy in a ring around a child named SecretCandy, and may
 * drop a gear. It then plays a sound and deactivates itself.
 */
using UnityEngine;

public class ST_SpawnSecretCandy : MonoBehaviour
{
    private Transform m_SpawnPos;
    /// <summary>
    /// Amount of candy to spawn when ball enter trigger
    /// </summary>
    [Range(1, 10)]
    public int Amount = 5;
    /// <summary>
    /// Radius distance to spawn the pickups from the center.
    /// </summary>
    [Range(3.0f, 15.0f)]
    public float SpawnRadius = 5.0f;
    /// <summary>
    /// Percentage chance that a gear will spawn.
    /// </summary>
    [Range(0.0f, 1.0f)]
    public float GearChance = 0.50f;

	void Awake ()
    {
        m_SpawnPos = transform.FindChild("SecretCandy");
	}

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "ST_Ball")
        {
            // Only the tag is checked first; the collider's parent must carry ST_BallType, or this
            // line throws.
            if (other.transform.parent.GetComponent<ST_BallType>().BallType == ST_PoolManager.ST_PoolTypeBalls.YellowBall)
            {
                ST_SessionDataLevel.NumHiddenPlacesFound++;
                DataController.Instance.GameData.StompController.CheckRealtimeAchievement(Norlera.Controller.AchievementId.ST_Hidden);
                // get physics candy
                var gos = ST_PoolManager.Instance.FetchPhysicsCandy(Amount);
                // Each candy is placed at SpawnRadius on a circle, starting straight forward.
                // After each candy the offset turns by 360/Amount degrees around Y. With Amount 5
                // and radius 5, the candies sit 5 units out at 0, 72, 144, 216 and 288 degrees.
                Vector3 dist = Vector3.forward * SpawnRadius;
                Quaternion rotVector = Quaternion.Euler(0, 360.0f / (float)Amount, 0);
                // set active and position
                foreach (var item in gos)
                {
                    item.transform.position = m_SpawnPos.position + dist;
                    // The integer overload of Random.Range excludes its upper bound, so each axis
                    // gets a whole number from -360 to 359.
                    item.rigidbody.angularVelocity = new Vector3(
                        (float)Random.Range(-360, 360),
                        (float)Random.Range(-360, 360),                        
                        (float)Random.Range(-360, 360)
                        );
                    dist = rotVector * dist;
                }
                // check to spawn gear too
                if (Random.Range(0.0f, 1.0f) < GearChance)
                {
                    // Reached when the random value falls below GearChance, so a GearChance of 0
                    // never spawns a gear. A single gear appears at the ring's center.
                    var startGear = ST_PoolManager.Instance.FetchGear();
                    startGear.transform.position = m_SpawnPos.position;
                    startGear.transform.rotation = Quaternion.Euler(90, 0, 0);
                    startGear.rigidbody.angularVelocity = new Vector3(  
                        100,                        
                        10000,
                        -100
                        );
                }
                // audio
                ST_AudioManager.Instance.SecretFound.AS.Play();
                // Deactivating the object stops further trigger calls, so the spot pays out once
                // while it stays inactive.
                this.gameObject.SetActive(false);
            }
        }
    }
}
