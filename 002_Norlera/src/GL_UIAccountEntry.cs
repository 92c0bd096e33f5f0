/*
 * Holds one account slot row: Index is its slot number, and Select, Edit and Add are shown or
 * hidden to match the slot's state.
 */
using UnityEngine;

public class GL_UIAccountEntry : MonoBehaviour 
{
	public int Index;
	public GameObject Select;
	public GameObject Edit;
	public GameObject Add;
	
	public UILabel LblName;
	
	public UIButtonEvent BtnSelect;
	public UIButtonEvent BtnEdit;
	public UIButtonEvent BtnAdd;
}
