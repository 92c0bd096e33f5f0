/*
 * Loads the scene chosen in the Inspector, by its enum name, whenever the button is clicked.
 */
using UnityEngine;

public class GL_LoadLevelBtn : MonoBehaviour
{
	public UIButtonEvent BtnEvent;
	public Scenes_Ench Scene;
	
	void Awake () 
	{
		BtnEvent.OnClickEvent += delegate 
		{ 
			Application.LoadLevel(Scene.ToString());
		};
	}
}
