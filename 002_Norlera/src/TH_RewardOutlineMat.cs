/*
 * Swaps every TH_InteractiveMaterial on this object to the ghost base and outline materials for a
 * reward not yet unlocked. With ScaleOnDiscover, a reward waiting to be discovered is flattened to
 * Y scale 0.1, and when discovery plays it grows back to 1 through YScale.
 */
using UnityEngine;

[RequireComponent(typeof(TH_InteractiveMaterial))]
[RequireComponent(typeof(TH_InteractiveItem))]
[RequireComponent(typeof(TH_Reward))]
public class TH_RewardOutlineMat : MonoBehaviour {
	public Material GhostBase;
	public Material GhostOutline;

	public bool ScaleOnDiscover;

	TH_InteractiveMaterial[] m_InteractiveMaterialArr;

	void Awake() {
		// GetComponents covers several materials on the same object.
		m_InteractiveMaterialArr = GetComponents<TH_InteractiveMaterial>();

		TH_Reward rew = GetComponent<TH_Reward>();
		rew.ApplyNotUnlockedEvent += ApplyNotUnlockedHandler;
		rew.PrepareDiscoverEvent += PrepareDiscoverHandler;
		rew.PlayDiscoverEvent += PlayDiscoverHandler;
	}

	void ApplyNotUnlockedHandler() {
		foreach(var mat in m_InteractiveMaterialArr) {
			mat.BaseMat = GhostBase;
			mat.RimMat = GhostOutline;
			mat.UpdateBaseMat();
			mat.SetNonListedRenderers(false);
		}
	}

	void PrepareDiscoverHandler() {
		if(ScaleOnDiscover) {
			transform.SetLocalScaleY(0.1f);
		}
	}

	void PlayDiscoverHandler(float delay) {
		if(ScaleOnDiscover) {
			// The tween lasts the delay passed to PlayShowAnimation and starts after a further
			// fixed 1 s.
			Go.to(this, delay, new GoTweenConfig()
			      .floatProp("YScale", 1, false)
			          .setEaseType(GoEaseType.BackInOut)
			          .setDelay(1)
			      );
		}
	}
	
	/// <summary>
	/// Exposed as a property so the tween can animate it by name.
	/// </summary>
	public float YScale {
		get {
			return transform.localScale.y;
		}
		set {
			transform.SetLocalScaleY(value);
		}
	}
}
