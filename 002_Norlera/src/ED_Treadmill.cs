using UnityEngine;
using System.Collections;

[RequireComponent(typeof(BoxCollider))]         // Used to get player movement velocity
public class ED_Treadmill : MonoBehaviour 
{
    /// <summary>
    /// Five steps cover one full texture offset cycle.
    /// </summary>
    const float OffsetStep = 0.2f;              // Distance per single texture offset shift

    private Material m_Material;                // UV
    private float m_Offset;

    private float m_Timer;                      // Offset timer
    
    public bool IsRight = true;                 // Whether pushes Edison to the right
    /// <summary>
    /// With Interval 0.05 the texture moves 0.2 every 0.05s, one full cycle every 0.25s.
    /// </summary>
    public float Interval = 0.05f;              // Delay between texture offset changing, also used as an approximate of frame time
    /// <summary>
    /// Pushing speed is ForceMultiplier / Interval: 10 / 0.05 = 200, so changing Interval also
    /// changes the push.
    /// </summary>
    public float ForceMultiplier = 10f;         // Multiply by target velocity to calculate the float for, undeterministic with the variable Interval

    /// <summary>
    /// Counts centre tiles only; an end tile is added on each side, so Width + 2 tiles are built.
    /// </summary>
    public int Width = 1;                       // Size of tiles between the ends of the platform
    
    /// <summary>
    /// On editor update
    /// </summary>
    public void EditorUpdate()
    {
        // Min
        Width = Mathf.Max(1, Width);

        // Destroy all children
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            // Removes all children, including the collider object, so every rebuild starts from an
            // empty hierarchy.
            DestroyImmediate(transform.GetChild(i).gameObject);
        }

        // Index 0 is the left end, Width + 1 the right end, and everything between is a centre
        // tile at x = i.
        for (int i = 0; i < Width + 2; i++)
        {
            // Get the type
            ED_BuildHelper.TreadmillTile type = ED_BuildHelper.TreadmillTile.Center;
            if (i == 0)
            {
                type = ED_BuildHelper.TreadmillTile.Left;
            }
            else if (i == Width + 1)
            {
                type = ED_BuildHelper.TreadmillTile.Right;
            }
            
            // Create
            GameObject newTile1 = (GameObject)Instantiate(ED_BuildHelper.Instance.GetTile(type));
            newTile1.transform.parent = transform;
            newTile1.transform.localPosition = new Vector3(i, 0, 0);
        }

        // Create a gameobject for collider
        float collPartWidth = (Width + 2) / 2f - 0.5f;
        GameObject goColl = new GameObject("Collider");
        goColl.transform.parent = transform;
        // Solid collider covering the whole strip; the root BoxCollider below acts as the trigger
        // that feeds the push.
        goColl.AddComponent<BoxCollider>();
        goColl.transform.localPosition = new Vector3(collPartWidth, 0, 0);
        goColl.transform.localScale = new Vector3(Width + 2, 1, 4);

        // Create a box collider
        BoxCollider bxColl = GetComponent<BoxCollider>();
        // Thin box raised to 0.75 so it only catches a body standing on top.
        bxColl.size = new Vector3(Width + 2, 0.5f, 4);
        bxColl.center = new Vector3(collPartWidth, .75f, 0);
    }

	void Awake()
	{
        // Create fx
        AudioSource audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.loop = true;
        audioSource.clip = ED_AudioManager.Instance.ClipTreadmill;
        audioSource.Play();

        // Share materials
        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        // Every child renderer shares the first one's material, so a single offset update animates
        // the whole strip; there must be at least one renderer.
        m_Material = renderers[0].material;
        foreach (Renderer renderer in renderers)
        {
            renderer.material = m_Material;
        }
	}

    void Start()
    {
        m_Timer = 0;
    }

    void Update()
    {
        // Add dt
        m_Timer += Time.deltaTime;

        // Update
        while (m_Timer >= Interval)
        {
            // Update timer
            m_Timer -= Interval;

            // Change offset
            if (IsRight)
            {
                StepRight();
            }
            else
            {
                StepLeft();
            }

            // Update single UV
            UpdateUV();
        }
    }

    /// <summary>
    /// Animate treadmill tile
    /// </summary>
    IEnumerator AnimationCR()
    {
        // Runs the same stepping as Update, but on its own timer.
        while (true)
        {
            // Step
            if (IsRight)
            {
                StepRight();
            }
            else
            {
                StepLeft();
            }

            // Update UV
            UpdateUV();
            yield return new WaitForSeconds(Interval);
        }
    }

    /// <summary>
    /// Step offset to left
    /// </summary>
    void StepLeft()
    {
        // Wraps from 1 back to 0.
        m_Offset += OffsetStep;
        if (m_Offset >= 1.0f)
        {
            m_Offset = 0;
        }
    }

    /// <summary>
    /// Step offset to right
    /// </summary>
    void StepRight()
    {
        // Wraps from 0 back to 1.
        m_Offset -= OffsetStep;
        if (m_Offset <= 0.0f)
        {
            m_Offset = 1.0f;
        }
    }

    /// <summary>
    /// Update shared material
    /// </summary>
    void UpdateUV()
    {
        m_Material.mainTextureOffset = new Vector2(m_Offset, 0);
    }

    void OnTriggerStay(Collider other)
    {
        if (other.tag == "Body")
        {
            // Sent every physics step while the body is inside; the sign gives the direction.
            float speed = ForceMultiplier / Interval;
            ED_Controller.Instance.UpdateTreadmill(IsRight ? speed : -speed);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Body")
        {
            // Leaving the trigger ends the push entirely.
            ED_Controller.Instance.StopTreadmill();
        }
    }
}
