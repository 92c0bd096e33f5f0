/*
 * Empty component that only adds a Debug/DebugInputs entry to the component menu.
 */
using UnityEngine;

[AddComponentMenu("Custom/BE/Debug/DebugInputs")]
public class BE_DebugInputs : MonoBehaviour {
}
