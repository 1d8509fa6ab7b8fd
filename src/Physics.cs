using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Moves the balls of Game in fixed steps, whatever the frame time: rolling and spin, collisions
/// between balls, rebounds at the rails and drops into the pockets.
/// </summary>
public class Physics : Singleton<Physics>
{
    // Balls pocketed since the last Reset, in the order they dropped.
    public List<ScoredBall> scoredBalls = new List<ScoredBall>();
    // The first ball the cue ball touched since the last Reset, 0 when none.
    public int firstBallHit = 0;

    // 150 steps a second, so a full-power ball (5.2 units/s) moves 0.035 a step, under a radius.
    private const float timeStep = 1.0f / 150.0f;
    // The rails stop a ball's centre one radius inside the bounds, at |x| = 2.87 and |z| = 1.335.
    private const float railX = Constants.Table.boundsMaxX - Constants.Ball.meshRadius;
    private const float railZ = Constants.Table.boundsMaxZ - Constants.Ball.meshRadius;
    // How fast a pocketed ball sinks, in units per second.
    private const float dropSpeed = 1.0f;

    private float timeLeft = 0.0f;

    public void Reset()
    {
        scoredBalls.Clear();
        firstBallHit = 0;
    }

    void Update()
    {
        Game game = Singleton<Game>.Instance;
        if (game.paused == true)
        {
            return;
        }

        // Run as many fixed steps as the frame time holds; the rest waits for the next frame.
        timeLeft += Time.deltaTime;
        while (timeLeft >= timeStep)
        {
            Step(game.balls);
            timeLeft -= timeStep;
        }
    }

    void Step(List<Ball> balls)
    {
        foreach (Ball b in balls)
        {
            if (b.isActive)
            {
                Roll(b);
            }
            else if (b.velocity.y < 0.0f)
            {
                // A pocketed ball sinks until Game hides it.
                b.position += b.velocity * timeStep;
                if (b.position.y < Constants.Table.ballVisibilityHeight)
                {
                    b.velocity = Vector3.zero;
                }
            }
        }

        for (int i = 0; i < balls.Count; ++i)
        {
            for (int j = i + 1; j < balls.Count; ++j)
            {
                if (balls[i].isActive && balls[j].isActive)
                {
                    Collide(balls[i], balls[j]);
                }
            }
        }

        foreach (Ball b in balls)
        {
            if (b.isActive)
            {
                Rebound(b);
                DropIfPocketed(b);
            }
        }
    }

    void Roll(Ball b)
    {
        // ShotBall gives a spun ball a negative slideDistance that counts up with the distance
        // rolled; once it reaches 0 the spin bends the path.
        if (b.slideDistance >= 0.0f)
        {
            b.velocity += b.curve * Constants.Physic.curveMultiplier;
        }

        // Rolling resistance takes velocityLoss off the speed each step, 1.2 units/s a second.
        float speed = b.velocity.magnitude;
        if (speed - Constants.Physic.velocityLoss < Constants.General.deltaError)
        {
            // A stopped ball keeps no spin either.
            b.velocity = Vector3.zero;
            b.curve = Vector3.zero;
            b.slideDistance = 0.0f;
            return;
        }
        b.velocity *= (speed - Constants.Physic.velocityLoss) / speed;

        float lenght = b.velocity.magnitude * timeStep;
        b.position += b.velocity * timeStep;
        b.slideDistance += lenght;

        // The spin wears off by curveLoss for each unit rolled.
        float curveLenght = b.curve.magnitude;
        if (curveLenght > Constants.Physic.curveLoss * lenght)
        {
            b.curve *= 1.0f - Constants.Physic.curveLoss * lenght / curveLenght;
        }
        else
        {
            b.curve = Vector3.zero;
        }
    }

