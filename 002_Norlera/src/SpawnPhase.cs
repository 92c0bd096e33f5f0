using System;
using System.Collections.Generic;

using UnityEngine;

using static Norlera.Model.Chef;

/// <summary>
/// RestAfter counts from PhaseTime, not from the last burst item. If Amount times Interval exceeds
/// it, normal spawns overlap the burst.
/// </summary>
[System.Serializable]
public class SpawnBurst
{
	// A struct for configuring a burst spawn in the game.
	// A burst spawns a random amount of items (for example 3 to 5) of one spawn type.
	// There is a rest before the burst, then the items spawn one after another in a fixed interval,
	// spread over the width of the scene. After the burst, there is another rest until normal spawning goes on.
	// This is useful for creating medium difficutl phases between harder phases of the game.

	public Vector2 AmountRange = new Vector2(3, 5);

	// When does this burst happen, dependet from the Spawn Phase?
	public float PhaseTime;
	// How long is the pause before this burst ?
	public float RestBefore;
	// How long is the pause after this burst ?
	public float RestAfter;
	// How often a burst element spawns (set, not randomized)
	public float Interval;
	// how wide are the items spread over the scene ?
	public float Spread;
	// Which type of burst should be spawned ?
	public SpawnType SpawnType;
	// is it spawned in a box?
	public bool Boxed;

	// roll the dice for the amount A spawn should spawn
	public int GetAmount() {
		// The int overload of Random.Range excludes its max, hence the +1: (3,5) gives 3, 4 or 5.
		// Fractional range values are truncated.
		return UnityEngine.Random.Range((int)AmountRange.x, (int)AmountRange.y+1);
	}
}

/// <summary>
/// A negative MaxHits means no limit. Hits count only from the last Reset.
/// </summary>
[System.Serializable]
public class ChanceEntry
{
	// holds the spawn type that the chance is for
	public SpawnType SpawnType;
	// the chance that X will be spawned
	public Chance Chance;
	// how many spawns of X are allowed in the timeframe (adjustable)
	public int MaxHits = -1;
	// how many spawns of X have already been spawned
	int m_Hits;

	// resetter
	public void Reset() 
	{
		Chance.Reset();
		m_Hits = 0;
	}
	// try to fetch the item. If max-spawnings are reached, return false by default.
	public bool Fetch() 
	{
		// check if spawning is allowed -> X-spawns per timeframe
		if (MaxHits < 0 || m_Hits < MaxHits) {
			bool success = Chance.Fetch();
			// small check for how many items are spawned. if success, increase old hit by 1
			if (success) {
				m_Hits++;
			}
			
			return success; 
		}
		// Once the limit is reached, the Chance is not rolled, so its adaptive value stops
		// growing.
		return false;
	}
}

[System.Serializable]
public class Chance
{
	// a small struct that handles a spawn chance.
	public float ChanceAmount;
	// how much will the chance adaptively increase after failing its spawn?
	public float AdaptiveChanceIncrease;
	// the chance that really determines the amount of spawns for a timeframe
	float m_AdaptiveChanceAmount;
	
	/// <summary>
	/// Must run before the first Fetch. A fresh Chance starts at 0 and fails until the increases
	/// add up.
	/// </summary>
	public void Reset()
	{
		// Reset the adaptive Chance to the initial value
		m_AdaptiveChanceAmount = ChanceAmount;
	}
	/// <summary>
	/// Example: ChanceAmount 0.1 and increase 0.05 give 0.2 after two misses, and a hit drops it
	/// back to 0.1.
	/// </summary>
	public bool Fetch()
	{
		// Do a random calculation whether this struct's chance will do the spawning
		bool success = UnityEngine.Random.Range(0f, 1f) < m_AdaptiveChanceAmount;
		
		// Do a calculation if the success will increase the chance in the next timeframe or will set it back to the initial value
		// Clamp makes sure the value is not higher than 100% chance, after repeated failures
		m_AdaptiveChanceAmount = success ? ChanceAmount : Mathf.Clamp01(m_AdaptiveChanceAmount + AdaptiveChanceIncrease);
		
		return success;
	}
}

