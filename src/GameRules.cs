using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Some game rules
/// </summary>
public class GameRules {
    /// <summary>
    /// Should the shot be the first one in the game?
    /// </summary>
	public bool openingShot = true;

    /// <summary>
    /// The name of these rules
    /// </summary>
	public string name = "Eight ball";

    /// <summary>
    /// Assets to be loaded when a new scene is expected
    /// </summary>
    public void SetSceneAssets() {
        audioClip = Singleton<Audio>.Instance.eightBallClip;
    }

    /// <summary>
    /// Sound to be played when 8 ball is pocketed
    /// </summary>
    public AudioClip audioClip;


    /// <summary>
    /// Should points be shown?
    /// </summary>
    public bool showPoints = false;

    /// <summary>
    /// Does the game has dedicated balls:
    ///  important in case of the middle shot
    /// </summary>
    public bool showDedicatedBalls = false;


    /// <summary>
    /// Should a selected ball be shown?
    /// </summary>
    public bool showSelectedBall = false;

    /// <summary>
    /// Should a selected hole be shown for the first actor?
    /// </summary>
    public bool showSelectedHoleFirstActor = false;
    /// <summary>
    /// Should a selected hole be shown for the second actor?
    /// </summary>
    public bool showSelectedHoleSecondActor = false;

    /// <summary>
    /// This actor has half balls
    /// </summary>
    private uint actorForHalfBalls = 0;
    /// <summary>
    /// This actor has full balls
    /// </summary>
    private uint actorForFullBalls = 0;

    /// <summary>
    /// The color of this mode's table
    /// </summary>
    public Color tableColor;

