using UnityEngine;

/// <summary>
/// Edison slide bar.
/// </summary>
public class ED_SlideBar : MonoBehaviour
{
    public UnityEngine.Renderer BarLight;

    private float m_Progress;                // Custom value for the shader
    /// <summary>
    /// Every assignment pushes the value to the shader, so Progress is the single source for the
    /// bar fill.
    /// </summary>
    public float Progress
    {
        get { return m_Progress; }
        set 
        { 
            m_Progress = value; 
            // Reading .material gives this renderer its own material instance, so bars fill
            // independently.
            BarLight.renderer.material.SetFloat("_Progress", m_Progress); 
        }
    }

    public float DepleteDuration = 1.0f;    // Time to deplete progress
    public float WidthToCover = 3.0f;        // The length Edison needs to sweep to cover the entire bar
    /// <summary>
    /// Progress idles at FillCrop and counts as full at 1 - FillCrop; with 0.2 the bar rests at 0.2
    /// and fills at 0.8.
    /// </summary>
    public float FillCrop = 0.2f;           // A margin between empty/full in progress

    private bool m_InTrigger;
    private bool m_Activating;
    private float m_XOnStart;

    private ED_LightCount m_LightCount;

    void Awake()
    {
        // Hack - setting larger bounds, so the billboard isn't affected by the bar's mesh bounds
        Mesh sharedMesh = BarLight.GetComponent<MeshFilter>().sharedMesh;
        // Widened bounds keep the renderer from being culled while the billboard extends past the
        // mesh.
        sharedMesh.bounds = new Bounds(sharedMesh.bounds.center, Vector3.one * 4.0f);

        m_LightCount = GetComponent<ED_LightCount>();
        // The light counter asks this bar whether it is on screen through the bar light's
        // visibility.
        m_LightCount.IsVisible = CheckIsVisible;

        ED_Controller.Instance.ResetLevelEvent += ResetLevelHandler;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Body")
        {
            m_InTrigger = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Body")
        {
            m_InTrigger = false;
        }
    }

    void Update()
    {
        // Check if should start
        if (!m_Activating && m_InTrigger && ED_Controller.Instance.IsPlayerSliding())
        {
            // Sliding is measured from this x, so leaving and re-entering restarts the distance
            // from the new spot.
            m_Activating = true;
            m_XOnStart = ED_Controller.Instance.PlayerPos().x;
            ED_Controller.Instance.StartSlideBar();
        }
        else if (m_Activating)
        {
            // Check if it should stop
            if (!m_InTrigger || !ED_Controller.Instance.IsPlayerSliding())
            {
                m_Activating = false;
                ED_Controller.Instance.StopSlideBar();
            }
        }

        // Update display amount
        if (m_Activating)
        {
			// Calculate amount of slide
            float playerPosX = ED_Controller.Instance.PlayerPos().x;
			// Absolute distance lets a slide in either direction fill the bar.
			float playerSlideDist = Mathf.Abs(m_XOnStart - playerPosX);
            // With WidthToCover 3 and FillCrop 0.2, the bar completes after 2.4 units of slide.
            Progress = playerSlideDist / WidthToCover;
			
			// If activated, turn on bar and stop slide
            if (Progress >= (1.0f - FillCrop)) 
            {
                // Turning off the trigger and this component makes completion permanent until
                // ResetLevelHandler runs.
                collider.enabled = false;
                m_InTrigger = false;
				m_LightCount.NumUnlit = 0;
                ED_Controller.Instance.SlideBarOn(transform.position.x, transform.position.y + 2.8f);
                ED_Controller.Instance.StopSlideBar();
                
				// Disabled
                enabled = false;
            }
        }
        else if (Progress > FillCrop)
        {
            // When not sliding, drains back to FillCrop at full range per DepleteDuration seconds
            // and never drops below it.
            Progress = Mathf.Max(FillCrop, Progress - Time.deltaTime / DepleteDuration);
        }
    }

    void ResetLevelHandler()
    {
        // Re-enables everything the completion step switched off and puts the bar back to one
        // unlit light.
        enabled = true;
        collider.enabled = true;
        m_LightCount.NumUnlit = 1;

        m_InTrigger = false;
        m_Activating = false;
        
        Progress = FillCrop;
    }

    bool CheckIsVisible()
    {
        return BarLight.isVisible;
    }
}
