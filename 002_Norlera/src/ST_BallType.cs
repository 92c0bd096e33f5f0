// The game's ST_BallType: tags a Stomp ball's root object with its colour.
using UnityEngine;

/// <summary>
/// Sits on the ball's root object; triggers read it through the collider's parent.
/// </summary>
public class ST_BallType : MonoBehaviour
{
    public ST_PoolManager.ST_PoolTypeBalls BallType;
}
