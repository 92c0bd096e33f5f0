using UnityEngine;

/// <summary>
/// A label drawn twice: the UILabel beside it and a Shadow label behind it, offset. Text written
/// here goes to both; disabling this hides the shadow.
/// </summary>
[RequireComponent(typeof(UILabel))]
public class UILabelShadow : MonoBehaviour
{
	public UILabel Shadow;

	UILabel m_Label;
	UILabel Label
	{
		get
		{
			if (m_Label == null) m_Label = GetComponent<UILabel>();
			return m_Label;
		}
	}

	public string text
	{
		get { return Label.text; }
		set
		{
			Label.text = value;
			if (Shadow != null) Shadow.text = value;
		}
	}

	void OnEnable () { if (Shadow != null) { Shadow.text = Label.text; Shadow.enabled = true; } }

	void OnDisable () { if (Shadow != null) Shadow.enabled = false; }
}
