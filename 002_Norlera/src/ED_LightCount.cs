/*
 * Shares the unlit stage count and a visibility check with other components.
 */
using UnityEngine;
using System;

public class ED_LightCount : MonoBehaviour {
	[HideInInspector]
	public int NumUnlit;

	[HideInInspector]
	public Func<bool> IsVisible = () => true;
}
