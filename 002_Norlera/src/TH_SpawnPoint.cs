/*
 * Marks a spawn location, with the scene it is entered from and whether it is the default spawn.
 */
using UnityEngine;

public class TH_SpawnPoint : MonoBehaviour {
	public Scenes_Ench ComingFrom;
	public bool DefaultSpawn;
}
