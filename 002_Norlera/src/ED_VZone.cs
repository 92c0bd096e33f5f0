using UnityEngine;

/// <summary>
/// Used in a "VZone", notifies boundaries and replaces the kill triggers when Edison gets deep
/// </summary>
public class ED_VZone : MonoBehaviour 
{
    void OnTriggerExit(Collider other)
    {
        if(other.tag == "Body")
        {
            // Only the exit is reported; the controller decides what leaving a zone means.
            ED_Controller.Instance.VZoneExit();
        }
    }
}
