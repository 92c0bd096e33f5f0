/*
 * Drives a UI sprite and label for a reward. Reward state events set the sprite's alpha and adjust
 * its two colours. The interactive item's range and highlight-pause events fade the sprite between
 * those colours over 0.2 s, and the label shows only for locked rewards while highlighted.
 */
using UnityEngine;

[RequireComponent(typeof(TH_Reward))]
[RequireComponent(typeof(TH_InteractiveItem))]
public class TH_RewardIcon : MonoBehaviour {
	public Transform IconParent;
	public Color ClrInRange = Color.red;
	public Color ClrOutOfRange = Color.white;

	public float DiscoveredAlpha = 0.4f;

	TH_Reward m_Reward;
	TH_InteractiveItem m_InteractiveItem;

	UILabel m_Lbl;
	UISprite m_Sprt;

	bool m_IsUnlocked;

	void Awake() {
		m_Reward = GetComponent<TH_Reward>();
		m_InteractiveItem = GetComponent<TH_InteractiveItem>();

		m_Reward.ApplyNotUnlockedEvent += ApplyNotUnlockedHandler;
		m_Reward.ApplyUnlockedEvent += ApplyUnlockedHandler;
		m_Reward.PrepareDiscoverEvent += PrepareDiscoverHandler;
		m_Reward.PlayDiscoverEvent += PlayDiscoverHandler;

		m_InteractiveItem.InRangeEvent += InRangeHandler;
		m_InteractiveItem.OutOfRangeEvent += OutOfRangeHandler;
		m_InteractiveItem.PauseHighlightEvent += PauseHighlightHandler;
		m_InteractiveItem.UnPauseHighlightEvent += UnPauseHighlightHandler;

		m_Lbl = IconParent.GetComponentInChildren<UILabel>();
		m_Sprt = IconParent.GetComponentInChildren<UISprite>();
		m_Lbl.enabled = false;

		// The icon starts in the out-of-range colour until a range event arrives.
		m_Sprt.color = ClrOutOfRange;
	}

	void ApplyNotUnlockedHandler() {
		m_IsUnlocked = false;
		m_Sprt.alpha = 1;
	}

	void ApplyUnlockedHandler() {
		m_IsUnlocked = true;
		m_Sprt.alpha = 0;
		// Once unlocked, the sprite is invisible out of range and shows at DiscoveredAlpha (0.4 by
		// default) in range; this overwrites the inspector colours for this instance.
		ClrOutOfRange.a = 0;
		ClrInRange.a = DiscoveredAlpha;
	}

	void PrepareDiscoverHandler() {
		// Keeps the sprite hidden until discovery.
		m_Sprt.alpha = 0;
	}

	void PlayDiscoverHandler(float delay) {
	}

	public void PauseHighlightHandler(TH_Tappable tappable) {
		// Pausing only affects unlocked rewards; locked icons keep their current colour.
		if(m_IsUnlocked) {
			HideHighlight();
		}
	}
	public void UnPauseHighlightHandler(TH_Tappable tappable) {
		if(m_IsUnlocked) {
			ShowHighlight();
		}
	}

	void InRangeHandler(TH_Tappable tappable) {
		ShowHighlight();
	}

	void OutOfRangeHandler(TH_Tappable tappable) {
		HideHighlight();
	}

	void HideHighlight() {
		m_Lbl.enabled = false;
		Go.to(m_Sprt, 0.2f, new GoTweenConfig()
			.colorProp("color", ClrOutOfRange)
		);
	}

	void ShowHighlight() {
		// The label text shows only for locked rewards.
		m_Lbl.enabled = !m_IsUnlocked;
		Go.to(m_Sprt, 0.2f, new GoTweenConfig()
			.colorProp("color", ClrInRange)
		);
	}
}
