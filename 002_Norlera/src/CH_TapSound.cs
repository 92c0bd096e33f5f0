/*
 * Plays a sound each time the CH_Tappable on the same object raises its tap event.
 */
using System;

using UnityEngine;

using static Norlera.Model.Chef;

[RequireComponent(typeof(CH_Tappable))]
public class CH_TapSound : MonoBehaviour 
{
	public TapSoundType Type = TapSoundType.Crush;
	
	void Awake() 
	{
		CH_Tappable tappable = GetComponent<CH_Tappable>();
		// Type is read inside the handler at tap time, so changing it after Awake changes the
		// sound of later taps.
		tappable.TapEvent += () => {
			switch (Type) {
			case TapSoundType.Crush: CH_AudioManager.Instance.PlayCrushSound(); break;
			case TapSoundType.FlyDead: CH_AudioManager.Instance.FlyDead.AS.Play(); break;
			default: break;
			}
		};
	}

	// list of all tap sounds
	public enum TapSoundType
	{
		Crush, FlyDead
	}
}