    /// <summary>
    /// Initialize a new game
    /// </summary>
    public void InitializeNewGame() {

        // Set some values
        List<Ball> balls = Singleton<Game>.Instance.balls;
        foreach (var ball in balls) {
            ball.isActive = true;
            ball.isVisible = true;
        }

        // Numbers below 8 are counted as full balls and numbers above 8 as half balls in the rest
        // of this class.
        List<int> fullBallNumbers = new List<int>(new int[] { 1,2,3,4,5,6,7});
        List<int> halfBallNumbers = new List<int>(new int[] { 9,10,11,12,13,14,15});
        Utility.Shuffle(fullBallNumbers);
        Utility.Shuffle(halfBallNumbers);

        // Arrange balls
        balls[0].position = new Vector3(Constants.Table.Positions.xPositionStart, Constants.Table.Positions.height, UnityEngine.Random.Range(0f, 0.001f));
        // The black takes the centre of the rack and gets no random offset.
        balls[8].position = new Vector3(-Constants.Table.Positions.xPositionStart, Constants.Table.Positions.height, 0);

        // The apex sits two ball spacings from the black at z 0; the small random offsets keep
        // balls from resting exactly in line so the break does not play out identically every
        // time.
        balls[halfBallNumbers.Pop()].position = new Vector3(-Constants.Table.Positions.xPositionStart + 2 * Constants.Table.ballDistances.x + UnityEngine.Random.Range(0f, 0.001f), Constants.Table.Positions.height, 0 * Constants.Table.ballDistances.y + UnityEngine.Random.Range(0f, 0.001f));

        // Each Pop takes one number from the shuffled lists, so every ball from 1 to 7 and 9 to 15
        // is placed exactly once over these fourteen lines; adding or removing a line would leave
        // a ball unplaced or empty a list.
        balls[fullBallNumbers.Pop()].position = new Vector3(-Constants.Table.Positions.xPositionStart + 1 * Constants.Table.ballDistances.x + UnityEngine.Random.Range(0f, 0.001f), Constants.Table.Positions.height, 1 * Constants.Table.ballDistances.y + UnityEngine.Random.Range(0f, 0.001f));
        balls[halfBallNumbers.Pop()].position = new Vector3(-Constants.Table.Positions.xPositionStart + 0 * Constants.Table.ballDistances.x + UnityEngine.Random.Range(0f, 0.001f), Constants.Table.Positions.height, 2 * Constants.Table.ballDistances.y + UnityEngine.Random.Range(0f, 0.001f));
        balls[fullBallNumbers.Pop()].position = new Vector3(-Constants.Table.Positions.xPositionStart - 1 * Constants.Table.ballDistances.x + UnityEngine.Random.Range(0f, 0.001f), Constants.Table.Positions.height, 3 * Constants.Table.ballDistances.y + UnityEngine.Random.Range(0f, 0.001f));
        balls[halfBallNumbers.Pop()].position = new Vector3(-Constants.Table.Positions.xPositionStart - 2 * Constants.Table.ballDistances.x + UnityEngine.Random.Range(0f, 0.001f), Constants.Table.Positions.height, 4 * Constants.Table.ballDistances.y + UnityEngine.Random.Range(0f, 0.001f));

        balls[fullBallNumbers.Pop()].position = new Vector3(-Constants.Table.Positions.xPositionStart + 1 * Constants.Table.ballDistances.x + UnityEngine.Random.Range(0f, 0.001f), Constants.Table.Positions.height, -1 * Constants.Table.ballDistances.y + UnityEngine.Random.Range(0f, 0.001f));
        balls[halfBallNumbers.Pop()].position = new Vector3(-Constants.Table.Positions.xPositionStart + 0 * Constants.Table.ballDistances.x + UnityEngine.Random.Range(0f, 0.001f), Constants.Table.Positions.height, -2 * Constants.Table.ballDistances.y + UnityEngine.Random.Range(0f, 0.001f));
        balls[fullBallNumbers.Pop()].position = new Vector3(-Constants.Table.Positions.xPositionStart - 1 * Constants.Table.ballDistances.x + UnityEngine.Random.Range(0f, 0.001f), Constants.Table.Positions.height, -3 * Constants.Table.ballDistances.y + UnityEngine.Random.Range(0f, 0.001f));
        balls[halfBallNumbers.Pop()].position = new Vector3(-Constants.Table.Positions.xPositionStart - 2 * Constants.Table.ballDistances.x + UnityEngine.Random.Range(0f, 0.001f), Constants.Table.Positions.height, -4 * Constants.Table.ballDistances.y + UnityEngine.Random.Range(0f, 0.001f));


        // The back row mixes both lists, so the sides in the rack are random apart from the black
        // fixed at the centre.
        balls[fullBallNumbers.Pop()].position = new Vector3(- Constants.Table.Positions.xPositionStart - 2 * Constants.Table.ballDistances.x + UnityEngine.Random.Range(0f, 0.001f), Constants.Table.Positions.height, 2 * Constants.Table.ballDistances.y + UnityEngine.Random.Range(0f, 0.001f));
        balls[halfBallNumbers.Pop()].position = new Vector3(- Constants.Table.Positions.xPositionStart - 2 * Constants.Table.ballDistances.x + UnityEngine.Random.Range(0f, 0.001f), Constants.Table.Positions.height, 0 * Constants.Table.ballDistances.y + UnityEngine.Random.Range(0f, 0.001f));
        balls[fullBallNumbers.Pop()].position = new Vector3(- Constants.Table.Positions.xPositionStart - 2 * Constants.Table.ballDistances.x + UnityEngine.Random.Range(0f, 0.001f), Constants.Table.Positions.height, -2 * Constants.Table.ballDistances.y + UnityEngine.Random.Range(0f, 0.001f));
        balls[halfBallNumbers.Pop()].position = new Vector3(- Constants.Table.Positions.xPositionStart - 1 * Constants.Table.ballDistances.x + UnityEngine.Random.Range(0f, 0.001f), Constants.Table.Positions.height, -1 * Constants.Table.ballDistances.y + UnityEngine.Random.Range(0f, 0.001f));
        balls[fullBallNumbers.Pop()].position = new Vector3(- Constants.Table.Positions.xPositionStart - 1 * Constants.Table.ballDistances.x + UnityEngine.Random.Range(0f, 0.001f), Constants.Table.Positions.height, 1 * Constants.Table.ballDistances.y + UnityEngine.Random.Range(0f, 0.001f));


        // Arrange some properties
        openingShot = true;
        // A restored game sets these again in InitializeLastGame, so this reset applies only to a
        // fresh rack.
        showDedicatedBalls = false;
        showSelectedHoleFirstActor = false;
        showSelectedHoleSecondActor = false;
        actorForHalfBalls = 0;
        actorForFullBalls = 0;
    }

