/*
 * Lays out a row of Width VZone objects, one unit apart and Height tall, framed by four kill
 * triggers just outside them. UpdateZones edits the children in place, keeps the Zones list in
 * step, and does nothing once zone count and height already match.
 */
using UnityEngine;

public class ED_ZoneBuilder : MonoBehaviour
{
    const float ZoneWidth = .7f;

    // Width in number of zones
    [Range(10, 400)]
    public int Width;
    [Range(10, 400)]
    public int Height;

    public GameObject VZonePrefab;
    public GameObject KillTriggerPrefab;

    [HideInInspector]
    public System.Collections.Generic.List<GameObject> Zones;

    /// <summary>
    /// Updates /instantiates the zones
    /// </summary>
    public void UpdateZones()
    {
        if (KillTriggerPrefab == null)
        {
            // We're run in editor probably
            return;
        }

        // The first zone's y-scale holds the height last applied, so a change to Width or Height
        // is what starts a rebuild.
        if (Zones.Count != Width || Height != Zones[0].transform.localScale.y)
        {
            // Do the triggers
            ED_KillTrigger[] kts = GetComponentsInChildren<ED_KillTrigger>();
            if (kts.Length == 0)
            {
                // Four triggers are created only when none exist; later runs reuse them in the
                // order GetComponentsInChildren returns them.
                for (int i = 0; i < 4; i++)
                {
                    var go = (GameObject)Instantiate(KillTriggerPrefab);
                    go.name = "KillTrigger";
                    go.transform.parent = transform;
                }
                kts = GetComponentsInChildren<ED_KillTrigger>();
            }

            // Scale and Position triggers
            kts[0].transform.localScale = new Vector3(4, Height + 8, 4);
            kts[1].transform.localScale = new Vector3(4, Height + 8, 4);
            kts[2].transform.localScale = new Vector3(Width + 8, 4, 4);
            kts[3].transform.localScale = new Vector3(Width + 8, 4, 4);

            // With Width 20 and Height 30, the side triggers are centred at x = -2.5 and 21.5, and
            // the top and bottom ones at x = 9.5, y = ±17, which is the middle of zones at x 0 to
            // 19 and 2 beyond their half-height of 15.
            kts[0].transform.localPosition = new Vector3(-2.5f, 0, 0);
            kts[1].transform.localPosition = new Vector3(Width + 1.5f, 0, 0);
            kts[2].transform.localPosition = new Vector3((Width / 2f) - .5f, Height / 2f + 2, 0);
            kts[3].transform.localPosition = new Vector3((Width / 2f) - .5f, -Height / 2f - 2, 0);
        }
        else
        {
            return;
        }

        if (Zones.Count != Width)
        {
            if (Zones.Count < Width)
            {
                // Instantiate VZones
                for (int i = Zones.Count; i < Width; i++)
                {
                    GameObject vzone = (GameObject)Instantiate(VZonePrefab);
                    vzone.name = "ED_VZone_" + i.ToString("00");
                    vzone.transform.parent = transform;
                    vzone.transform.localPosition = new Vector3(i, 0, 0);
                    vzone.transform.localScale = new Vector3(ZoneWidth, Height, 4);
                    Zones.Add(vzone);
                }
            }
            else
            {
                // Destroy excess zones
                for (int i = Zones.Count - 1; i >= Width; i--)
                {
                    // The loop walks down from the end, so removing entries does not shift the
                    // ones it has yet to visit.
                    GameObject zone = Zones[i];
                    DestroyImmediate(Zones[i]);
                    Zones.Remove(zone);
                }
            }
        }

        // Meaning vzone arguments have changed update prefabs
        if (Height != Zones[0].transform.localScale.y)
        {
            for (int i = 0; i < Zones.Count; i++)
            {
                Zones[i].transform.localScale = new Vector3(ZoneWidth, Height, 4);
            }
        }
    }
}
