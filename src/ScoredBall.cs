using UnityEngine;

/// <summary>
/// Contains information about the ball
/// which is scored and about hole it is scored to
/// </summary>
public class ScoredBall {
    public int ballId;
    /// <summary>
    /// Index of the pocket; GameRules uses it as a key into Constants.Table.oppositeHoles.
    /// </summary>
    public int hole;

    public ScoredBall(int _ballId, int _hole) {
        ballId = _ballId;
        hole = _hole;
    }
}
