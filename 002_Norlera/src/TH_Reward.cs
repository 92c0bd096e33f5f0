/*
 * Links a scene object to a reward of the current room and reports its state through events in
 * Start. It raises either the not-unlocked or the unlocked event, plus a prepare-discover event
 * when unlocked but not yet discovered. Companion components subscribe in Awake, before Start
 * runs. PlayShowAnimation raises the discover event and plays particles after the given delay.
 */
using UnityEngine;
using System.Collections;
using Norlera.Controller;

public class TH_Reward : MonoBehaviour {
	/// <summary>
	/// Empty delegates let the events fire with no subscribers.
	/// </summary>
	public event System.Action ApplyNotUnlockedEvent = delegate { };
	public event System.Action ApplyUnlockedEvent = delegate { };
	public event System.Action PrepareDiscoverEvent = delegate { };
	public event System.Action<float> PlayDiscoverEvent = delegate { };

	public AchievementId LinkedAchievement;

	ParticleSystem m_PSOnDiscover;

	[HideInInspector]
	public Camera RewardCam;

	GameDataController m_Data;

	void Awake() {
		m_Data = DataController.Instance.GameData;
		// The camera and particle system are siblings named after this object with "_CAM" and
		// "_PS".
		RewardCam = transform.parent.FindChild(transform.name + "_CAM").camera;
		m_PSOnDiscover = transform.parent.FindChild(gameObject.name + "_PS").particleSystem;
	}

	void Start() {
		var rew = m_Data.AccountGlobalController.RoomListController.CurrentRoom.Reward(LinkedAchievement);
		var unlocked = rew.Unlocked;
		var discovered = rew.Discovered;

		// Exactly one of these two events fires.
		if(!unlocked) {
			ApplyNotUnlockedEvent();
		} else {
			ApplyUnlockedEvent();
		}

		if(!discovered && unlocked) {
			PrepareDiscoverEvent();
		}
	}

	public void PlayShowAnimation(float delay) {
		PlayDiscoverEvent(delay);

		StartCoroutine(WaitAndCallCR(delay, () => {
			m_PSOnDiscover.Play();
		}));
	}

	IEnumerator WaitAndCallCR(float delay, System.Action action) {
		yield return new WaitForSeconds(delay);
		action();
	}

	public RewardController GetController() {
		return m_Data.AccountGlobalController.RoomListController.CurrentRoom.Reward(LinkedAchievement);
	}
}
