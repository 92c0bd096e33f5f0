/*
 * Clones the first child language row once per Localization language, stacks the clones vertically
 * and marks the current language selected. When a different language is picked, it deselects the
 * old row, switches Localization's current language, retargets the reference font and raises
 * LanguageSelectedEvent.
 */
using UnityEngine;
using System.Collections.Generic;

public class GL_UILanguageList : MonoBehaviour 
{
	#region Attributes
	public UIFont FontReference;
	public UIFont FontLatin;
	public UIFont FontKorean;
	public UIFont FontRussian;
	
	public int OffsetY = -105;
	
	GameObject m_Original;
	int m_StartY;
	Dictionary<string, GL_UILanguage> m_LangsDict;
	#endregion
	
	#region Events
	public event System.Action LanguageSelectedEvent = delegate { };
	#endregion
	
	#region Mono
	void Awake() 
	{
		// The child row is only a template: Create clones it and then destroys it.
		m_Original = this.transform.GetComponentInChildren<GL_UILanguage>().gameObject;
		m_StartY = (int)m_Original.transform.localPosition.y;
		
		m_LangsDict = new Dictionary<string, GL_UILanguage>();
	}
	
	void Start() { Create(); }
	#endregion
	
	#region UserFunctions
	void Create ()
	{
		for(int i = 0, len = Localization.instance.languages.Length; i < len; ++i)
		{
			GameObject langObj = (GameObject)GameObject.Instantiate(m_Original);
			langObj.transform.parent = this.transform;
			langObj.transform.localScale = Vector3.one;
			langObj.transform.localPosition = new Vector3(0, m_StartY, 0);
			
			GL_UILanguage uiLang = langObj.GetComponent<GL_UILanguage>();
			string language = Localization.instance.languages[i].name;
			
			uiLang.LangName.font = GetLangFont(language);
			uiLang.LangName.text = GetNativeLang(language);
			uiLang.LangId = language;
			uiLang.SelectedEvent += OnLanguageSelection;

			// Add throws if two languages share a name.
			m_LangsDict.Add(language, uiLang);
			// m_StartY advances per row, so starting from 0 with OffsetY -105 the rows land at 0,
			// -105 and -210.
			m_StartY += OffsetY;
		}
		
		// This throws if the current language is not listed. The Select it calls fires
		// OnLanguageSelection, which does nothing because the language is unchanged.
		m_LangsDict[Localization.instance.currentLanguage].Select();
		
		Destroy(m_Original);
	}
	
	string GetNativeLang (string langId)
	{
		switch (langId)
		{
		case "English": return "English";
		case "French": return "Français";
		case "Dutch": return "Nederlands";
		case "German": return "Deutsch";
		case "Italian": return "Italiano";
		case "Spanish": return "Español";
		case "Korean": return "한국어";
		case "Russian": return "русский";
		default: return "Language";
		}
	}
	
	UIFont GetLangFont (string langId)
	{
		switch (langId)
		{
		case "English": 
		case "French": 
		case "Dutch": 
		case "German": 
		case "Italian": 
		case "Spanish": return FontLatin;
		
		case "Korean":  return FontKorean;
		
		case "Russian": 
		{
			// This is set on every Russian lookup, including those from UpdateFontLanguage.
			FontRussian.verticalSpacing = -40; 
			return FontRussian;
		}
		// A language not listed here gets a null font.
		default: return null;
		}
	}
	
	public void UpdateFontLanguage()
	{
		// Labels that draw with FontReference pick up the current language's font through its
		// replacement.
		FontReference.replacement = GetLangFont(Localization.instance.currentLanguage); 
	}
	
	void OnLanguageSelection(string language)
	{
		if(language != Localization.instance.currentLanguage)
		{
			// The old row is deselected before currentLanguage changes, because that value is its
			// dictionary key.
			m_LangsDict[Localization.instance.currentLanguage].Deselect();
			Localization.instance.currentLanguage = language;
			
			UpdateFontLanguage();
			
			LanguageSelectedEvent();
		}
	}
	#endregion
}
