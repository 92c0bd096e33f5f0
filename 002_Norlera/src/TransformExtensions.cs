/*
 * Extension methods that change one axis of a Transform's world position, local position or local
 * scale. Each reads the whole vector, builds a new one with only that axis replaced, and assigns
 * it back.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sets one coordinate of a transform's position or scale and keeps the others.
/// </summary>
public static class TransformExtensions
{
	public static void SetX( this Transform t, float x )
	{
		// Vector3 is a struct, so t.position.x cannot be assigned directly; the whole vector has
		// to be written back.
		Vector3 p = t.position;
		t.position = new Vector3( x, p.y, p.z );
	}


	public static void SetZ( this Transform t, float z )
	{
		Vector3 p = t.position;
		t.position = new Vector3( p.x, p.y, z );
	}


	public static void SetLocalX( this Transform t, float x )
	{
		Vector3 p = t.localPosition;
		t.localPosition = new Vector3( x, p.y, p.z );
	}


	public static void SetLocalY( this Transform t, float y )
	{
		Vector3 p = t.localPosition;
		t.localPosition = new Vector3( p.x, y, p.z );
	}


	public static void SetLocalZ( this Transform t, float z )
	{
		Vector3 p = t.localPosition;
		t.localPosition = new Vector3( p.x, p.y, z );
	}


	public static void SetLocalScaleX( this Transform t, float x )
	{
		Vector3 s = t.localScale;
		t.localScale = new Vector3( x, s.y, s.z );
	}


	public static void SetLocalScaleY( this Transform t, float y )
	{
		Vector3 s = t.localScale;
		t.localScale = new Vector3( s.x, y, s.z );
	}
}
