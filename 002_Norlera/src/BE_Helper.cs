/*
 * Coroutines that wait the given scaled seconds, then play a one-shot sound or invoke an action.
 */
using System.Collections;
using UnityEngine;

public static class BE_Helper
{
	public static IEnumerator CrPlayAfterDelay(float delay, BE_Audio_OneShot clip)
	{
		yield return new WaitForSeconds(delay);
		BE_AudioManager.Instance.PlayOneShot(clip);
	}
	
	public static IEnumerator CrCallAfterDelay(float delay, System.Action action)
	{
		yield return new WaitForSeconds(delay);
		action.Invoke();
	}
}
