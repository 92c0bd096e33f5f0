using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Higher level control for object pooling system.
/// </summary>
public class ST_PoolManager : MonoBehaviour
{
    /// <summary>
    /// Type of ball.
    /// </summary>
    public enum ST_PoolTypeBalls
    {
        /// <summary>
        /// ST_SpawnBall uses these numeric values as array indexes, so their order matters.
        /// </summary>
        BlueBall,
        RedBall,
        GreenBall,
        YellowBall
    }

    /// <summary>
    /// Particle type
    /// </summary>
    public enum ST_PoolTypeParticles
    {
        BallDeath,
        BallSpawn,
        BallStomp,
        CandyNormal,
        CandyBig
    }

    public PoolData BlueBall;
    public PoolData RedBall;
    public PoolData GreenBall;

    public PoolData BallDeath;
    public PoolData BallSpawn;
    public PoolData BallStomp;

    public PoolData CandyNormal;
    public PoolData CandyBig;

    /// <summary>
    /// Last index taken of PhysicsCandy prefab.
    /// </summary>
    private int m_PhysicsCandyIndex;
    public PoolData[] PhysicsCandy;

    public PoolData Gear;

    /// <summary>
    /// YellowBall gets no entry, so FetchBall returns null for it.
    /// </summary>
    private Dictionary<ST_PoolTypeBalls, PoolData> m_PoolDictBalls = 
        new Dictionary<ST_PoolTypeBalls, PoolData>();
    private Dictionary<ST_PoolTypeParticles, PoolData> m_PoolDictParticles =
        new Dictionary<ST_PoolTypeParticles, PoolData>();

    // singleton
    private static ST_PoolManager m_Instance;
    public static ST_PoolManager Instance
    {
        get
        {
            // Unity's bool test also treats a destroyed instance as missing, so a new lookup runs
            // after a scene change.
            if (!m_Instance)
                m_Instance = FindObjectOfType(typeof(ST_PoolManager)) as ST_PoolManager;
            return m_Instance;
        }
    }

    void OnDestroy()
    {
        Destroy(m_Instance);
        // Clearing the static lets the next scene's manager be found.
        m_Instance = null;
    }

    void Awake()
    {
        m_PhysicsCandyIndex = 0;

        m_PoolDictBalls.Add(ST_PoolTypeBalls.BlueBall, BlueBall);
        m_PoolDictBalls.Add(ST_PoolTypeBalls.RedBall, RedBall);
        m_PoolDictBalls.Add(ST_PoolTypeBalls.GreenBall, GreenBall);
        // Init all balls.
        foreach (var item in m_PoolDictBalls)
        {
            // Every pool is initialized with this transform as parent before any Fetch call.
            item.Value.Init(transform);
        }

        m_PoolDictParticles.Add(ST_PoolTypeParticles.BallDeath, BallDeath);
        m_PoolDictParticles.Add(ST_PoolTypeParticles.BallSpawn, BallSpawn);
        m_PoolDictParticles.Add(ST_PoolTypeParticles.BallStomp, BallStomp);
        m_PoolDictParticles.Add(ST_PoolTypeParticles.CandyNormal, CandyNormal);
        m_PoolDictParticles.Add(ST_PoolTypeParticles.CandyBig, CandyBig);
        // init all particle systems.
        foreach (var item in m_PoolDictParticles)
        {
            item.Value.Init(transform);
        }
        // candy
        foreach (var item in PhysicsCandy)
        {
            item.Init(transform);
        }

        // gear
        Gear.Init(transform);
    }

    /// <summary>
    /// Get a particle system from pool based on id. Don't forget to set the desired position
    /// you want your particle system to pop in.
    /// </summary>
    /// <param name="id"><see cref="ST_PoolManager.ST_PoolTypeParticles"/> type.</param>
    /// <returns>Particle system</returns>
    public GameObject FetchParticleSystem(ST_PoolTypeParticles id)
    {
        // An unknown id returns null instead of throwing, so callers must check the result.
        if (m_PoolDictParticles.ContainsKey(id))
        {
            return m_PoolDictParticles[id].Fetch().gameObject;
        }
        return null;
    }

    /// <summary>
    /// Get a free ball from pool based on ball type.
    /// </summary>
    /// <param name="id">Pool type id.</param>
    /// <returns>The actual ball gameobject.</returns>
    public GameObject FetchBall(ST_PoolTypeBalls id)
    {
        if (m_PoolDictBalls.ContainsKey(id))
        {
            return m_PoolDictBalls[id].Fetch().gameObject;
        }
        return null;
    }

    /// <summary>
    /// Used when the user finds a hidden place.
    /// </summary>
    public List<GameObject> FetchPhysicsCandy(int amount)
    {
        List<GameObject> retVal = new List<GameObject>();
        // An amount of zero or less returns an empty list.
        for(int i = 0; i < amount; i++)
        {
            // The index advances before use, so a fresh manager starts at PhysicsCandy[1]. With 3
            // prefabs and amount 4, the picks are 1, 2, 0, 1. With a single prefab the index wraps
            // to 0 every time.
            m_PhysicsCandyIndex++;
            if (m_PhysicsCandyIndex == PhysicsCandy.Length)
            {
                m_PhysicsCandyIndex = 0;
            }
            retVal.Add(PhysicsCandy[m_PhysicsCandyIndex].Fetch().gameObject);
        }
        return retVal;
    }

    /// <summary>
    /// Get a gear from pool when found on hidden places....
    /// </summary>
    /// <returns></returns>
    public GameObject FetchGear()
    {
        
        return Gear.Fetch().gameObject;
    }
}