[System.Serializable]
public class SpawnPhase
{
	// A struct for saving a spawn-phase. Each Spawn Phase is important for the balancing of the Game.
	// A Spawn Phase for example is a Timeframe of 10 seconds where normal ingredients spawn in an average of all 0.75 seconds.
	// Each spawn phase can include a Spawn Burst, where a burst is a collection of more rapid spawns. Burst are important
	// in the game, because the spawn in a special way (for example rotten food always spawns in bursts to confuse the player).
	public float Duration;
	
	/// <summary>
	/// The interval shrinks from a random value in [x, y] at phase start to exactly x at Duration.
	/// Example: (0.4, 1.0) halfway through gives a random value from 0.4 to 0.7.
	/// </summary>
	public Vector2 IntervalRange = new Vector2(0.5f, 0.5f);
	// the following array is holding all the burst structs for this timeframe
	public SpawnBurst[] Bursts;
	public SpawnType BaseSpawn;
	/// <summary>
	/// Order is priority. After the first hit, later entries are not rolled that time, so their
	/// adaptive chances neither grow nor reset.
	/// </summary>
	public ChanceEntry[] ChanceEntries;
	public List<Ingredient> IgnoreItems;
	public Chance BoxChance;
	
	/// <summary>
	/// Counts down only in UpdateBase. It stays frozen while waiting for or fading out a burst.
	/// </summary>
	float m_TimeUntilNext;
	float m_TimeInPhase;
	float m_DeltaInterval;
	// Are we waiting for a burst to spawn?
	bool m_WaitForBurst;
	int m_BurstIndex;
	/// <summary>
	/// Holds UpdateBase, UpdateWaitForBurst or UpdateBurstFadeOut, and Update calls whichever is
	/// current.
	/// </summary>
	Action m_UpdateHandler;
	
	// Initialize this Spawn Phase.
	// Start the Phase!!
	public void Initialize()
	{
		// Make sure that the first burst gets triggered
		m_BurstIndex = 0;
		
		// How much the spawn interval shrinks over the duration of the phase
		m_DeltaInterval = IntervalRange.y - IntervalRange.x;

		// Start with the base spawning
		m_UpdateHandler = UpdateBase;
		
		// Get how long will it take until the first element spawns
		m_TimeUntilNext = GetDurationUntilNext();
		
		// set the ingrdients that are not needed in the timeframe
		CH_Spawner.Instance.SetIngoreItems(IgnoreItems);
		
		// Reset the box chance in the Phase
		BoxChance.Reset();
		// Foreach Chance that the Spawner is holing, make sure the chance is aligned with the phase
		foreach (ChanceEntry chanceEntry in ChanceEntries) {
			chanceEntry.Reset();	
		}
	}

	// the update method is called until this spawn phase ends
	public void Update() 
	{
		// each frame, the time passed in this phase is counted and summed
		m_TimeInPhase += Time.deltaTime;
		
		// the update-handler is updating the spawning, in the following method
		m_UpdateHandler();
	}
	
