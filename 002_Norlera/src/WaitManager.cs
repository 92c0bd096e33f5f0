using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// One pending call: counts its remaining time down and runs the action once, on the first update
/// where the time reaches zero or below.
/// </summary>
class Wait
{
    float current;
    System.Action action;
	internal bool IgnoreTimeScale = false;

	internal Wait(float duration, System.Action action, bool ignoreTimeScale)
    {
        this.current = duration;
        this.action = action;
		this.IgnoreTimeScale = ignoreTimeScale;
    }

    internal bool Update(float dt)
    {
        current -= dt;
        // A duration of zero or less fires on the first Update after WaitAndCall.
        if ( current <= 0) //if duration <= 0
        {
            this.action();
            return true;
        }
        return false;
    }
}

/**
 * Calls an action once after the given wait time.
 * Several waits can run in parallel; each one can optionally ignore the time scale.
 */
public class WaitManager : IgnoreTimeScale 
{
    private List<Wait> m_WaitList = new List<Wait>();
	private List<Wait> m_RemoveList = new List<Wait>();
	static WaitManager m_Instance; // Our Singleton (m_Instance attribute)
	/// <summary>
	/// This is our instance object and no scene can exist with more then one instance of it!
	/// </summary>
	/// <value>The instance object.</value>
	public static WaitManager Instance 
	{
		get 
		{
			// When no WaitManager exists in the scene, a host object is created, so callers always
			// get a component back.
			if(!m_Instance) // if not initialized by Awake yet...
			{
				// - Find the object in our scene and set the m_Instance field
				m_Instance = FindObjectOfType(typeof(WaitManager)) as WaitManager;
				if(!m_Instance)// if this instance is null/destroyed/removed
				{ 				
					var anObject = new GameObject
						{
							name = "WaitManager",
						};
					m_Instance = anObject.AddComponent(typeof(WaitManager)) as WaitManager;
				}
			}
			return m_Instance;
		}
	}
	
	#region Mono
	
	void OnDestroy()
	{
		m_WaitList.Clear();
		m_WaitList = null;
		m_RemoveList.Clear();
		m_RemoveList = null;

		Destroy(m_Instance);
		m_Instance = null;
	}
	
	#endregion
	
	// adds each call a new wait from inits time wait till the function is called.
	public void WaitAndCall(float duration, System.Action action, bool ignoreTimeScale = false)
    {
        m_WaitList.Add(new Wait(duration, action, ignoreTimeScale));
    }

    void Update()
    {   
		// Read once per frame and shared by every wait that ignores the time scale. The others use
		// Time.deltaTime, which Time.timeScale scales.
		float realTimeDelta = UpdateRealTimeDelta();
        foreach (Wait x in m_WaitList.ToArray())
        {
			if (x.Update (x.IgnoreTimeScale ? realTimeDelta : Time.deltaTime))
			{
				m_RemoveList.Add(x);
			}
        }

        // Finished waits are removed after the loop, because a List cannot change while foreach
        // walks it.
        foreach (Wait remove in m_RemoveList)
        {
            m_WaitList.Remove(remove);
        }

        m_RemoveList.Clear();
    }
}
