using UnityEngine;

/// <summary>
/// Marks a collider in collision space that never moves (BE_CSTrigger requires it); it holds no
/// state of its own.
/// </summary>
public class CollisionStatic : MonoBehaviour
{
}
