/*
 * Editor-side helper for tile levels: it switches every ED_Platform component in the scene on or
 * off at once, and spawns mud-to-rock transition tiles by mapping a TileType onto the
 * ED_BuildHelper.TransitionTile of the same name, some with a random variant suffix.
 */
using UnityEngine;

public class ED_TileHelper : MonoBehaviour 
{
	public struct ED_TilePatternEntry 
	{
		public int[] Entries;
		public TileType TType;
		
		public ED_TilePatternEntry(TileType tType, int[] entries)
		{
			TType = tType;
			Entries = entries;
		}
	}

    const string SDoubles = "__Doubles";
	
    [HideInInspector]
    public bool PlatformEnabled = true;

    public void SetPlatformEnabled(bool isEnabled)
    {
        PlatformEnabled = isEnabled;
        // Finds the platform components of active objects across the scene; PlatformEnabled only
        // records the last value applied.
        var platforms = FindObjectsOfType(typeof(ED_Platform)) as ED_Platform[];
        foreach (ED_Platform platform in platforms)
        {
            platform.enabled = isEnabled;
        }
    }

    /// <summary>
    /// Create a transition tile of specified type.
    /// </summary>
    void CreateTile(GameObject original, TileType ttype)
    {
        // Create the proper tile
        GameObject prefab = null;
        switch (ttype)
        {
            case TileType.MudRock_Corner_UL:
            case TileType.MudRock_Corner_UR:
            case TileType.MudRock_Corner_DL:
            case TileType.MudRock_Corner_DR:
            case TileType.MudRock_Border_UL:
            case TileType.MudRock_Border_UR:
            case TileType.MudRock_Border_DL:
            case TileType.MudRock_Border_DR:
                // Corner and diagonal border types share their exact name with a TransitionTile
                // value, which Enum.Parse looks up; a name with no match throws.
                prefab = ED_BuildHelper.Instance.GetTile((ED_BuildHelper.TransitionTile)System.Enum.Parse(typeof(ED_BuildHelper.TransitionTile), ttype.ToString()));
                break;
            case TileType.MudRock_Border_U:
            case TileType.MudRock_Border_D:
                // Random.Range with integer bounds excludes the maximum, so up and down borders
                // take variant 1 to 3, for example MudRock_Border_U_2.
                prefab = ED_BuildHelper.Instance.GetTile((ED_BuildHelper.TransitionTile)System.Enum.Parse(typeof(ED_BuildHelper.TransitionTile), ttype.ToString() + "_" + Random.Range(1, 4)));
                break;
            case TileType.MudRock_Border_L:
            case TileType.MudRock_Border_R:
                // Left and right borders have two variants, with suffix 1 or 2.
                prefab = ED_BuildHelper.Instance.GetTile((ED_BuildHelper.TransitionTile)System.Enum.Parse(typeof(ED_BuildHelper.TransitionTile), ttype.ToString() + "_" + Random.Range(1, 3)));
                break;
            default:
                break;
        }
        // The clone takes the original's position, rotation and parent; the original itself is
        // left in place.
        GameObject spawn = (GameObject)Instantiate(prefab, original.transform.position, original.transform.rotation);
        spawn.transform.parent = original.transform.parent;
    }
	
	public enum TileType
	{
        Mud,                    // Normal mud
		Rock,					// Normal rock

        MudRock_Corner_UL,      // Corner transitions
        MudRock_Corner_UR,
        MudRock_Corner_DL,
        MudRock_Corner_DR,
        MudRock_Border_UL,      // Border transitions
        MudRock_Border_UR,
        MudRock_Border_DL,
        MudRock_Border_DR,
        MudRock_Border_L,
        MudRock_Border_R,
        MudRock_Border_U,
        MudRock_Border_D,
	}
	
	[System.Flags]
	enum Tile
	{
		IsMud = 1 << 0,			// The tile is flagged as mud
		IsEmpty = 1 << 1,		// The tile is flagged as not mud (but could be rock)
	}
}
