using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class CH_SpawnManager : MonoBehaviour
{
	// There is a collection of spawning "Phases". A phase is a timeframe from a X time to Y time
	// where the Spawner must act in a specific way in the meaning of:
	// creating the correct ratio between harm items and Fun/XP items.
	// In the common spawn phase, the default sequence spawns:
	// - common, "normal" items
	// - the occasional XP Bonus if evaded (super fast item, difficult)
	// - Power-Up items (points, filled up powerup meters, Slow Down Powerup)
	// After the Default Spawn Sequence is over:
	// - Burst events of either rotten items (designed for confusing the player)
	// - Cutters / Slow down items (Balance issue)
	// ( for more information on the spawning phases, refer to the prefab of this manager
	// - CH_Game.prefab - )
	public SpawnPhase[] PhaseSequence;
	public SpawnPhase FinalPhase;
	
	/// <summary>
	/// x is the chance per tick with full time left, and y with no time left.
	/// </summary>
	public Vector2 ExtraRandomSpawnRange = new Vector2(0.025f, 0.05f);
	
	// Tell Unity that some random spawn interval is being used. there is a field with the 
	// name ExtraRandomSpawnInterval, but it shall not be editable - but is used.
	[HideInInspector]
	public float ExtraRandomSpawnInterval = 0.25f;
	
	UpdateHandler m_UpdateHandler;
	// index of the current phase in the sequence
	int m_SeqIndex;
	SpawnPhase m_CurrentPhase;
	// summed duration of the phases that have passed
	float m_PassedPhaseTime;

	enum UpdateHandlers
	{
		CheckSequencePhaseFinished,
		CheckFinalPhaseStart,
		UpdateCurrentPhase
	}
	
	void Awake() 
	{
		// Spawning needs to execute a collection of handlers, so this has been created
		m_UpdateHandler = new UpdateHandler();
	}
	
	void Start()
	{		
	}


	void OnEnable() 
	{
		// no phase time has passed yet
		m_PassedPhaseTime = 0;
		// Initialize the first SpawnPhase of the sequence
		m_SeqIndex = 0;
		// PhaseSequence must hold at least one phase.
		m_CurrentPhase = PhaseSequence[m_SeqIndex];
		m_CurrentPhase.Initialize();

		// set the base Update methods from this class, invoked in the OnUpdate method
		m_UpdateHandler.SetHandler ((int)UpdateHandlers.CheckSequencePhaseFinished,
		                            OnCheckSequencePhaseFinished);
		m_UpdateHandler.SetHandler ((int)UpdateHandlers.CheckFinalPhaseStart,
		                            OnCheckFinalPhaseStart);
		m_UpdateHandler.SetHandler ((int)UpdateHandlers.UpdateCurrentPhase,
		                            OnUpdateCurrentPhase);  
		
		// after game is loaded/scene is loaded, the spawning can be started
		StartCoroutine("ExtraRandomSpawnCR");
	}

	/// <summary>
	/// Stopping by name works only because OnEnable started the coroutine by that same name.
	/// </summary>
	void OnDisable() 
	{
		// stop the extra random spawning
		StopCoroutine("ExtraRandomSpawnCR");
	}
	
	IEnumerator ExtraRandomSpawnCR() 
	{					
		// lerpVal falls from 1 at start to 0 at the end, so the chance rises from x to y. With the
		// defaults, that is 0.025 to 0.05 every 0.25 s.
		while (true) {
			// Interpolate between a range
			float lerpVal = CH_SessionDataLevel.TimeLeft/CH_SessionDataLevel.Duration;
			// roll the dice for spawning a new object
			if (UnityEngine.Random.Range(0f,1f) < Mathf.Lerp(ExtraRandomSpawnRange.y,
			                                                 ExtraRandomSpawnRange.x,
			                                                 lerpVal)) {
				CH_Spawner.Instance.Spawn(SpawnType.RandomIngredient, false);
			}
			
			yield return new WaitForSeconds(ExtraRandomSpawnInterval);
		}
	}
	
	// UPDATEMETHOD
	
	// This is a base-upodate method for timing the phases. the update method of the spawning phase process
	void Update() 
	{
		m_UpdateHandler.Update();
	}
	
	// The following handlers switch between the phases and update the current one.
	void OnCheckSequencePhaseFinished() 
	{
		// has the play time passed the end of the current phase?
		if (CH_SessionDataLevel.Playtime >= m_PassedPhaseTime + m_CurrentPhase.Duration) {
			// Increase the phase index and start the next phase if there is another one
			if (++m_SeqIndex < PhaseSequence.Length) {
				// After the last sequence phase passes its end, that phase keeps running until the
				// final phase takes over.
				StartPhase(PhaseSequence[m_SeqIndex]);
			}
		}
	}

	// Starts the final phase once the remaining time fits its duration
	void OnCheckFinalPhaseStart() 
	{
		// WHen the final phase gets activated....
		if (CH_SessionDataLevel.TimeLeft <= FinalPhase.Duration) {
			// Get rid of all different unnessecary methods and activate the final phase
			m_UpdateHandler.RemoveHandler((int)UpdateHandlers.CheckFinalPhaseStart);
			m_UpdateHandler.RemoveHandler((int)UpdateHandlers.CheckSequencePhaseFinished);
			
			// This can cut the current sequence phase short. With FinalPhase.Duration 10, it
			// starts at 10 s left whatever phase runs.
			StartPhase(FinalPhase);
		}
	}

	// starts the specified phase
	void StartPhase(SpawnPhase phase) 
	{
		// Adds the full Duration of the phase being left, even when the final phase cut it short.
		if (m_CurrentPhase != null) {
			// Increase the time to check later on, how much time has passed since that phase
			m_PassedPhaseTime += m_CurrentPhase.Duration;
		}

		// How the phase is spawning items
		m_CurrentPhase = phase;
		// update the phase and start the new items in the phase
		m_CurrentPhase.Initialize();
	}

	// Update the current phase; here the phase is really being spwaned
	void OnUpdateCurrentPhase() 
	{
		m_CurrentPhase.Update();
	}
}
