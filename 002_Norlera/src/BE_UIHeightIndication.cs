using UnityEngine;

/// <summary>
/// Class to control the UI of the height indication.
/// </summary>
[AddComponentMenu("Custom/BE/UI/HeightIndication")]
public class BE_UIHeightIndication : MonoBehaviour 
{
	#region Member fields
	
	/// <summary>
	/// Reference towards the label that displays the height indication.
	/// </summary>
	public UILabel label;
	
	/// <summary>
	/// Stores the previous used height to prevent unnecessary updates.
	/// </summary>
	private int m_PrevHeight = -1;
	
	#endregion
	
	#region Methods
	
	/// <summary>
	/// Sets the height remaining.
	/// </summary>
	/// <param name="height">
	/// Value indicating the height in meters.
	/// </param>
	public void SetHeightRemaining(float height)
	{
		// Calculate int value >= 0.
		int intValue = (int) Mathf.Max(Mathf.Ceil (height), 0);
		
		if (intValue != m_PrevHeight)
		{
			m_PrevHeight = intValue;
			// The label is rebuilt only when the rounded value changes. For example, 12.1 and 12.9
			// both show "13 m", and negative heights show "0 m".
			label.text = intValue + " m";
		}
	}
	
	#endregion
}
