/*
 * Pressing K renders the scene at a fixed device resolution into an off-screen render texture and
 * writes PNG files under the application's data folder. Awake builds the device-to-size table and
 * keeps this object alive across scene loads. Update pauses time, renders the first other enabled
 * camera ("Bare") and then UICamera.mainCamera ("Compo") into one shared render texture, and
 * passes it to SaveImage each time. Time scale is restored afterward.
 */
using UnityEngine;
using System.Collections.Generic;

public class HiResScreenShots : MonoBehaviour {

    public enum Orientation { Landscape, Portrait }; 
    public enum Device
    {
        iPhoneSmall,
        iPhoneRetina,
        iPhoneUltra,
        iPhone5,
        iPhone5Ultra,
        iPad,
        iPadRetina,
        iPadUltra
    };

    public Device device = Device.iPadRetina;
    public Orientation orientation;

    /// <summary>
    /// Sizes are stored landscape (x is the longer side); Update swaps x and y for Portrait.
    /// </summary>
    Dictionary<Device, Vector2>  m_Resolutions;

    void Awake(){
        m_Resolutions = new Dictionary<Device, Vector2>();
        m_Resolutions.Add(Device.iPhoneSmall, new Vector2(480, 320));
        m_Resolutions.Add(Device.iPhoneRetina, new Vector2(960, 640));
        m_Resolutions.Add(Device.iPhoneUltra, new Vector2(1920, 1280));
        m_Resolutions.Add(Device.iPhone5, new Vector2(1136, 640));
        m_Resolutions.Add(Device.iPhone5Ultra, new Vector2(2272, 1280));
        m_Resolutions.Add(Device.iPad, new Vector2(1024, 768));
        m_Resolutions.Add(Device.iPadRetina, new Vector2(2048, 1536));
        m_Resolutions.Add(Device.iPadUltra, new Vector2(4096, 3072));
        
		DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        if (Input.GetKeyDown("k"))
        {
            QualitySettings.antiAliasing = 8;
            float prevTime = Time.timeScale;
            Time.timeScale = 0.0f;

            string id = System.DateTime.Now.ToString("yyMMdd_HHmmss");
            Vector2 res = m_Resolutions[device];
            // For example, iPadRetina in Portrait gives 1536 wide by 2048 high.
            int resWidth = (int)(orientation == Orientation.Landscape ? res.x : res.y) ;
            int resHeight = (int)(orientation == Orientation.Landscape ? res.y : res.x);

            Camera gc = UICamera.mainCamera;
            Camera bc = null;
            // Only the first enabled camera that is not gc is used; any later ones are ignored.
            foreach (Camera c in Camera.allCameras)
            {
                if (c != gc && c.enabled)
                {
                    bc = c;
                    break;
                }
            }
            RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);
            
            // One texture is reused for both shots; each ReadPixels overwrites it before encoding.
            Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
            if (bc != null)
            {
                RenderToTexture(bc, rt);
                SaveImage(rt, screenShot, resWidth, resHeight, id, "Bare");
            }
            if (gc != null)
            {
                RenderToTexture(gc, rt);
                SaveImage(rt, screenShot, resWidth, resHeight, id, "Compo");
            }
            
            // Unset the active target before destroying the render texture it points to.
            RenderTexture.active = null;
            Destroy(rt);
            Time.timeScale = prevTime;
        }
    }

    void RenderToTexture(Camera cam, RenderTexture rt)
    {
        // The target is set only for this render and cleared, so the camera goes back to drawing
        // to the screen.
        cam.targetTexture = rt;
        cam.Render();
        cam.targetTexture = null;
    }

    void SaveImage(RenderTexture rt, Texture2D screenShot, int resWidth, int resHeight, string imageId, string sAction)
    {
        RenderTexture.active = rt;
        // ReadPixels copies from RenderTexture.active, so that must be set on the line above
        // first.
        screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
        byte[] bytes = screenShot.EncodeToPNG();
        string filename = Application.dataPath + "/screenshots/" + "screen_" + imageId + "_" + device.ToString() + "_" + orientation.ToString() + "_" + sAction + ".png";
        // Creates the screenshots folder if it is absent; an existing folder is left as is.
        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(filename));
        System.IO.File.WriteAllBytes(filename, bytes);
        Debug.Log(string.Format("Took screenshot to: {0}", filename));
    }
}
