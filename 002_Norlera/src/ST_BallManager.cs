// The game's ST_BallManager: hands out the pooled helper balls and reports each one that appears.
using System;
using UnityEngine;

/// <summary>
/// Takes a helper ball of a colour from the pool; every time that ball comes alive (spawn or
/// respawn) BallAppearedEvent is raised with it.
/// </summary>
public class ST_BallManager : MonoBehaviour
{
    public event Action<ST_BallController> BallAppearedEvent = delegate { };

    public ST_BallController GetBall(ST_PoolManager.ST_PoolTypeBalls type)
    {
        // The pooled object is the ball's root (with ST_BallType); the controller sits below it.
        ST_BallController ball = ST_PoolManager.Instance.FetchBall(type).GetComponentInChildren<ST_BallController>();
        ball.BallAliveEvent += () => BallAppearedEvent(ball);
        return ball;
    }
}
