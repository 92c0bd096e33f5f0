/*
 * Holds the name of the scene that GardenGUI loads when this button is clicked.
 */
using UnityEngine;

public class Garden_BtnStart : MonoBehaviour {

    public string LevelToLoad;
}
