/*
 * Once, on start, replaces each '€' in the label's text with '¼' when the current language name
 * matches one of the listed cases; any other language leaves the text unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(UILabel))]
public class UISymbolFix : MonoBehaviour
{
    static Dictionary<string, int> languageConvertor = new Dictionary<string, int>{
        {"English", 0},
        {"Espa_ol", 1},
        {"French", 2},
        {"German", 3},
        {"Italian", 4},
        {"Portugu_s", 5},
        {"Dutch", 6},
		{"Greek", 7},
		{"Turkish", 8},
		{"Arab", 9},
		{"Russian", 10}
    };

    void Start()
    {
        FixSymbols();
    }

    public void FixSymbols()
    {
        switch (Localization.instance.currentLanguage) 
        {
		case "English":
		case "French":
		case "Dutch":
		case "German":
		case "Italian":
		case "Spanish":
			
			UILabel lbl = GetComponent<UILabel>();
            // Running this again changes nothing, since no '€' is left after the first pass.
            lbl.text = lbl.text.Replace('€', '¼');
            break;

		default:
			// Nothing to do
			break;
        }
    }
}
