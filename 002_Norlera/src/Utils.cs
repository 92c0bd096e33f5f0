using UnityEngine;

/// <summary>
/// Layout helpers for the OnGUI menus.
/// </summary>
public static class Utils
{
	/// <summary>
	/// A width by height rect at x, y; an x or y of -1 centres it on the screen along that axis.
	/// </summary>
	public static Rect RectCentered( int width, int height, int x = -1, int y = -1 )
	{
		float left = x == -1 ? ( Screen.width - width ) / 2f : x;
		float top = y == -1 ? ( Screen.height - height ) / 2f : y;
		return new Rect( left, top, width, height );
	}
}
