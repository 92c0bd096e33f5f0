/*
 * Holds tile prefab lists, each indexed by the ordinal of its matching enum, with one GetTile
 * overload per enum. Create<TEnum> resizes a list to the enum's value count by padding with nulls
 * or trimming from the end, so every enum value has a slot. Instance is found lazily in the scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ED_BuildHelper : MonoBehaviour {

	public enum FullTile {
		Mud_1,
		Mud_2,
		Mud_3,
		Mud_4,
		Rock_1,
		Rock_2,
		Rock_3,
		Rock_4,
		Iron
	}
	
	public enum HalfTile {
		Mud,
		Rock,
		Stone,
		Wood
	}

	public enum FloorTile {
		Rock_1,
		Rock_2,
		Iron_1,
		Iron_2,
		Wood_1,
		Wood_2
	}

	public enum BridgeTile {
		Iron_1,
		Iron_2,
		Iron_3,
		Wood_1,
		Wood_2,
		Wood_3
	}

	public enum TreadmillTile {
		Left,
		Center,
		Right
	}
	
	public enum TransitionTile {
		MudRock_Corner_UL,
		MudRock_Corner_UR,
		MudRock_Corner_DL,
		MudRock_Corner_DR,
		MudRock_Border_UL,
		MudRock_Border_UR,
		MudRock_Border_DL,
		MudRock_Border_DR,
		MudRock_Border_L_1,
		MudRock_Border_L_2,
		MudRock_Border_L_3,
		MudRock_Border_R_1,
		MudRock_Border_R_2,
		MudRock_Border_R_3,
		MudRock_Border_U_1,
		MudRock_Border_U_2,
		MudRock_Border_U_3,
		MudRock_Border_U_4,
		MudRock_Border_D_1,
		MudRock_Border_D_2,
		MudRock_Border_D_3,
		MudRock_Border_D_4
	}

	public List<GameObject> FullTiles;
	public List<GameObject> HalfTiles;
	public List<GameObject> FloorTiles;
	public List<GameObject> BridgeTiles;
	public List<GameObject> TreadmillTiles;
	public List<GameObject> TransitionTiles;

	private static ED_BuildHelper m_Instance = null;
	public static ED_BuildHelper Instance {
		get {
			if (!m_Instance) {
				m_Instance = FindObjectOfType(typeof(ED_BuildHelper)) as ED_BuildHelper;
			}
			return m_Instance;
		}
	}

	void OnDestroy() {
		Destroy(m_Instance);
		m_Instance = null;
	}


	/// <summary>
	/// The enum value cast to int is the list index, so FullTile.Rock_1 (ordinal 4) reads
	/// FullTiles[4]. A slot is null until assigned, and a list shorter than the enum throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	public GameObject GetTile (FullTile tile) {
		return FullTiles[(int)tile];
	}

	public GameObject GetTile (HalfTile tile) {
		return HalfTiles[(int)tile];
	}

	public GameObject GetTile (FloorTile tile) {
		return FloorTiles[(int)tile];
	}

	public GameObject GetTile (BridgeTile tile) {
		return BridgeTiles[(int)tile];
	}

	public GameObject GetTile (TreadmillTile tile) {
		return TreadmillTiles[(int)tile];
	}

	public GameObject GetTile (TransitionTile tile) {
		return TransitionTiles[(int)tile];
	}

	/// <summary>
	/// The constraint only approximates an enum, and Enum.GetValues throws ArgumentException for
	/// any other struct. With HalfTile (4 values), a 2-entry list gains two nulls and a 6-entry
	/// list loses indexes 5 and 4. Surviving entries keep their positions, so reordering the enum
	/// leaves assigned prefabs under the wrong values.
	/// </summary>
	public void Create<TEnum>(List<GameObject> collection) where TEnum : struct, IConvertible, IComparable, IFormattable {


		TEnum[] enums = (TEnum[])Enum.GetValues(typeof(TEnum));
		if (collection.Count == 0 || collection.Count != enums.Length) {

			if (collection.Count < enums.Length) {
				for (int i = collection.Count; i < enums.Length; i ++) {
					
					// Empty entries are added; nothing is instantiated here.
					collection.Add(null);
				}
			}
			else if (collection.Count > enums.Length) {
				// Removing from the end downward keeps the indexes still to be visited from
				// shifting.
				for (int i = collection.Count-1; i >= enums.Length; i --) {
					collection.RemoveAt(i);
				}
			} 

		}
	}
}
