using UnityEngine;

/// <summary>
/// NGUI's cursor without a sprite: while enabled, this object follows the mouse or touch on the
/// UI camera that draws its layer, keeping its own local z.
/// </summary>
public class UICursorNoSprite : MonoBehaviour
{
	public Camera uiCamera;

	void Start()
	{
		if (uiCamera == null)
		{
			uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		}
	}

	void Update()
	{
		if (uiCamera == null)
		{
			return;
		}
		Vector3 pos = Input.mousePosition;
		pos.x = Mathf.Clamp01(pos.x / Screen.width);
		pos.y = Mathf.Clamp01(pos.y / Screen.height);
		float z = transform.localPosition.z;
		transform.position = uiCamera.ViewportToWorldPoint(pos);
		transform.SetLocalZ(z);
	}
}
