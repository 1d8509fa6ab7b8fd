/*
 * Chooses and fires a computer opponent's pool shot. Actor holds each player's state, and
 * InitializeComputer sets a scoring chance and the shot algorithms that the game's difficulty
 * allows. The StartAI coroutine works on the table's XZ plane with y forced to 0. For each owned
 * ball and each hole it gathers candidate Selections, each with a Factor score: direct shots,
 * shots where the object ball banks off a cushion line, and shots where the cue ball banks first.
 * SelectBestShot then takes the highest Factor and may nudge its velocity into a miss, and StartAI
 * passes that velocity to the Cue singleton.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameVars;

/// <summary>
/// Mono AOT and IL2CPP recognise an attribute with this name on static methods handed to native
/// code as callbacks. The constructor takes the delegate type and keeps nothing.
/// </summary>
public sealed class MonoPInvokeCallbackAttribute : System.Attribute
{
    public MonoPInvokeCallbackAttribute(System.Type type)
    {

    }
}

#region Actor Class
/// <summary>
/// One candidate shot: the cue velocity to apply, the object ball and hole indices it aims for, the
/// algorithm that produced it, and Factor, its score, where SelectBestShot prefers a higher value.
/// A Selection is a class, so changing a returned Selection changes the same object that stays in
/// the pool.
/// </summary>
public class Selection
{
    public Vector3 Velocity;
    public int Ball;
    public int Hole;
    public float Factor;
    public AIAlgorithms Algorithm;
    public Selection(Vector3 velocity, int ball, int hole, float factor, AIAlgorithms algorithm)
    {
        Velocity = velocity;
        Ball = ball;
        Hole = hole;
        Factor = factor;
        Algorithm = algorithm;
    }

}
public class Actor
{
    /// <summary>
    /// StartAI compares this with System.Convert.ToInt32 of a ball's dedicatedForActor to decide
    /// which balls this actor may pot, so ids must match that enum's numeric values.
    /// </summary>
    public uint id;
    public bool player;
    public string name;
    public int fouls;
    public int points;
    public List<int> ballsToScore = new List<int>();
    public int selectedBall, selectedHole;
    public EnumSet<ActorPermissons> permissions = new EnumSet<ActorPermissons>();
    //AI parameters
    float scoreChance;
    EnumSet<AIAlgorithms> aiAlgorithms = new EnumSet<AIAlgorithms>();
    /// <summary>
    /// StartAI clears this list at its start, then it and its local functions fill it, and
    /// SelectBestShot reads it.
    /// </summary>
    List<Selection> selectionPool = new List<Selection>();

    public Actor()
    {
    }

    public void InitializePlayer(uint _id)
    {
        id = _id;
        player = true;
    }

    /// <summary>
    /// Each harder level keeps the previous level's algorithms and adds one. Easy allows only
    /// DirectShot, and Extreme adds CueBallPostCollisionPath, which makes the bank-shot scorers
    /// drop shots that IsSideShot flags. A difficulty outside the four cases leaves scoreChance and
    /// aiAlgorithms as they were.
    /// </summary>
    public void InitializeComputer(uint _id)
    {
        id = _id;
        player = false;
        switch (Singleton<Game>.Instance.gameDifficulty)
        {
            case GameDifficulty.Easy:
                scoreChance = Constants.AI.chanceToScoreEasy;
                aiAlgorithms.Set(new List<AIAlgorithms>()
                {
                    AIAlgorithms.DirectShot
                });
                break;
            case GameDifficulty.Medium:
                scoreChance = Constants.AI.chanceToScoreMedium;
                aiAlgorithms.Set(new List<AIAlgorithms>()
                {
                    AIAlgorithms.DirectShot,
                    AIAlgorithms.CueBallReflection,
                });
                break;
            case GameDifficulty.Hard:
                scoreChance = Constants.AI.chanceToScoreHard;
                aiAlgorithms.Set(new List<AIAlgorithms>()
                {
                    AIAlgorithms.DirectShot,
                    AIAlgorithms.CueBallReflection,
                    AIAlgorithms.TargetBallReflection
                });
                break;
            case GameDifficulty.Extreme:
                scoreChance = Constants.AI.chanceToScoreExtreme;
                aiAlgorithms.Set(new List<AIAlgorithms>()
                {
                    AIAlgorithms.DirectShot,
                    AIAlgorithms.CueBallReflection,
                    AIAlgorithms.TargetBallReflection,
                    AIAlgorithms.CueBallPostCollisionPath
                });
                break;
        }
    }

    /// <summary>
    /// Coroutine that scores each of its own active balls from 1 to 15 against all six holes. It
    /// waits 2 to 4 seconds after each hole, 12 to 24 seconds in all, then fires the best shot.
    /// Ball 0 is the cue ball, and balls must hold at least 16 entries.
    /// </summary>
    public IEnumerator StartAI()
    {
        Game matchData = Singleton<Game>.Instance;
        // Cleared first so that candidates from an earlier turn never compete with this one.
        selectionPool.Clear();

        Cue cue = Singleton<Cue>.Instance;
        List<Ball> balls = matchData.balls;

        // Read once, before any wait. Each object ball's position is read later, as its hole comes
        // up, after the earlier pauses.
        Vector3 whiteBallPosition = new Vector3(balls[0].position.x, 0.0f, balls[0].position.z);
        Vector3 targetBallPosition = Vector3.zero;
        Vector3 holePosition = Vector3.zero;

        Vector3 vecWhiteToTarget = Vector3.zero;
        Vector3 vecTargetToHole;
        Vector3 artificialHitPos = Vector3.zero;
        float distTargetToHole = 0.0f;
        float directAngle = 0.0f;

        int holeTarget = 0;
        int targetBallShotID = 0;

        #region AI functions
        // Projects the obstacle onto line A→B: ballShadowLenght is its distance along the line and
        // ballDistance its distance off the line. It returns true when the obstacle is within 0.15
        // of the line and its projection falls no more than 0.15 beyond either end. Example: A
        // (0,0,0), B (2,0,0) and obstacle (1,0,0.1) give shadow 1 and distance 0.1, so true.
        // Obstacle (2.2,0,0) lies on the line, but its shadow 2.2 exceeds 2.15, so false.
        bool IsObstacleOnPath(Vector3 pointA, Vector3 pointB, Vector3 obstacle)
        {
            Vector3 pointsVec = pointB - pointA;
            float pointsLenght = Vector3.Magnitude(pointsVec);
            pointsVec.Normalize();

            Vector3 pointObstacleVec = obstacle - pointA;
            float ballShadowLenght = Vector3.Dot(pointObstacleVec, pointsVec);
            Vector3 ballShadow = pointsVec * ballShadowLenght;

            Vector3 ballPerpendicular = Vector3.Normalize(pointObstacleVec - ballShadow);
            float ballDistance = Vector3.Dot(pointObstacleVec, ballPerpendicular);

            if (ballDistance < 0.15f && ballShadowLenght > -0.15f && ballShadowLenght < (pointsLenght + 0.15f))
                return true;
            else
                return false;
        }

        // True when any active ball other than ball 0 and currentBall lies near the segment, as
        // tested by IsObstacleOnPath.
        bool RaycastBalls(Vector3 pointA, Vector3 pointB, int currentBall)
        {
            foreach (Ball ball in balls)
            {
                if (ball.isActive == false || ball.id == currentBall || ball.id == 0)
                    continue;
                Vector3 ballPosition = new Vector3(ball.position.x, 0f, ball.position.z);

                if (IsObstacleOnPath(pointA, pointB, ballPosition) == true)
                    return true;
            }

            return false;
        }

        // Works like RaycastBalls but also ignores every ball this actor may pot, its own or
        // DedicatedForActor.Both, so only the other balls count as blockers.
        bool RaycastBallsMult(Vector3 pointA, Vector3 pointB, int currentBall)
        {
            foreach (Ball ball in balls)
            {
                bool isOwn = System.Convert.ToInt32(ball.dedicatedForActor) == this.id ||
                               ball.dedicatedForActor == DedicatedForActor.Both;

                if (ball.isActive == false || ball.id == currentBall || ball.id == 0 || isOwn)
                    continue;
                Vector3 ballPosition = new Vector3(ball.position.x, 0f, ball.position.z);

                if (IsObstacleOnPath(pointA, pointB, ballPosition) == true)
                    return true;
            }

            return false;
        }

        // Models the cue ball's path after contact as the perpendicular to the object ball's
        // direction from collisionPosVec. The cross-product sign test turns that perpendicular to
        // the side away from the object ball, with a forward part along the cue's travel: cue
        // along +x and object ball towards +x+z give a perpendicular towards +x−z. It returns true
        // when the perpendicular crosses a hole that is nearer than targetBallDestination, as
        // Utility.IntersectsXZLine judges against the hole's left and right edge points.
        bool IsSideShot(Vector3 whitePosVec, Vector3 collisionPosVec, Vector3 targetBallPos, Vector3 targetBallDestination)
        {
            Vector3 vecCueDirection = collisionPosVec - whitePosVec;
            Vector3 vecTargetDirection = targetBallPos - collisionPosVec;
            Vector3 perpendicularVecTargetDirection = new Vector3(-1 * vecTargetDirection.z, 0, vecTargetDirection.x);
            float targetDestinationDistance = Vector3.Magnitude(targetBallDestination - collisionPosVec);


            if (Vector3.Cross(vecCueDirection, vecTargetDirection).y < 0)
                perpendicularVecTargetDirection = -perpendicularVecTargetDirection;

            for (int i = 0; i < Constants.Table.maxHoles; ++i)
            {
                float holeDistance = Vector3.Magnitude(Constants.Table.holes[i] - collisionPosVec);
                bool objectIsInBetween = Utility.IntersectsXZLine(	perpendicularVecTargetDirection,
																	Constants.Table.holesLeftEdge[i] - collisionPosVec,
																	Constants.Table.holesRightEdge[i] - collisionPosVec);
                if (holeDistance < targetDestinationDistance && objectIsInBetween)
                    return true;
            }

            return false;
        }

        // Returns the point on the cushion line z = edge where a path from point_A bounces to
        // point_B. It uses similar triangles on the two points' z distances to that line. Example:
        // A (0,0,1), B (4,0,1) and edge 3 give distances 2 and 2 and an offset of 2·(−4)/4 = −2,
        // so the point is (2,0,3).
        Vector3 FindXEdgeReflection(Vector3 point_A, Vector3 point_B, float edge)
        {
            float xDistance = point_A.x - point_B.x;
            float zDistance_A = edge - point_A.z;
            float zDistance_B = edge - point_B.z;

            float xDistanceToBoundary = (zDistance_A * xDistance) / (zDistance_B + zDistance_A);

            Vector3 edgeReflection = new Vector3(point_A.x - xDistanceToBoundary, 0.0f, edge);

            return edgeReflection;
        }

        // Same construction for the line x = edge: it splits the z gap between the points in
        // proportion to their x distances to the line.
        Vector3 FindZEdgeReflection(Vector3 point_A, Vector3 point_B, float edge)
        {
            float zDistance = point_A.z - point_B.z;
            float xDistance_A = edge - point_A.x;
            float xDistance_B = edge - point_B.x;

            float zDistanceToBoundary = (xDistance_A * zDistance) / (xDistance_A + xDistance_B);

            Vector3 edgeReflection = new Vector3(edge, 0.0f, point_A.z - zDistanceToBoundary);


            return edgeReflection;
        }

        // Reads the captured holeTarget and holePosition, so it applies to the hole now being
        // examined. Only hole indices 1 and 4 are tested. The path is refused when either edge
        // point of that hole lies within 0.15 of the segment from pointPos to the hole; every
        // other hole returns false.
        bool CheckIfBackShot(Vector3 pointPos)
        {
            if (holeTarget == 1)
            {
                if (IsObstacleOnPath(pointPos, holePosition, Constants.Table.holesLeftEdge[1]) ||
                    IsObstacleOnPath(pointPos, holePosition, Constants.Table.holesRightEdge[1]))
                    return true;
            }

            if (holeTarget == 4)
            {
                if (IsObstacleOnPath(pointPos, holePosition, Constants.Table.holesLeftEdge[4]) ||
                    IsObstacleOnPath(pointPos, holePosition, Constants.Table.holesRightEdge[4]))
                    return true;
            }
            return false;
        }
        // Scores a shot where the object ball banks at reflectionPos into the current hole. It
        // reads holePosition, holeTarget, targetBallPosition and targetBallShotID from StartAI, so
        // it must run only after the loops have set them. The aim point is the object ball's
        // position pushed along the reflection-to-target direction by Utility.ClampLenght with
        // 0.15.
        void TargetBallReflectionPoolShot(Vector3 reflectionPos)
        {
            Vector3 vecReflectionToPocket = holePosition - reflectionPos;
            float distReflectionToPocket = vecReflectionToPocket.magnitude;

            Vector3 vecReflectionToTarget = targetBallPosition - reflectionPos;
            float distTargetToReflection = vecReflectionToTarget.magnitude;

            Vector3 vecArtificialHitPos = targetBallPosition + Utility.ClampLenght(vecReflectionToTarget, 0.15f);
            Vector3 vecArtificialHitPosDir = vecArtificialHitPos - whiteBallPosition;
            float distArtificialHitPos = vecArtificialHitPosDir.magnitude;

            // Cosine between the object ball's needed travel, from the ball towards the cushion,
            // and the cue's line of aim. The shot needs at least 0.30, which allows a cut of about
            // 72.5 degrees.
            float angleBetween = Vector3.Dot(Vector3.Normalize(-vecReflectionToTarget), Vector3.Normalize(vecArtificialHitPosDir));

            if (this.aiAlgorithms.Get(AIAlgorithms.CueBallPostCollisionPath) == true)
            {
                bool shadow = IsSideShot(whiteBallPosition, vecArtificialHitPos, targetBallPosition, reflectionPos);
                if (shadow == true)
                    return;
            }

            // Besides passing the angle test, the cue's line to the aim point must be clear of
            // other balls and the bank path must pass CheckIfBackShot.
            if (RaycastBalls(whiteBallPosition, vecArtificialHitPos, targetBallShotID) == false &&
                CheckIfBackShot(reflectionPos) == false && angleBetween >= 0.30f)
            {
                float velocityVecLenght = distReflectionToPocket + distTargetToReflection + distArtificialHitPos;
                // Thinner cuts and longer paths get more speed. A cosine of 0.8 and a total path
                // of 3 give 0.2·3·distanceToVelocityMultiplier + 0.75, while a dead-straight
                // cosine of 1 gives exactly 0.75.
                float velocityVecNormalizationVal = (1.0f - angleBetween) * velocityVecLenght * Constants.AI.distanceToVelocityMultiplier + 0.75f;

                Vector3 shootVelVec = Utility.ClampLenght(vecArtificialHitPosDir, velocityVecNormalizationVal);

                // Velocities whose x and z are both within 1e-6 of zero never enter the pool.
                // Factor rises with the cosine and falls as the path lengthens, scaled by
                // targetBallReflectionMultipier.
                if (Mathf.Abs(shootVelVec.x) > 0.000001f || Mathf.Abs(shootVelVec.z) > 0.000001f)
                    this.selectionPool.Add(new Selection(shootVelVec, targetBallShotID, holeTarget, Constants.AI.targetBallReflectionMultipier * (angleBetween * Constants.AI.angleMultiplier + (Constants.AI.distanceMultiplier / velocityVecLenght)), AIAlgorithms.TargetBallReflection));
            }
        }

        // Scores a shot where the cue ball banks at reflectionPos and then travels to
        // artificialHitPos. It reads artificialHitPos, vecWhiteToTarget, distTargetToHole,
        // holeTarget and targetBallShotID from StartAI, so those must be set for the current ball
        // and hole first. Its angle test needs a cosine of at least 0.20, and speed and Factor
        // follow the target-bank formula scaled by cueBallReflectionMultipier.
        void CueBallReflectionPoolShot(Vector3 reflectionPos)
        {
            Vector3 vecWhiteToReflection = reflectionPos - whiteBallPosition;
            float distWhiteToReflection = vecWhiteToReflection.magnitude;

            Vector3 vecReflectionToHit = artificialHitPos - reflectionPos;
            float distReflectionToHit = vecReflectionToHit.magnitude;

            float angleBetween = Vector3.Dot(Vector3.Normalize(vecReflectionToHit), Vector3.Normalize(-vecWhiteToTarget));

            if (this.aiAlgorithms.Get(AIAlgorithms.CueBallPostCollisionPath) == true)
            {
                // Here the cue ball reaches the hit point from reflectionPos, so that point is the
                // start passed to IsSideShot, and the object ball's destination is the hole.
                bool shadow = IsSideShot(reflectionPos, artificialHitPos, targetBallPosition, holePosition);
                if (shadow == true)
                    return;
            }

            if (angleBetween >= 0.20f)
            {

                float velocityVecLenght = distWhiteToReflection + distReflectionToHit + distTargetToHole;
                float velocityVecNormalizationVal = (1.0f - angleBetween) * velocityVecLenght * Constants.AI.distanceToVelocityMultiplier + 0.75f;

                Vector3 shootVelVec = Utility.ClampLenght(vecWhiteToReflection, velocityVecNormalizationVal);

                if (Mathf.Abs(shootVelVec.x) > 0.000001f || Mathf.Abs(shootVelVec.z) > 0.000001f)
                    this.selectionPool.Add(new Selection(shootVelVec, targetBallShotID, holeTarget, Constants.AI.cueBallReflectionMultipier * (angleBetween * Constants.AI.angleMultiplier + (Constants.AI.distanceMultiplier / velocityVecLenght)), AIAlgorithms.CueBallReflection));
            }
        }
        #endregion

        // Delegates bound to the local functions. The loops below call most of them through these
        // holders, which runs the same code as a direct call.
        System.Func<Vector3, Vector3, Vector3, bool> IsObstacleOnPathHolder = IsObstacleOnPath;
        System.Func<Vector3, Vector3, int, bool> RaycastBallsHolder = RaycastBalls;
        System.Func<Vector3, Vector3, int, bool> RaycastBallsMultHolder = RaycastBallsMult;
        System.Func<Vector3, Vector3, Vector3, Vector3, bool> IsSideShotHolder = IsSideShot;
        System.Func<Vector3, bool> CheckIfBackShotHolder = CheckIfBackShot;
        System.Func<Vector3, Vector3, float, Vector3> FindXEdgeReflectionHolder = FindXEdgeReflection;
        System.Func<Vector3, Vector3, float, Vector3> FindZEdgeReflectionHolder = FindZEdgeReflection;
        System.Action<Vector3> TargetBallReflectionPoolShotHolder = TargetBallReflectionPoolShot;
        System.Action<Vector3> CueBallReflectionPoolShotHolder = CueBallReflectionPoolShot;

        //AI medium and AI high algorithms
        for (int i = 0; i < Constants.Table.maxHoles; i++)
        {
            // Set before the ball loop because the local functions read holeTarget and
            // holePosition.
            holeTarget = i;
            holePosition = Constants.Table.holes[i];

            for (int k = 1; k < Constants.Ball.maxBalls; k++)
            {
                // Skips the cue ball (k starts at 1), inactive balls, and balls that belong
                // neither to this actor nor to DedicatedForActor.Both.
                if (balls[k].isActive == false || (System.Convert.ToInt32(balls[k].dedicatedForActor) != this.id && balls[k].dedicatedForActor != DedicatedForActor.Both))
                    continue;

                targetBallPosition = new Vector3(balls[k].position.x, 0.0f, balls[k].position.z);
                targetBallShotID = k;

                vecWhiteToTarget = targetBallPosition - whiteBallPosition;
                vecTargetToHole = holePosition - targetBallPosition;
                // artificialHitPos lies on the far side of the object ball from the hole. It is
                // the cue ball's target for the cue-bank shots below.
                artificialHitPos = targetBallPosition + Utility.ClampLenght(-vecTargetToHole, 0.15f);
                distTargetToHole = vecTargetToHole.magnitude;
                // Cosine between the cue-to-ball and ball-to-hole directions: 1 for a straight-in
                // shot and 0 for a right-angle cut.
                directAngle = Vector3.Dot(Vector3.Normalize(vecTargetToHole), Vector3.Normalize(vecWhiteToTarget));

                // This test looks only at the cue ball lying on the ball-to-hole segment.
                if (IsObstacleOnPathHolder(targetBallPosition, holePosition, whiteBallPosition) == false)
                {
                    float dist = vecTargetToHole.magnitude + vecWhiteToTarget.magnitude;
                    // Direct shots aim at the object ball's centre, scaled by ballMass. Factor is
                    // directAngle·5 − √dist: with a combined distance of 4, a straight-in shot
                    // scores 5 − 2 = 3 and a 60-degree cut scores 2.5 − 2 = 0.5.
                    this.selectionPool.Add(new Selection((vecWhiteToTarget * Constants.Table.ballMass), targetBallShotID, holeTarget, directAngle * 5f - Mathf.Sqrt(dist), AIAlgorithms.DirectShot));
                    //AI Algorithms

                    if (matchData.gameDifficulty == GameDifficulty.Easy)
                        continue;

                    // Easy stops after the direct shot. Hard tries all four cushion lines for
                    // each hole's edges. Medium and Extreme reach the else branch and try only the
                    // z = edge lines.
                    Vector3 reflectionPosition;
                    if (matchData.gameDifficulty == GameDifficulty.Hard)
                    {

                        for (int x = 0; x < Constants.Table.maxHoles; ++x)
                        {
                            reflectionPosition = FindXEdgeReflectionHolder(targetBallPosition, holePosition, Constants.Table.holesLeftEdge[x].z);
                            TargetBallReflectionPoolShotHolder(reflectionPosition);

                            reflectionPosition = FindXEdgeReflectionHolder(targetBallPosition, holePosition, Constants.Table.holesRightEdge[x].z);
                            TargetBallReflectionPoolShotHolder(reflectionPosition);

                            reflectionPosition = FindZEdgeReflectionHolder(targetBallPosition, holePosition, Constants.Table.holesLeftEdge[x].x);
                            // On Table.Pool3 the left x = edge lines of holes 0 and 4 are skipped,
                            // and on Table.Pool4 that of hole 4. The right lines below skip holes
                            // 0 and 5, or hole 5, in the same way.
                            if (!(((x == 0 || x == 4) && Constants.Table.table == Table.Pool3) || (x == 4 && Constants.Table.table == Table.Pool4)))
                                TargetBallReflectionPoolShotHolder(reflectionPosition);

                            reflectionPosition = FindZEdgeReflection(targetBallPosition, holePosition, Constants.Table.holesRightEdge[x].x);
                            if (((x == 0 || x == 5) && Constants.Table.table == Table.Pool3) || (x == 5 && Constants.Table.table == Table.Pool4))
                                continue;
                            TargetBallReflectionPoolShotHolder(reflectionPosition);
                        }
                    }
                    else
                    {
                        for (int x = 0; x < Constants.Table.maxHoles; ++x)
                        {
                            reflectionPosition = FindXEdgeReflectionHolder(targetBallPosition, holePosition, Constants.Table.holesLeftEdge[x].z);
                            TargetBallReflectionPoolShotHolder(reflectionPosition);

                            reflectionPosition = FindXEdgeReflectionHolder(targetBallPosition, holePosition, Constants.Table.holesRightEdge[x].z);
                            TargetBallReflectionPoolShotHolder(reflectionPosition);
                        }
                    }
                }
                else if (RaycastBallsHolder(targetBallPosition, holePosition, targetBallShotID))
                {
                    if (matchData.gameDifficulty == GameDifficulty.Easy)
                        continue;
                    if (matchData.gameDifficulty != GameDifficulty.Extreme)
                        continue;
                    if (RaycastBallsMultHolder(targetBallPosition, holePosition, targetBallShotID) == false)
                    {

                        for (int x = 0; x < Constants.Table.maxHoles; ++x)
                        {
                            Vector3 reflectionPosition = FindXEdgeReflectionHolder(targetBallPosition, holePosition, Constants.Table.holesLeftEdge[x].z);
                            // Each bank point is tried only when the cue ball's straight line to
                            // it is clear of other balls.
                            if (RaycastBallsHolder(whiteBallPosition, reflectionPosition, targetBallShotID) == false)
                            {
                                CueBallReflectionPoolShotHolder(reflectionPosition);
                            }

                            reflectionPosition = FindXEdgeReflectionHolder(targetBallPosition, holePosition, Constants.Table.holesRightEdge[x].z);
                            if (RaycastBallsHolder(whiteBallPosition, reflectionPosition, targetBallShotID) == false)
                            {
                                CueBallReflectionPoolShotHolder(reflectionPosition);
                            }

                            reflectionPosition = FindZEdgeReflectionHolder(targetBallPosition, holePosition, Constants.Table.holesLeftEdge[x].x);
                            if (RaycastBallsHolder(whiteBallPosition, reflectionPosition, targetBallShotID) == false)
                            {
                                CueBallReflectionPoolShotHolder(reflectionPosition);
                            }

                            reflectionPosition = FindZEdgeReflection(targetBallPosition, holePosition, Constants.Table.holesRightEdge[x].x);
                            if (RaycastBallsHolder(whiteBallPosition, reflectionPosition, targetBallShotID) == false)
                            {
                                CueBallReflectionPoolShotHolder(reflectionPosition);
                            }
                        }
                    }
                }
            }
            // Pausing inside the hole loop spreads the search over several seconds. holeTarget and
            // the other captured locals keep their values across each wait.
            yield return new WaitForSeconds(Random.Range(2.0f, 4.0f));
        }
        // With no candidate queued, shoot straight at the nearest of this actor's own balls.
        if (selectionPool.Count == 0)
        {
            // Stays 0 when this actor has no active ball, and then the queued velocity is the zero
            // vector.
            int nearest = 0;
            for (int k = 1; k < Constants.Ball.maxBalls; k++)
            {
                bool isOwn = System.Convert.ToInt32(balls[k].dedicatedForActor) == this.id || balls[k].dedicatedForActor == DedicatedForActor.Both;
                if (balls[k].isActive && isOwn && (nearest == 0 || Vector3.Distance(balls[k].position, balls[0].position) < Vector3.Distance(balls[nearest].position, balls[0].position)))
                    nearest = k;
            }
            vecWhiteToTarget = new Vector3(balls[nearest].position.x, 0.0f, balls[nearest].position.z) - whiteBallPosition;
            this.selectionPool.Add(new Selection((vecWhiteToTarget * Constants.Table.ballMass), nearest, 0, 0.0f, AIAlgorithms.DirectShot));
        }
        // The pool holds at least one entry by now, which SelectBestShot needs for its
        // first-element read.
        Selection bestShot = SelectBestShot();
        balls[bestShot.Ball].SelectNewPosition(0, 0.20f);
        cue.SetVelocity(bestShot.Velocity);
    }

    /// <summary>
    /// Starts from the first entry and replaces it only when another has a strictly higher Factor,
    /// so ties keep the earlier candidate. An empty pool makes the first-element read throw
    /// ArgumentOutOfRangeException.
    /// </summary>
    public Selection SelectBestShot()
    {
        Selection selectedShot = this.selectionPool[0];

        foreach (Selection possibleShot in this.selectionPool)
        {
            if (possibleShot.Factor > selectedShot.Factor)
                selectedShot = possibleShot;
        }

        // Bank shots add chanceToMissHardShot to the roll, which makes a miss likelier. Example:
        // scoreChance 0.7, a roll of 0.6 and a penalty of 0.2 give 0.8 > 0.7, so the shot is
        // altered.
        float chance = Random.Range(0.0f, 1.0f);
        if (selectedShot.Algorithm == AIAlgorithms.CueBallReflection || selectedShot.Algorithm == AIAlgorithms.TargetBallReflection)
            chance = chance + Constants.AI.chanceToMissHardShot;

        if (chance > this.scoreChance)
        {
            // Adds up to 0.02 to x and z of the chosen Selection itself, so the change also stays
            // on that entry in selectionPool.
            selectedShot.Velocity.x += Random.Range(0.0f, 0.02f);
            selectedShot.Velocity.z += Random.Range(0.0f, 0.02f);
        }




        return selectedShot;
    }
}
#endregion
