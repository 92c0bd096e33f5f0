using UnityEngine;

/// <summary>
/// Angle and position helpers for the round world of Broken Engine, where x in collision space
/// runs once around the tree (0 to Circumference maps to 0 to 360 degrees).
/// </summary>
public static class MathHelper
{
	/// <summary>Wraps an angle into 0 (inclusive) to 360 (exclusive).</summary>
	public static float WrapAngle( float angle )
	{
		return WrapFloat( angle, 360f, true );
	}


	/// <summary>
	/// Wraps value into 0 to range when positive is true, else into -range/2 to range/2.
	/// </summary>
	public static float WrapFloat( float value, float range, bool positive )
	{
		float wrapped = value - Mathf.Floor( value / range ) * range;
		if( !positive && wrapped >= range / 2f ) {
			wrapped -= range;
		}
		return wrapped;
	}


	/// <summary>Brings the angle into -180 to 180 and clamps it to min..max.</summary>
	public static float ClampAngleAroundOrigin( float angle, float min, float max )
	{
		return Mathf.Clamp( WrapFloat( angle, 360f, false ), min, max );
	}


	public static float AngleToPosition( float angle, float circumference )
	{
		return angle / 360f * circumference;
	}


	public static float PositionToAngle( float position, float circumference )
	{
		return position / circumference * 360f;
	}


	public static float CircumferenceByRadius( float radius )
	{
		return 2f * Mathf.PI * radius;
	}


	/// <summary>
	/// Intersection in the XY plane of the segments p1..p1+v1 and p2..p2+v2; false when they are
	/// parallel or do not cross.
	/// </summary>
	public static bool LineLineIntersection( out Vector3 intersection, Vector3 p1, Vector3 v1, Vector3 p2, Vector3 v2 )
	{
		intersection = Vector3.zero;
		float denom = v1.x * v2.y - v1.y * v2.x;
		if( Mathf.Abs( denom ) < 1e-6f ) {
			return false;
		}
		Vector3 d = p2 - p1;
		float s = ( d.x * v2.y - d.y * v2.x ) / denom;
		float t = ( d.x * v1.y - d.y * v1.x ) / denom;
		if( s < 0f || s > 1f || t < 0f || t > 1f ) {
			return false;
		}
		intersection = p1 + v1 * s;
		return true;
	}
}