    void Collide(Ball a, Ball b)
    {
        Vector3 normal = new Vector3(b.position.x - a.position.x, 0.0f, b.position.z - a.position.z);
        float distance = normal.magnitude;
        if ((distance >= 2.0f * Constants.Ball.meshRadius) || (distance == 0.0f))
        {
            return;
        }
        normal /= distance;

        // Equal masses: the balls swap their speeds along the line of centres, if they close in.
        float impact = Vector3.Dot(a.velocity - b.velocity, normal);
        if (impact <= 0.0f)
        {
            return;
        }
        a.velocity -= normal * impact;
        b.velocity += normal * impact;

        // Move them apart so that they just touch.
        Vector3 separation = normal * (Constants.Ball.meshRadius - distance / 2.0f);
        a.position -= separation;
        b.position += separation;

        if ((a.id == 0) || (b.id == 0))
        {
            if (firstBallHit == 0)
            {
                firstBallHit = (a.id == 0) ? b.id : a.id;
            }
            a.ApplyCurve();
            b.ApplyCurve();
        }

        PlaySound(Singleton<Audio>.Instance.PlayBallCollision, impact, a.position);
    }

    void Rebound(Ball b)
    {
        Vector3 p = b.position;

        // Long rails, except in the pocket mouths by the corners and in the middle.
        if ((Mathf.Abs(p.z) > railZ) && (p.z * b.velocity.z > 0.0f) &&
            (p.x > Constants.Table.edgeMinX) && (p.x < Constants.Table.edgeMaxX) && (Mathf.Abs(p.x) > Constants.Table.edgeMiddleX))
        {
            PlaySound(Singleton<Audio>.Instance.PlayBallHittingEdge, Mathf.Abs(b.velocity.z), p);
            b.position.z = Mathf.Sign(p.z) * 2.0f * railZ - p.z;
            b.velocity = new Vector3(b.velocity.x, 0.0f, -b.velocity.z) * Constants.Physic.bounceTransfer;
        }

        // Short rails, except in the corner pocket mouths.
        p = b.position;
        if ((Mathf.Abs(p.x) > railX) && (p.x * b.velocity.x > 0.0f) &&
            (p.z > Constants.Table.edgeMinZ) && (p.z < Constants.Table.edgeMaxZ))
        {
            PlaySound(Singleton<Audio>.Instance.PlayBallHittingEdge, Mathf.Abs(b.velocity.x), p);
            b.position.x = Mathf.Sign(p.x) * 2.0f * railX - p.x;
            b.velocity = new Vector3(-b.velocity.x, 0.0f, b.velocity.z) * Constants.Physic.bounceTransfer;
        }
    }

    void DropIfPocketed(Ball b)
    {
        int nearestHole = 0;
        float nearestDistance = float.MaxValue;
        for (int i = 0; i < Constants.Table.maxHoles; ++i)
        {
            Vector3 hole = Constants.Table.holes[i];
            float distance = new Vector2(b.position.x - hole.x, b.position.z - hole.z).magnitude;
            if (distance < nearestDistance)
            {
                nearestHole = i;
                nearestDistance = distance;
            }
        }

        // A ball past the bounds has gone by a pocket mouth's jaw, so it drops into that pocket.
        bool outOfBounds = (b.position.x < Constants.Table.boundsMinX) || (b.position.x > Constants.Table.boundsMaxX) ||
            (b.position.z < Constants.Table.boundsMinZ) || (b.position.z > Constants.Table.boundsMaxZ);
        if ((nearestDistance >= Constants.Table.holeRadius) && (outOfBounds == false))
        {
            return;
        }

        b.isActive = false;
        scoredBalls.Add(new ScoredBall(b.id, nearestHole));
        PlaySound(Singleton<Audio>.Instance.PlayBallToHole, b.velocity.magnitude, b.position);

        // It sinks keeping at most holeRadius a second of its roll, and counts as moving until then.
        Vector3 roll = new Vector3(b.velocity.x, 0.0f, b.velocity.z);
        b.velocity = Utility.ClampLenght(roll, Mathf.Min(roll.magnitude, Constants.Table.holeRadius));
        b.velocity.y = -dropSpeed;
        b.curve = Vector3.zero;
        b.slideDistance = 0.0f;
    }

    // Louder with the impact speed, taken in hundredths of a unit per second, and quieter away from
    // the camera, as ShotBall does for the cue.
    void PlaySound(System.Action<float> play, float impactSpeed, Vector3 position)
    {
        float distanceFactor = 1.0f - (Vector3.Magnitude(Singleton<CameraScript>.Instance.position - position) / Constants.Audio.maxHeardSoundDistance);
        play(Mathf.Max(distanceFactor, 0.0f) * Mathf.Clamp01(impactSpeed * 100.0f * Constants.Audio.soundMultiplier));
    }
}