    /// <summary>
    /// Update after restore
    /// </summary>
    public void InitializeLastGame() {
        if (Singleton<Game>.Instance.actors.GetFirst().selectedHole > -1) {
            showSelectedHoleFirstActor = true;
        }
        if (Singleton<Game>.Instance.actors.GetSecond().selectedHole > -1) {
            showSelectedHoleSecondActor = true;
        }

        if (!openingShot) {
            showDedicatedBalls = true;
            // Only the first actor's dedicated ball is looked at; the second actor's group follows
            // as the other one.
            Ball dedicatedTempBall = Singleton<Game>.Instance.balls.Find(delegate (Ball ball) { return ball.dedicatedForActor == DedicatedForActor.First; });

            if (dedicatedTempBall != null) {
                // An id below 8 is a full ball, which makes the first actor 1 the owner of the
                // full balls.
                if (dedicatedTempBall.id < 8) {
                    actorForFullBalls = 1;
                    actorForHalfBalls = 2;
                } else {
                    actorForFullBalls = 2;
                    actorForHalfBalls = 1;
                }
            }
        }
    }

    /// <summary>
    /// Method to be invoked on each frame update
    /// </summary>
    public void Update() {
        Game game = Singleton<Game>.Instance;
        Physics physics = Singleton<Physics>.Instance;
        GameMenu gameMenu = Singleton<GameMenu>.Instance;

        // The game has just begun, choose who starts
        if (game.gameState == GameState.Beginning) {
            // Every ball starts as playable by both, apart from the cue ball 0 and the black 8,
            // which belong to nobody until groups are set.
            game.SetRandomActivePlayer();
            game.actors.GetActive().permissions.Set(new List<ActorPermissons>() { ActorPermissons.Shot });
            foreach (Ball tableBall in game.balls) {
                tableBall.dedicatedForActor = DedicatedForActor.Both;
            }
            game.balls[0].dedicatedForActor = DedicatedForActor.None;
            game.balls[8].dedicatedForActor = DedicatedForActor.None;
            gameMenu.ShowMessage(game.actors.GetActive().name + " starts!");
            return;
        }

        // This is a middle of the round here, we are looking for a winner and a looser
        // So some shorthands do help
        Action<int> RemoveScoredBall = delegate (int id) {
            physics.scoredBalls.RemoveAll(scoredBall => scoredBall.ballId == id);
        };

        Func<int, ScoredBall> GetScoredBall = delegate (int id) {
            return physics.scoredBalls.Find(scoredBall => scoredBall.ballId == id);
        };

        Func<int, bool> IsBallIdLegal = delegate (int id) {
            // Find returns 0 when nothing matches, so id 0, the cue ball, is never counted as
            // legal.
            return game.actors.GetActive().ballsToScore.Find(ball => ball == id) != 0;
        };

        // There may or may not be a winner, we should check which ball (full or half) is left on the table
        Action CheckSelectedHole = delegate () {
            const uint FIRST = 1;
            const uint SECOND = 2;

            // If all the holes are investigated, so what are we doing here?
            // Leaving not to waste time
            if (game.actors.GetFirst().selectedHole > -1 && game.actors.GetSecond().selectedHole > -1) {
                return;
            }

            // Count remaining to pocket balls
            int fullBallsLeft = 0; int halfBallsLeft = 0;
            foreach (Ball ball in game.balls) {
                // The cue ball and the black are skipped; only ids 1 to 7 and 9 to 15 are counted.
                if (ball.id != 0 && ball.id != 8 && ball.isActive) {
                    if (ball.id < 8) {
                        fullBallsLeft++;
                    }
                    else {
                        halfBallsLeft++;
                    }
                }
            }


            if (fullBallsLeft == 0) {
                // The last full ball pocketed decides the hole: the owner must then sink the black
                // in the pocket opposite to it.
                ScoredBall lastBall = physics.scoredBalls.FindLast(delegate (ScoredBall ball) { return ball.ballId < 8 && ball.ballId != 0; });

                if (lastBall != null) {
                    // A hole is set only once; after that selectedHole stays above -1 and is never
                    // overwritten here.
                    if (actorForFullBalls == FIRST && game.actors.GetFirst().selectedHole == -1) {
                        game.actors.GetFirst().selectedHole = Constants.Table.oppositeHoles[lastBall.hole];
                        game.balls[8].dedicatedForActor = (DedicatedForActor)game.actors.GetFirst().id;
                        showSelectedHoleFirstActor = true;
                    }

                    if (actorForFullBalls == SECOND && game.actors.GetSecond().selectedHole == -1) {
                        game.actors.GetSecond().selectedHole = Constants.Table.oppositeHoles[lastBall.hole];
                        game.balls[8].dedicatedForActor = (DedicatedForActor)game.actors.GetSecond().id;
                        showSelectedHoleSecondActor = true;
                    }
                }
            }

            if (halfBallsLeft == 0) {
                ScoredBall lastBall = physics.scoredBalls.FindLast(delegate (ScoredBall ball) { return ball.ballId > 8; });

                if (lastBall != null) {
                    if (actorForHalfBalls == FIRST && game.actors.GetFirst().selectedHole == -1) {
                        game.actors.GetFirst().selectedHole = Constants.Table.oppositeHoles[lastBall.hole];
                        game.balls[8].dedicatedForActor = (DedicatedForActor)game.actors.GetFirst().id;
                        showSelectedHoleFirstActor = true;
                    }

                    if (actorForHalfBalls == SECOND && game.actors.GetSecond().selectedHole == -1) {
                        game.actors.GetSecond().selectedHole = Constants.Table.oppositeHoles[lastBall.hole];
                        game.balls[8].dedicatedForActor = (DedicatedForActor)game.actors.GetSecond().id;
                        showSelectedHoleSecondActor = true;
                    }
                }
            }
            
            // With both groups cleared the black may be played by either actor.
            if (fullBallsLeft == 0 && halfBallsLeft == 0) {
                game.balls[8].dedicatedForActor = DedicatedForActor.Both;
            }
        };

        ScoredBall ballEight = GetScoredBall(0x08);
        ScoredBall ballZero = GetScoredBall(0x00);

        // Black 8 ball is in
        if (ballEight != null) {
            // And this is a middle shot
            if (openingShot) {
                // On the break a pocketed black does not end the game; it is put back on its spot.
                game.RepositionBall(new Vector3(-Constants.Table.Positions.xPositionStart, Constants.Table.Positions.height, 0 ), 0x08);
                RemoveScoredBall(0x08);
            }
            else {
                // Do not let to lose in case of multiple bounces
                if (ballZero == null) {
                    // A count of one means the black is the only ball left for the shooter to
                    // score.
                    if (game.actors.GetActive().ballsToScore.Count == 1 && IsBallIdLegal(0x08)) {
                        // Wait! Is the 8 ball on a right spot?
                        if (game.actors.GetActive().selectedHole == ballEight.hole) {
                            // Well done
                            gameMenu.ShowMessage(game.actors.GetActive().name + " wins!");
                            game.FinishGame(game.actors.GetActive());
                            return;
                        }
                    }

                    // We should check the opponent done the right thing earlier on the current round
                    int scoredBallsCount = physics.scoredBalls.Count;
                    // The black counts as legal when it is the last ball scored and the ball
                    // pocketed just before it went into the pocket opposite to the black's.
                    if (scoredBallsCount > 1
                        && physics.scoredBalls[scoredBallsCount - 1].ballId == 0x08
                        && physics.scoredBalls[scoredBallsCount - 2].hole == Constants.Table.oppositeHoles[ballEight.hole]) {
                        gameMenu.ShowMessage(game.actors.GetActive().name + " wins!");
                        game.FinishGame(game.actors.GetActive());
                        return;
                    }
                    
                }

                gameMenu.ShowMessage(" 8 ball pocketed illegally!\n" + game.actors.GetInactive().name + " wins!");
                game.FinishGame(game.actors.GetInactive());
                return;
            }
        }

        // The foul checks only run when the black stayed on the table, because every path above
        // that handles the black returns first.
        if (
            // There was no ball hit
            physics.firstBallHit == 0

            // Or someone's hit the wrong ball
            || (!openingShot && !IsBallIdLegal(physics.firstBallHit))

            // Or there were some balls pocketed, but the first one on someone's else
            || (!openingShot && physics.scoredBalls.Count > 0 && !IsBallIdLegal(physics.scoredBalls[0].ballId))

            // White ball is also pocketed
            || ballZero != null

            ) {
            game.RepositionBall(new Vector3(Constants.Table.Positions.xPositionStart, Constants.Table.Positions.height, 0), 0x00);
            game.actors.GetActive().fouls++;

            // The counter is reset to 0 on any clean shot, so only three fouls in a row end the
            // game.
            if (game.actors.GetActive().fouls > 2) {
                gameMenu.ShowMessage(game.actors.GetActive().name + " 3 fouls!\n" + game.actors.GetInactive().name + " wins!");
                game.FinishGame(game.actors.GetInactive());
                return;
            }

            // Nothing interesting on the opening shot
            if (!openingShot) {
                // Balls may have been pocketed on a foul too, so a group that was just cleared
                // still gets its hole set.
                CheckSelectedHole();
            }

            game.SwapActivePlayer();
            // The opponent may place the cue ball after a foul.
            game.actors.GetActive().permissions.Set(new List<ActorPermissons>() { ActorPermissons.Shot, ActorPermissons.BallInHandBase });
            gameMenu.ShowMessage(game.actors.GetInactive().name + " fouls!\n" + game.actors.GetActive().name + " ball in hand");
            return;
        }


        // And finally we could admit that the round is done correctly            
        game.actors.GetActive().fouls = 0;

        // No ball pocketed
        if (physics.scoredBalls.Count == 0) {
            game.SwapActivePlayer();
            game.actors.GetActive().permissions.Set(new List<ActorPermissons>() { ActorPermissons.Shot});
            gameMenu.ShowMessage(game.actors.GetActive().name);
            return;
        }

        // We've hit some balls, let's keep playing, but remember somethigs first
        game.actors.GetActive().permissions.Set(new List<ActorPermissons>() { ActorPermissons.Shot });    
        // The first ball pocketed after the break gives its group to the shooter, full if its id
        // is below 8.
        if (openingShot)
        {
            showDedicatedBalls = true;
            bool isCurrentFull = physics.scoredBalls[0].ballId < 8;
            if (isCurrentFull) {
                actorForFullBalls = game.actors.GetActive().id;
                actorForHalfBalls = game.actors.GetInactive().id;
            } else {
                actorForHalfBalls = game.actors.GetActive().id;
                actorForFullBalls = game.actors.GetInactive().id;
            }

            foreach (Ball ball in game.balls) {
                if (ball.isActive && ball.id != 0 && ball.id != 0x08) {
                    if (isCurrentFull) {
                        ball.dedicatedForActor = ball.id < 8 ? (DedicatedForActor)game.actors.GetActive().id : (DedicatedForActor)game.actors.GetInactive().id;
                    } else {
                        // Ids of 8 and above go here, but the black is left out by the check
                        // above.
                        ball.dedicatedForActor = ball.id >= 8 ? (DedicatedForActor)game.actors.GetActive().id : (DedicatedForActor)game.actors.GetInactive().id;
                    }
                }
            }    
        }
        CheckSelectedHole();
        // Set after the group assignment so the check above still sees the opening shot.
        openingShot = false;
    }


}
