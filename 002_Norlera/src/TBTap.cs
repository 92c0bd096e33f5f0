/*
 * Toolbox tap target that stores the finger data and then raises the event and the message.
 * tapMode is only stored here.
 */
using UnityEngine;

[AddComponentMenu( "FingerGestures/Toolbox/Tap" )]
public class TBTap : TBComponent
{
	public enum TapMode
	{
		SingleTap,
		DoubleTap
	}

	public TapMode tapMode;
	public Message message = new Message( "OnTap" );

	public event EventHandler<TBTap> OnTap;

	public bool RaiseTap( int fingerIndex, Vector2 fingerPos )
	{
		FingerIndex = fingerIndex;
		FingerPos = fingerPos;

		if( OnTap != null )
			OnTap( this );

		Send( message );

		return true;
	}
}
