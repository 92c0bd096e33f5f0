/*
 * Debug overlay that survives scene loads and draws one immediate-mode GUI button for each level
 * scene. Choosing a button loads that scene and collapses the list into a single LEVEL SELECT
 * button, which opens it again.
 */
using UnityEngine;

public class ED_DEBUG_Levelselect : MonoBehaviour
{
	bool m_IsCollapsed;

	void Awake()
	{
		m_IsCollapsed = false;
		DontDestroyOnLoad(this.gameObject);
	}

	void OnGUI()
	{
		if(m_IsCollapsed)
		{
			if(GUILayout.Button("LEVEL SELECT", GUILayout.Height(40.0f)))
			{
				m_IsCollapsed = false;
			}
		}
		else
		{
			SceneButton(Scenes_Ench.ED_Tutorial);
			SceneButton(Scenes_Ench.ED_W1_01);
			SceneButton(Scenes_Ench.ED_W1_02);
			SceneButton(Scenes_Ench.ED_W1_03);
			SceneButton(Scenes_Ench.ED_W1_04);
			SceneButton(Scenes_Ench.ED_W1_05);
			SceneButton(Scenes_Ench.ED_W2_01);
			SceneButton(Scenes_Ench.ED_W2_02);
			SceneButton(Scenes_Ench.ED_W2_03);
			SceneButton(Scenes_Ench.ED_W2_04);
			SceneButton(Scenes_Ench.ED_W2_05);
			SceneButton(Scenes_Ench.ED_W3_01);
			SceneButton(Scenes_Ench.ED_W3_02);
			SceneButton(Scenes_Ench.ED_W3_03);
			SceneButton(Scenes_Ench.ED_W3_04);
			SceneButton(Scenes_Ench.ED_W3_05);
		}
	}

	/// <summary>
	/// Collapses the list before the load starts, so the new scene opens with only the small button
	/// showing.
	/// </summary>
	void SceneButton(Scenes_Ench scene)
	{
		if(GUILayout.Button(scene.ToString(), GUILayout.Height(30.0f)))
		{
			m_IsCollapsed = true;
			GL_Loading.Instance.LoadScene(scene);
		}
	}
}
