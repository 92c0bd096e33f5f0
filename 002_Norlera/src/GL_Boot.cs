using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif


public class GL_Boot : MonoBehaviour 
{
	public Scenes_Ench levelName;

	void Start()
	{
		if(!DataController.Instance.DEBUG_DataReset)
		{
			Application.LoadLevel(levelName.ToString());
		}
	}
}
