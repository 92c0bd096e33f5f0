/*
 * A clickable language row that highlights itself and reports its LangId when selected, and
 * restores its Awake-time colour when deselected.
 */
using UnityEngine;

public class GL_UILanguage : MonoBehaviour 
{
	#region Attributes
	public UILabel LangName;
	public UISprite Bg;
	public Color SelectedColor = Color.white;
	public string LangId;
	
	private Color m_StandardColor;
	#endregion
	
	#region Events
	public event System.Action<string> SelectedEvent = delegate { };
	#endregion
	
	#region Mono
	void Awake()
	{
		m_StandardColor = Bg.color;
	}
	void OnClick ()
	{
		Select();	
	}
	#endregion
	
	public void Select ()
	{
		// With the collider off, the selected row ignores further clicks until Deselect turns it
		// back on.
		collider.enabled = false;
		Bg.color = SelectedColor;
		SelectedEvent(LangId);
	}
	
	public void Deselect ()
	{
		collider.enabled = true;
		Bg.color = m_StandardColor;
	}
}
