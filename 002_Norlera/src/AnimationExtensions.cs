using System.Collections;
using UnityEngine;

/// <summary>
/// Play as a coroutine: plays the default clip and returns once it has run to its end.
/// </summary>
public static class AnimationExtensions
{
	/// <summary>
	/// With ignoreTimeScale the clip runs on real time, so it also plays while the game is paused
	/// (Time.timeScale 0).
	/// </summary>
	public static IEnumerator Play( this Animation animation, bool ignoreTimeScale )
	{
		string name = animation.clip.name;
		AnimationState state = animation[name];
		animation.Play( name );
		if( !ignoreTimeScale ) {
			while( animation.IsPlaying( name ) ) {
				yield return null;
			}
			yield break;
		}

		float speed = state.speed;
		state.speed = 0f;
		float start = Time.realtimeSinceStartup;
		while( Time.realtimeSinceStartup - start < state.length / Mathf.Max( speed, 0.0001f ) ) {
			state.time = ( Time.realtimeSinceStartup - start ) * speed;
			animation.Sample();
			yield return null;
		}
		state.time = state.length;
		animation.Sample();
		state.speed = speed;
		animation.Stop( name );
	}
}