	// this small method is updating the spawn
	void UpdateBase() 
	{		
		// Reduce the remaining time, so that the item can be spawned after
		m_TimeUntilNext -= Time.deltaTime;
		
		// if the next burst is due, activate it and set the burst-waiting-updater
		if (TryActivateNextBurst()) {
			// Returning skips the pending normal spawn, so nothing spawns during the rest before
			// the burst.
			return;
		}
		
		// m_TimeUntilNext is where the item is spawned
		if (m_TimeUntilNext < 0) {
			// is the new item boxed?
			bool boxed = BoxChance.Fetch();
			
			// which item is spawned? Here, the base ingredient is set
			SpawnType spawnType = BaseSpawn;
			// when will the next item spawn?
			m_TimeUntilNext = GetDurationUntilNext();
			
			// iterate through the available cnhance/ingredients that are spawnable
			foreach (ChanceEntry chanceEntry in ChanceEntries) {
				// if the current item has been chosen to be spawned, do the spawning
				if (chanceEntry.Fetch()) {
					// cahnce the item to spawn
					spawnType = chanceEntry.SpawnType;
					// only the first successful entry counts
					break;
				}
			}

			// Special case: after gears and rotten items, the next item follows sooner
			if (spawnType == SpawnType.Rotten || spawnType == SpawnType.Invalid || spawnType == SpawnType.Gear) {
				// Keeps 40% of the wait, so 0.5 s becomes 0.2 s.
				m_TimeUntilNext -= m_TimeUntilNext * 0.6f;
			}
			
			// Call the spawner, in order to do the real spawning, with the parameters of the item.
			CH_Spawner.Instance.Spawn(spawnType, boxed);
		}
	}
	
	// try to activate the next burst (if there is one
	bool TryActivateNextBurst()
	{
		// Bursts must be sorted by PhaseTime, since the index only moves forward.
		if (m_BurstIndex < Bursts.Length) {
			// if the upfollowing burst in the array needs to spawn during this SpawnPhase, update the spawnphase
			if (m_TimeInPhase + m_TimeUntilNext > Bursts[m_BurstIndex].PhaseTime - Bursts[m_BurstIndex].RestBefore) {
				// Reached when the next normal spawn would fall inside the rest. Example:
				// PhaseTime 8, RestBefore 2, time 5.5 and next spawn in 0.7 gives 6.2 > 6, so
				// wait.
				m_UpdateHandler = UpdateWaitForBurst;
				return true;
			}
		}
		
		return false;
	}

	// while the spawn is waiting for the current burst, this method is handling the hole spawning
	void UpdateWaitForBurst() 
	{
		// Get the current burst
		SpawnBurst spawnBurst = Bursts[m_BurstIndex];
		// Check, when the burst spawn should start
		if (m_TimeInPhase > spawnBurst.PhaseTime) {
			// with the information on the burst, use the spawning-method in the spawner, to spawn the burst
			CH_Spawner.Instance.SpawnBurst(spawnBurst.SpawnType,
			                               spawnBurst.GetAmount(),
			                               spawnBurst.Interval,
			                               spawnBurst.Spread,
			                               spawnBurst.Boxed);
			// Determine the next interval
			m_TimeUntilNext = GetDurationUntilNext();
			// wait for the rest after the burst before spawning normally again
			m_UpdateHandler = UpdateBurstFadeOut;
		}
	}

	// This method covers the UpdateBase / UpdateWaitForBurst, so that the burst finishes and the Spawner is able to spawn a item again
	void UpdateBurstFadeOut() 
	{
		// get the current burst in the spawnphase's array list
		SpawnBurst spawnBurst = Bursts[m_BurstIndex];
		// check if its finished
		if (m_TimeInPhase > spawnBurst.PhaseTime + spawnBurst.RestAfter) {
			// if there is another burst in there, increase the burstindex and handle that the next
			// burst is actually able to spawn with the updatewaitforburst method
			m_BurstIndex++;
			// The next burst is checked against the countdown set when the burst fired, which did
			// not run during the rest. Bursts close together therefore chain without a normal
			// spawn in between.
			if (TryActivateNextBurst()) {
				m_UpdateHandler = UpdateWaitForBurst;
			} 
			else {
				// otherwise, restart the logic, handle this burst as finished,
				// and let the spawner spawn normal items
				m_UpdateHandler = UpdateBase;
			}
		}
	}
	
	// calculate how long it needs to spawn a new item
	float GetDurationUntilNext() 
	{
		// progress through the phase, clamped to 1
		float lerpVal = Mathf.Clamp01(m_TimeInPhase / Duration);
		return UnityEngine.Random.Range(IntervalRange.x, IntervalRange.y - (lerpVal * m_DeltaInterval));
	}
}
