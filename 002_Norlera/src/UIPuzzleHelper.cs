using UnityEngine;

/// <summary>
/// Scene singleton holding the puzzle art: one material per puzzle, one mesh per piece position
/// and the material of a highlighted board slot.
/// </summary>
public class UIPuzzleHelper : MonoBehaviour
{
	static UIPuzzleHelper m_Instance;
	public static UIPuzzleHelper Instance
	{
		get
		{
			if (!m_Instance)
			{
				m_Instance = GameObject.FindObjectOfType(typeof(UIPuzzleHelper)) as UIPuzzleHelper;
			}
			return m_Instance;
		}
	}

	public Material[] PuzzleMaterials;
	public Mesh[] PuzzlePieceMeshes;
	public Material HighlightMaterial;

	void OnDestroy()
	{
		m_Instance = null;
	}
}
