using UnityEngine;

// Since the scene camera scales a surface to the device's screen (case: orthographic scene camera)
// depending on the device's screen ratio, it has an indefinite format. For this reason, the true
// visible stage contained in the app needs to be specified permanently. But, in order to be able
// to reliably position elements between different screen resolutions, the parameters need to be
// changed. Concrete use case is to cover the screen either in width or height with the visible
// stage.
[RequireComponent(typeof(UIRoot))]
public class CH_ScaleInfo : MonoBehaviour
{
	public static float SceneWidth;
	public static float SceneHeight;
	
	// The scene would be a pixelmatched texture on the camera. Since the stage is not solely
	// the scene (because the design freedom gain is too big), there needs to be a factor that
	// is constant from how the texture will be upscaled to the device's screen
	public static float DeviceToScene;
	
	// the world is the Unity world. This describes the scale factor between world and scene
	public static float SceneToWorld;

	private void Start ()
	{	
		// The static values are set only here, so anything reading them before this Start sees
		// zeros, and later screen or camera changes are not picked up.
		UpdateData(); 
	}

	// get the current scene extent, dependent on camera mode/size and device_size
	private void UpdateData()
	{
		int dev_w = Screen.width;
		int dev_h = Screen.height;

		// get the orthographic  rig Camera's size -> the scene dimensions
		Camera cam = GetComponentInChildren<Camera>();
		UIRoot uiRoot = GetComponent<UIRoot>();
		// Example: a 2048x1536 screen with manualHeight 768 and orthographicSize 1 gives
		// SceneHeight 768, DeviceToScene 0.5 and SceneWidth 1024. The height is truncated to a
		// whole number.
		SceneHeight = (int)(uiRoot.manualHeight*cam.orthographicSize);
		DeviceToScene = SceneHeight/(float)dev_h; // How much will the scene be scaled up to the device's screen? For this, the overall size needs to be divided by the device's screen height
		SceneWidth = (int)(dev_w*DeviceToScene); // How wide is the screen?
		SceneToWorld = transform.localScale.x; // return the current value. Do not set it here
	}

	/// <summary>
	/// Scene (0,0) is a corner, while world (0,0) is the scene centre. With SceneWidth 1024, scene
	/// x 512 maps to world x 0.
	/// </summary>
	public static Vector2 LBSceneToWorld(Vector2 scenePos) {
		// convert a point in the scene to a point in world
		// The pivot of the scene is in its middle
		return new Vector2((scenePos.x - SceneWidth/2) * SceneToWorld,
		                   (scenePos.y - SceneHeight/2) * SceneToWorld);
	}

	public static Vector2 WorldToLBScene(Vector3 worldPos) {
		// This is the inverse of LBSceneToWorld. The z value is dropped when the Vector3 becomes a
		// Vector2.
		Vector2 vec = worldPos / SceneToWorld;
		vec += new Vector2(SceneWidth / 2, SceneHeight / 2);

		return vec;
	}
}
