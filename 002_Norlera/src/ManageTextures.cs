using UnityEngine;

/// <summary>
/// Loads large textures from Resources into a material only while they are shown, and releases
/// them again. The texture keeps its resource name, so callers can compare it.
/// </summary>
public class ManageTextures : MonoBehaviour
{
	static ManageTextures m_Instance;
	public static ManageTextures Instance
	{
		get
		{
			if (!m_Instance)
			{
				m_Instance = FindObjectOfType(typeof(ManageTextures)) as ManageTextures;
				if (!m_Instance) m_Instance = new GameObject("ManageTextures").AddComponent<ManageTextures>();
			}
			return m_Instance;
		}
	}

	void OnDestroy ()
	{
		if (m_Instance == this) m_Instance = null;
	}

	public void LoadTexture (Material mat, string textureName)
	{
		if (mat.mainTexture != null && mat.mainTexture.name == textureName) return;
		mat.mainTexture = Resources.Load(textureName, typeof(Texture2D)) as Texture2D;
	}

	public void UnloadTexture (Material mat)
	{
		if (mat.mainTexture != null) Resources.UnloadAsset(mat.mainTexture);
		mat.mainTexture = null;
	}
}
