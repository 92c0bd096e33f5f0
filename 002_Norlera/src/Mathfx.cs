using UnityEngine;

/// <summary>
/// Easing functions between two values; value runs from 0 to 1 and is clamped.
/// </summary>
public static class Mathfx
{
	public enum LerpType
	{
		Linear = 0,
		Hermite,
		Sinerp,
		Coserp,
		Berp,
		EaseInOutQuad
	}


	public static float Lerp( float start, float end, float value, LerpType type )
	{
		switch( type ) {
			case LerpType.Hermite:
				return Hermite( start, end, value );
			case LerpType.Sinerp:
				return Sinerp( start, end, value );
			case LerpType.Coserp:
				return Coserp( start, end, value );
			case LerpType.Berp:
				return Berp( start, end, value );
			case LerpType.EaseInOutQuad:
				return EaseInOutQuad( start, end, value );
			default:
				return Mathf.Lerp( start, end, value );
		}
	}


	/// <summary>Slow start and slow end (3t² - 2t³).</summary>
	public static float Hermite( float start, float end, float value )
	{
		value = Mathf.Clamp01( value );
		return Mathf.Lerp( start, end, value * value * ( 3.0f - 2.0f * value ) );
	}


	/// <summary>Fast start, slow end (quarter sine).</summary>
	public static float Sinerp( float start, float end, float value )
	{
		return Mathf.Lerp( start, end, Mathf.Sin( Mathf.Clamp01( value ) * Mathf.PI * 0.5f ) );
	}


	/// <summary>Slow start, fast end (quarter cosine).</summary>
	public static float Coserp( float start, float end, float value )
	{
		return Mathf.Lerp( start, end, 1.0f - Mathf.Cos( Mathf.Clamp01( value ) * Mathf.PI * 0.5f ) );
	}


	/// <summary>Overshoots the end and bounces back to it.</summary>
	public static float Berp( float start, float end, float value )
	{
		value = Mathf.Clamp01( value );
		value = ( Mathf.Sin( value * Mathf.PI * ( 0.2f + 2.5f * value * value * value ) ) * Mathf.Pow( 1f - value, 2.2f ) + value ) * ( 1f + ( 1.2f * ( 1f - value ) ) );
		return start + ( end - start ) * value;
	}


	public static float EaseInOutQuad( float start, float end, float value )
	{
		value = Mathf.Clamp01( value );
		float t = value < 0.5f ? 2f * value * value : 1f - 2f * ( 1f - value ) * ( 1f - value );
		return start + ( end - start ) * t;
	}
}
