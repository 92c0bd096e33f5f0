using UnityEngine;

/// <summary>
/// Tween holder that BE_TutorialTilt requires on its object; nothing calls into it.
/// </summary>
public class EasyTween : MonoBehaviour
{
}
