using UnityEngine;

/// <summary>
/// Scales this widget (a background) to the size of another widget plus a padding, e.g. a name
/// plate that fits its label. A label's size is its printed text; other widgets' size is their scale.
/// </summary>
public class UIAdjustToWidget : MonoBehaviour
{
	public UIWidget Target;
	public Vector2 Padding;

	public void UpdateScale()
	{
		Vector3 size = Target.transform.localScale;
		UILabel lbl = Target as UILabel;
		if (lbl != null && lbl.font != null)
		{
			// The printed size is in line heights; the label's scale turns it into pixels.
			Vector2 printed = lbl.font.CalculatePrintedSize(lbl.text, true, UIFont.SymbolStyle.None);
			size = new Vector3(printed.x * size.x, printed.y * size.y, size.z);
		}
		transform.localScale = new Vector3(size.x + Padding.x, size.y + Padding.y, transform.localScale.z);
	}
}
