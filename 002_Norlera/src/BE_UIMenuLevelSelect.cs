using UnityEngine;

/// <summary>
/// This builds a 3-wide grid of 10 level entries by cloning LevelFirst, which acts as Level01 at
/// grid slot 0.
/// </summary>
public class BE_UIMenuLevelSelect : MonoBehaviour
{
	#region Public properties
	/// <summary>
	/// The first level entry, used as template for the other levels.
	/// </summary>
	public GameObject LevelFirst;
	public float XSpacing = 210;
	public float YSpacing = -180;
	#endregion
	
	#region MonoBehaviour Implementation
	private void Awake()
	{
		Vector3 scale = LevelFirst.transform.localScale;
		Vector3 offset = LevelFirst.transform.localPosition;
		
		// This loop makes entries 2 to 10. For example, i = 4 goes to column 1, row 1.
		for (int i = 1; i < 10; i++)
		{
			// Because we skip a number "9", it needs to skip this increment
			int incr = i != 9 ? i : 10;
			// The 10th entry (i = 9) is placed at slot 10, column 1, row 3. That centres it under
			// the middle column and leaves slot 9 empty.
			Vector3 pos = new Vector3(incr % 3 * XSpacing, 
					incr / 3 * YSpacing);
			
			Transform instance = (Instantiate(LevelFirst) as GameObject).transform;
			// Names are zero-padded, from "Level02" to "Level10".
			instance.name = "Level" + (i + 1).ToString("00");
			instance.parent = transform;
			instance.localScale = scale;
			instance.localPosition = offset + pos;
		}
		
	}
	#endregion
}
