/*
 * Tests set balls with Place, aim by dragging the view as a player would, shoot by holding, and
 * step Engine frames until the balls rest. They then check positions, speeds, turn and foul state,
 * permissions and HUD text. AimAt turns the camera latitude because the cue follows the camera.
 * RunUntil bounds every wait by game time so that a failed expectation ends the loop. Each test
 * begins with StartGame in the mode it needs. The rule tests build each shot with PotIntoMiddle, a
 * straight pot with the listed balls left elsewhere.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The table in play: physics, the pointer and keys in a game, the computer, saved profiles and the
// continued game, the camera, the dialogs, two players, and the eight-ball rules the play rests on.
public class TableTests : GameTest
{
    /// <summary>
    /// Height of the ball centres on the table, used in the expected cue ball and black positions.
    /// </summary>
    static float H => Constants.Table.Positions.height;
    /// <summary>
    /// Balls are indexed by id; 0 is the cue ball throughout.
    /// </summary>
    static Ball B(int id) => game.balls[id];
    static Actor Active => game.actors.GetActive();

    /// <summary>
    /// Drops the height and normalises, so directions are compared on the table plane only.
    /// </summary>
    static Vector3 Flat(Vector3 v) => Vector3.Normalize(new Vector3(v.x, 0f, v.z));

    // Runs frames until done() holds or the limit of game time has passed.
    bool RunUntil(Func<bool> done, float limit)
    {
        // Game time advances by the frame's deltaTime, so the limit is in seconds of play and not
        // in frames.
        for (float t = 0; t < limit && !done(); t += Time.deltaTime)
            Engine.RunFrame();
        // Checked once more so a condition met on the last frame still counts.
        return done();
    }

    // Drags the side view round so that the cue, which follows the camera, points from the cue ball at (x, z).
    void AimAt(float x, float z)
    {
        Vector3 w = B(0).position;
        // The heading, in degrees, of the vector from the target back to the cue ball, which is
        // where the cue lies. A target straight along −x gives Atan2(1, 0) = 90°.
        float cueLatitude = Mathf.Atan2(-(x - w.x), -(z - w.z)) * Mathf.Rad2Deg;
        float turn = Utility.ClampAngleDeg(cueLatitude - 180f - CameraScript.Instance.latitude);
        // The inverse of the drag rule checked in ADragOrbitsTheSideViewAndTheWheelZooms, where a
        // drag of 100 pixels adds 100 × pointerSensitivityX × perspectiveRadius degrees.
        float pixels = turn / (Constants.Controller.pointerSensitivityX * CameraScript.Instance.perspectiveRadius);
        scene.Down(200, 200);
        scene.Move(200 + pixels, 200);
        scene.Up();
    }

    // A click on the GUI button drawn last frame with that texture.
    void ClickTexture(string texture)
    {
        // Last throws if no record has that texture, so the button must have been drawn.
        Rect r = Engine.drawn.Last(d => d.texture == texture).rect;
        scene.Click(r.x + r.width / 2f, r.y + r.height / 2f);
    }

    void ShootAndRest(float holdSeconds)
    {
        Shoot(holdSeconds);
        RunUntilRest();
    }

    // Leaves the given balls on the table and sends the ball at (0, from) straight into the middle pocket ahead of it.
    void PotIntoMiddle(int id, float from, params (int, float, float)[] others)
    {
        // The cue ball sits 1.4 nearer the centre on the same line. From 0.9 it is at −0.5, from
        // −0.9 at 0.5, so the shot runs straight along z into the pocket beyond.
        float side = Mathf.Sign(from);
        Place(new[] { (0, 0f, from - side * 1.4f), (id, 0f, from) }.Concat(others).ToArray());
        AimAt(0f, from);
        ShootAndRest(0.6f);
    }

    static void AssertNear(Vector3 expected, Vector3 actual, float tolerance = 0.001f)
    {
        // Only x and z are shown, since the directions compared come from Flat.
        Assert.True((expected - actual).magnitude < tolerance, $"expected ({expected.x:0.0000}, {expected.z:0.0000}), got ({actual.x:0.0000}, {actual.z:0.0000})");
    }

    // ---- Physics ----

    [Fact]
    public void ABallShotStraightIntoAPocketDropsThereAndEverythingComesToRest()
    {
        StartGame(GameMode.Multiplayer);
        Place((0, 0f, -0.5f), (1, 0f, 0.9f));
        AimAt(0f, 0.9f);
        Shoot(0.6f);

        // A pocketed ball is marked inactive, so this waits for the drop.
        Assert.True(RunUntil(() => !B(1).isActive, 10f));
        ScoredBall scored = Assert.Single(Physics.Instance.scoredBalls);
        Assert.Equal(1, scored.ballId);
        Assert.Equal(4, scored.hole);
        // The cue ball touched ball 1 first.
        Assert.Equal(1, Physics.Instance.firstBallHit);

        RunUntilRest();
        Assert.DoesNotContain(game.balls, b => b.IsMoving());
        Assert.True(B(0).isActive);
        // The cue ball stays in play; the pocketed ball is hidden.
        Assert.False(B(1).isVisible);
    }

    [Fact]
    public void ABallSentSquareAtARailComesBackSlower()
    {
        StartGame(GameMode.Multiplayer);
        Place((0, 0f, 0f));
        AimAt(-1f, 0f);
        Shoot(0.8f);
        // Waits until the ball is rolling toward the rail on the −x side.
        Assert.True(RunUntil(() => B(0).velocity.x < 0f, 2f));

        // before and earlier hold the speeds of the last two frames before the bounce, and after
        // holds the speed once the x velocity turns.
        float earlier = 0f, before = B(0).velocity.magnitude;
        while (B(0).velocity.x < 0f)
        {
            earlier = before;
            before = B(0).velocity.magnitude;
            Engine.RunFrame();
        }
        float after = B(0).velocity.magnitude;

        Assert.True(B(0).velocity.x > 0f);
        Assert.True(after < before);
        // The rail takes more than a frame of rolling does.
        Assert.True(before - after > 2f * (earlier - before), $"before {before}, after {after}, a frame of rolling {earlier - before}");
    }

    // ---- Controller ----

    [Fact]
    public void HoldingTheShotSquareSendsTheCueBallAlongTheCueFasterForALongerHold()
    {
        StartGame(GameMode.Multiplayer);
        Place((0, 0f, 0f));
        AimAt(-1f, 0.6f);
        // Read before the shot, since the cue moves once the ball rolls.
        Vector3 aim = Flat(Cue.Instance.GetShotDirection());
        Shoot(0.2f);
        Assert.True(RunUntil(() => B(0).IsMoving(), 2f));
        Vector3 shortHold = B(0).velocity;
        AssertNear(aim, Flat(shortHold));
        // The balls must rest before the next shot can be taken.
        RunUntilRest();

        aim = Flat(Cue.Instance.GetShotDirection());
        Shoot(0.6f);
        Assert.True(RunUntil(() => B(0).IsMoving(), 2f));
        AssertNear(aim, Flat(B(0).velocity));
        // Holding 0.6 s instead of 0.2 s must add more than 1 to the speed.
        Assert.True(B(0).velocity.magnitude > shortHold.magnitude + 1f);
    }

    [Fact]
    public void AfterAFoulTheOtherPlayerDragsTheCueBallWithinTheHeadStrip()
    {
        StartGame(GameMode.Multiplayer);
        Actor shooter = Active;
        Place((0, 0f, 0f));
        // With only the cue ball on the table, the shot hits nothing, which is a foul that passes
        // the turn.
        ShootAndRest(0.1f);
        Assert.NotSame(shooter, Active);
        Assert.True(Active.permissions.Get(ActorPermissons.BallInHandBase));

        Vector3 p = Camera.main.WorldToScreenPoint(B(0).position);
        // GUI coordinates count y from the top and screen coordinates from the bottom, so y is
        // flipped.
        float x = p.x, y = Screen.height - p.y;
        scene.Down(x, y);
        Assert.True(Controller.Instance.ballInHand);
        // Ten steps of (4, −30) move the pointer 40 pixels one way and 300 the other.
        for (int i = 1; i <= 10; i++)
            scene.Move(x + 4 * i, y - 30 * i);
        scene.Up();

        Assert.False(Controller.Instance.ballInHand);
        // Wherever the drag took it along x, the ball ends at 1.2475; only z follows the pointer.
        Assert.Equal(1.2475f, B(0).position.x, 4);
        Assert.InRange(B(0).position.z, 0.3f, 0.5f);
        Assert.True(Cue.Instance.IsActive());
    }

    [Fact]
    public void EscapeInPlayPausesAndEscapeAgainGoesToTheMainMenu()
    {
        StartGame(GameMode.Multiplayer);
        scene.Key(KeyCode.Escape);
        Assert.True(GameMenu.Instance.showPaused);
        Assert.True(game.paused);
        Assert.NotNull(Scene.Find("guiStyleResume"));

        scene.Key(KeyCode.Escape);
        // The short run lets the switch to the main menu happen.
        scene.Run(0.1f);
        Assert.Equal(UIState.MainMenu, uiState);
        Assert.False(GameMenu.Instance.showPaused);
        Assert.NotNull(Scene.Find("buttonQuick"));
    }

    // ---- Computer ----

    void GiveTheTurnToTheComputer()
    {
        // The first actor of a racked game changes between restarts. The loop tries up to 40
        // restarts, and the assert fails if none of them gives the computer the turn.
        for (int i = 0; i < 40 && Active.player; i++)
        {
            game.RestartGame();
            scene.Run(0.1f);
        }
        Assert.False(Active.player);
    }

    [Fact]
    public void TheComputersTurnEndsInAShotAndTheRulesTakeTheNextTurn()
    {
        // The default mode has a computer opponent, which the helper below needs.
        StartGame();
        GiveTheTurnToTheComputer();

        // Up to 26 s of game time for the computer to aim and shoot.
        Assert.True(RunUntil(() => B(0).IsMoving(), 26f), "the computer did not shoot");
        RunUntilRest();
        Assert.True(Active.permissions.Get(ActorPermissons.Shot));
        // The cue is shown only when the actor to shoot is a player.
        Assert.Equal(Active.player, Cue.Instance.IsActive());
    }

    [Fact]
    public void TheComputerPlaysItsStraightestPotNotItsNearestBallNorTheBlack()
    {
        StartGame();
        GiveTheTurnToTheComputer();
        // The 5 lies nearest, the 3 lines up with the middle pocket and the black, even better, with the corner.
        Vector3 w = B(0).position;
        // Positions are set relative to the cue ball's own spot, so the geometry does not depend
        // on where the break left it.
        Place((0, w.x, w.z), (3, w.x - 0.428f, w.z + 0.421f), (5, w.x - 0.29f, w.z - 0.1f), (8, w.x + 0.362f, w.z - 0.345f));
        Vector3 toThree = Flat(B(3).position - w);

        Assert.True(RunUntil(() => B(0).IsMoving(), 26f), "the computer did not shoot");
        // The first movement of the cue ball is within 6° of the line to ball 3.
        Assert.True(Vector3.Angle(toThree, Flat(B(0).velocity)) < 6f);
        Assert.True(RunUntil(() => B(3).IsMoving(), 3f), "the shot fell short of ball 3");
        Assert.Equal(3, Physics.Instance.firstBallHit);
        RunUntilRest();
        // Hitting ball 3 first is legal, so the second actor, whose turn it was, has no foul.
        Assert.Equal(0, game.actors.GetSecond().fouls);

        // A later turn weighs only the balls as they lie then, though the 6 lines up worse than the 3 did.
        GiveTheTurnToTheComputer();
        // Only ball 6 is on the table now, so nothing from the earlier turn can steer this choice.
        Place((0, w.x, w.z), (6, w.x - 0.956f, w.z + 0.294f));
        Assert.True(RunUntil(() => B(0).IsMoving(), 26f), "the computer did not shoot");
        Assert.True(Vector3.Angle(Flat(B(6).position - w), Flat(B(0).velocity)) < 6f);
    }

    // ---- Profiles and continue ----

    [Fact]
    public void ProfilesSavedAndLoadedAgainKeepTheirFieldsTheSelectedSlotAndTheSavedGame()
    {
        PlayerProfiles profiles = game.playerProfiles;
        profiles.SetSelectedProfileId(2);
        PlayerData ann = profiles.GetSelectedProfile();
        ann.playerName = "Ann";
        ann.money = 1234;
        ann.highLevel = 3;
        ann.achievements.Add(Constants.Achievements.AchievementId.AchiDidSomethingFancy);
        ann.achievements.Add(Constants.Achievements.AchievementId.Achievement5);
        // Starting a game stores a saved state on the selected profile.
        StartGame();
        SavedState saved = ann.savedState;
        Assert.NotNull(saved);

        profiles.SavePlayerProfiles();
        // A new instance reads from storage, so everything checked here came through a save and a
        // load.
        PlayerProfiles loaded = new PlayerProfiles();
        loaded.LoadPlayerProfiles();

        Assert.Equal(2, loaded.GetSelectedProfileId());
        PlayerData back = loaded.GetSelectedProfile();
        Assert.Equal("Ann", back.playerName);
        Assert.Equal(1234, back.money);
        Assert.Equal(3, back.highLevel);
        Assert.Equal(ann.achievements, back.achievements);
        // Only the slot that played has a saved game.
        Assert.Null(loaded.GetPlayerProfile(0).savedState);
        Assert.Equal(saved.gameState, back.savedState.gameState);
        Assert.Equal(saved.gameMode, back.savedState.gameMode);
        Assert.Equal(saved.actor1Permissions, back.savedState.actor1Permissions);
        Assert.Equal(saved.actor2Permissions, back.savedState.actor2Permissions);
        Assert.Equal(saved.openingShot, back.savedState.openingShot);
        // Ids 0 to 15 cover the sixteen balls.
        for (int i = 0; i < 16; i++)
        {
            Assert.Equal(B(i).position, back.savedState.ballPosition[i].ToVector3());
            Assert.Equal(saved.ballActive[i], back.savedState.ballActive[i]);
        }
    }

    [Fact]
    public void ContinueAfterTheProgramWasQuitPutsBackTheBallsFoulsAndTurn()
    {
        StartGame(GameMode.Multiplayer);
        game.currentLevel = Constants.Levels.LevelId.Wales_Cardiff;
        // The shot from z 0.3 hits nothing, so it makes exactly one foul, as the sum below checks.
        Place((0, 0f, 0.3f), (1, -1f, -0.8f), (9, -2f, 0.5f));
        ShootAndRest(0.1f);
        bool secondToPlay = game.gameState == GameState.SecondActor;
        int[] fouls = { game.actors.GetFirst().fouls, game.actors.GetSecond().fouls };
        Vector3[] positions = game.balls.Select(b => b.position).ToArray();
        bool[] active = game.balls.Select(b => b.isActive).ToArray();
        Assert.Equal(1, fouls.Sum());

        // Restart stands for quitting and launching again; the game must come back from the saved
        // profile.
        Restart();
        scene.ClickOn("buttonContinue");
        scene.Run(0.5f);

        Assert.Equal(UIState.GameMenu, uiState);
        Assert.Equal(GameMode.Multiplayer, game.gameMode);
        Assert.Equal(Constants.Levels.LevelId.Wales_Cardiff, game.currentLevel);
        Assert.Equal(secondToPlay, game.gameState == GameState.SecondActor);
        Assert.Same(secondToPlay ? game.actors.GetSecond() : game.actors.GetFirst(), Active);
        Assert.Equal(fouls, new[] { game.actors.GetFirst().fouls, game.actors.GetSecond().fouls });
        Assert.True(Active.permissions.Get(ActorPermissons.BallInHandBase));
        for (int i = 0; i < 16; i++)
        {
            Assert.Equal(active[i], B(i).isActive);
            // Only the balls still in play are compared by position.
            if (active[i])
                Assert.Equal(positions[i], B(i).position);
        }
        Assert.NotNull(Scene.Find("Fouls 1"));
    }

    // ---- Play eight-ball ----

    [Fact]
    public void ATurnAimsShootsRollsTheBallsToRestAndTheHudShowsIt()
    {
        StartGame(GameMode.Multiplayer);
        Assert.Equal(Active.name + " starts!", Scene.Find("guiStyleMessageCenter")?.text);
        // The rack's outermost ball on one side, a few degrees off the table's axis.
        Vector3 target = game.balls.Skip(1).OrderBy(b => b.position.z).Last().position;
        AimAt(target.x, target.z);
        AssertNear(Flat(target - B(0).position), Flat(Cue.Instance.GetShotDirection()));
        Vector3[] start = game.balls.Select(b => b.position).ToArray();

        Shoot(1.0f);
        // More than three balls moving means the rack was broken.
        Assert.True(RunUntil(() => game.balls.Count(b => b.IsMoving()) > 3, 5f));
        RunUntilRest();

        Assert.DoesNotContain(game.balls, b => b.IsMoving());
        // Positions are compared with the ones from before the shot, by id.
        Assert.True(game.balls.Count(b => b.position != start[b.id]) > 3);
        Assert.NotNull(Scene.Find("You"));
        Assert.NotNull(Scene.Find("Player 2"));
        Assert.Equal("Fouls " + game.actors.GetFirst().fouls, Scene.Find("guiStyleFoulsLeft").text);
        Assert.Equal("Fouls " + game.actors.GetSecond().fouls, Scene.Find("guiStyleFoulsRight").text);
    }

    // ---- Camera ----

    [Fact]
    public void TheCameraButtonTogglesTheTopView()
    {
        StartGame(GameMode.Multiplayer);
        // The side-view button switches to the top view, which uses an orthographic camera.
        ClickTexture("cameraSideButtonTexture");
        Assert.True(CameraScript.Instance.headsUpView);
        Assert.True(Camera.main.orthographic);

        // One frame lets the button redraw with its up-view texture.
        scene.Run(0.1f);
        ClickTexture("cameraUpButtonTexture");
        Assert.False(CameraScript.Instance.headsUpView);
        Assert.False(Camera.main.orthographic);
    }

    [Fact]
    public void ADragOrbitsTheSideViewAndTheWheelZooms()
    {
        StartGame(GameMode.Multiplayer);
        float latitude = CameraScript.Instance.latitude;
        Vector3 aim = Cue.Instance.GetShotDirection();
        scene.Down(200, 200);
        scene.Move(300, 200);
        scene.Up();
        // A drag of 100 pixels to the right adds 100 × pointerSensitivityX × perspectiveRadius
        // degrees of latitude.
        Assert.Equal(latitude + 100 * Constants.Controller.pointerSensitivityX * CameraScript.Instance.perspectiveRadius, CameraScript.Instance.latitude, 3);
        Assert.True(Vector3.Angle(aim, Cue.Instance.GetShotDirection()) > 3f);

        float radius = CameraScript.Instance.perspectiveRadius;
        scene.Scroll(1f);
        // One wheel step brings the camera in by scrollSensitivity.
        Assert.Equal(radius - Constants.Controller.scrollSensitivity, CameraScript.Instance.perspectiveRadius, 3);
    }

    [Fact]
    public void TheCueRisesOverABallBehindTheCueBallOnWhicheverSideItTurnsTo()
    {
        StartGame(GameMode.Multiplayer);
        Place((0, 0f, 0f), (1, -0.2f, 0f));
        scene.Run(0.1f);
        // With nothing behind the cue ball, the cue sits 10° below the camera's longitude.
        float level = CameraScript.Instance.longitude - 10f;
        Assert.Equal(level, Cue.Instance.longitude, 3);

        // The camera turns round, so the cue comes over ball 1 in the very next frame.
        CameraScript.Instance.latitude = 90f;
        Engine.RunFrame();
        Assert.True(Cue.Instance.longitude > level + 5f);

        // The computer's cue along +x lies over ball 1 too.
        Cue.Instance.SetPositionCustom(new Vector3(1f, -2f, 0f));
        Assert.True(Cue.Instance.longitude > 2f + 5f);
    }

    [Fact]
    public void InTheTopViewTheCueFollowsThePointer()
    {
        StartGame(GameMode.Multiplayer);
        ClickTexture("cameraSideButtonTexture");
        // The longer run lets the camera finish moving to the top view.
        scene.Run(1.5f);

        Vector3 ball = Camera.main.WorldToScreenPoint(B(0).position);
        float x = ball.x, y = Screen.height - ball.y;
        scene.Down(x + 100, y);
        scene.Move(x, y - 100);
        // With the pointer above the cue ball on screen the shot points along −z, and with it to
        // the left along +x.
        AssertNear(Vector3.back, Flat(Cue.Instance.GetShotDirection()));
        scene.Move(x - 100, y);
        AssertNear(Vector3.right, Flat(Cue.Instance.GetShotDirection()));
        scene.Up();
        // The top view leaves the latitude at −90.
        Assert.Equal(-90f, CameraScript.Instance.latitude);
    }

    // ---- Pause and game over ----

    [Fact]
    public void ThePauseDialogResumesAndRestarts()
    {
        StartGame(GameMode.Multiplayer);
        scene.Key(KeyCode.Escape);
        scene.ClickOn("guiStyleResume");
        Assert.False(GameMenu.Instance.showPaused);
        Assert.False(game.paused);

        // Only the cue ball is left, so the restart has to bring every ball back.
        Place((0, 0f, 0f));
        scene.Key(KeyCode.Escape);
        scene.ClickOn("guiStyleRestart");
        scene.Run(0.1f);
        Assert.False(GameMenu.Instance.showPaused);
        Assert.False(game.paused);
        Assert.All(game.balls, b => Assert.True(b.isActive && b.isVisible));
        // A restart racks the black at −xPositionStart, opposite the cue ball's spot at
        // +xPositionStart.
        Assert.Equal(-Constants.Table.Positions.xPositionStart, B(8).position.x, 4);
    }

    [Fact]
    public void ThePauseDialogOpensSettingsAndGoesToTheMainMenu()
    {
        StartGame(GameMode.Multiplayer);
        scene.Key(KeyCode.Escape);
        scene.ClickOn("guiStyleSettings");
        Assert.Equal(UIState.SettingsMenu, uiState);

        scene.Key(KeyCode.Escape);
        Assert.Equal(UIState.GameMenu, uiState);
        scene.ClickOn("guiStyleMenu");
        scene.Run(0.1f);
        Assert.Equal(UIState.MainMenu, uiState);
        Assert.False(GameMenu.Instance.showPaused);
    }

    [Fact]
    public void SinkingTheBlackIntoTheChosenPocketWinsAndUnlocksTheNextLevel()
    {
        StartGame(GameMode.Multiplayer);
        Actor shooter = Active;
        // Potting ball 1 keeps the turn; the black is parked away from both shots.
        PotIntoMiddle(1, 0.9f, (8, -2f, -0.8f));
        Assert.Same(shooter, Active);
        Assert.Equal(1, shooter.selectedHole);

        PotIntoMiddle(8, -0.9f);
        Assert.Equal(GameState.GameFinished, game.gameState);
        // Three seconds let the game-over window open.
        scene.Run(3f);
        Assert.Equal(shooter.name + " wins!", Scene.Find("guiStyleWindow")?.text);
        // Winning unlocks the level after the current one and clears the saved game.
        Assert.Equal((int)game.currentLevel + 1, game.playerProfiles.GetSelectedProfile().highLevel);
        Assert.Null(game.playerProfiles.GetSelectedProfile().savedState);

        scene.ClickOn("guiStyleMenu");
        scene.Run(0.1f);
        Assert.Equal(UIState.MainMenu, uiState);
    }

    // ---- Two players on one device ----

    [Fact]
    public void TwoPlayersOnOneDeviceBothPlayAndAMissPassesTheTurn()
    {
        StartGame(GameMode.Multiplayer);
        Assert.True(game.actors.GetFirst().player && game.actors.GetSecond().player);
        Actor shooter = Active;
        // Ball 1 lies straight ahead, and the light 0.3 s shot reaches it without potting it.
        Place((0, 0f, 0f), (1, -1f, 0f));
        AimAt(-1f, 0f);
        ShootAndRest(0.3f);

        Assert.NotSame(shooter, Active);
        // A legal miss passes the turn without a foul.
        Assert.Equal(0, shooter.fouls);
        Assert.True(Cue.Instance.IsActive());
        Assert.Equal(Active.name, Scene.Find("guiStyleMessageCenter")?.text);
    }

    // ---- The rules ----

    [Fact]
    public void TheBreakPicksWhoStarts()
    {
        StartGame(GameMode.Multiplayer);
        Assert.Equal(game.actors.GetFirst() == Active ? GameState.FirstActor : GameState.SecondActor, game.gameState);
        // The starting actor holds the Shot permission bit and nothing else.
        Assert.Equal(1 << (int)ActorPermissons.Shot, Active.permissions.Export());
        Assert.Equal(0, game.actors.GetInactive().permissions.Export());
        // Every object ball but the black is open to both actors until the groups are decided.
        Assert.All(game.balls, b => Assert.Equal(b.id == 0 || b.id == 8 ? DedicatedForActor.None : DedicatedForActor.Both, b.dedicatedForActor));
        Assert.True(game.gameRules.openingShot);

        // Restarted racks are broken by either player.
        bool[] started = new bool[3];
        for (int i = 0; i < 30 && !(started[1] && started[2]); i++)
        {
            started[Active.id] = true;
            game.RestartGame();
            scene.Run(0.1f);
        }
        Assert.True(started[1] && started[2]);
    }

    [Fact]
    public void NoBallHitIsAFoulThatGivesTheOtherBallInHand()
    {
        StartGame(GameMode.Multiplayer);
        Actor shooter = Active;
        Place((0, 0f, 0.5f), (1, -1f, -1f));
        ShootAndRest(0.3f);

        Assert.NotSame(shooter, Active);
        Assert.Equal(1, shooter.fouls);
        Assert.True(Active.permissions.Get(ActorPermissons.Shot));
        Assert.True(Active.permissions.Get(ActorPermissons.BallInHandBase));
        // The cue ball goes back to its starting spot on the axis.
        Assert.Equal(new Vector3(Constants.Table.Positions.xPositionStart, H, 0f), B(0).position);
        Assert.Equal(shooter.name + " fouls!\n" + Active.name + " ball in hand", Scene.Find("guiStyleMessageCenter")?.text);
    }

    [Fact]
    public void ThreeFoulsInARowLoseAndTheGameOverDialogRestarts()
    {
        StartGame(GameMode.Multiplayer);
        Actor first = Active, other = game.actors.GetInactive();
        Place((0, 0f, 0f));
        // The turn alternates after each foul, so the first shooter takes shots 1, 3 and 5, which
        // makes three fouls.
        for (int shot = 0; shot < 5; shot++)
            ShootAndRest(0.1f);

        Assert.Equal(3, first.fouls);
        Assert.Equal(GameState.GameFinished, game.gameState);
        Assert.Equal(first.name + " 3 fouls!\n" + other.name + " wins!", Scene.Find("guiStyleMessageCenter")?.text);

        scene.Run(3f);
        Assert.Equal(other.name + " wins!", Scene.Find("guiStyleWindow")?.text);
        scene.ClickOn("guiStyleRestart");
        scene.Run(0.1f);
        Assert.False(GameMenu.Instance.showGameOver);
        Assert.NotEqual(GameState.GameFinished, game.gameState);
        // The restart clears the fouls on the same actor object.
        Assert.Equal(0, first.fouls);
    }

    [Fact]
    public void TheBlackPocketedOnTheBreakIsRespotted()
    {
        StartGame(GameMode.Multiplayer);
        // Potting the black on the opening shot does not end the game.
        PotIntoMiddle(8, 0.9f);

        Assert.NotEqual(GameState.GameFinished, game.gameState);
        Assert.True(B(8).isActive && B(8).isVisible);
        Assert.Equal(new Vector3(-Constants.Table.Positions.xPositionStart, H, 0f), B(8).position);
    }

    [Fact]
    public void TheBlackPocketedBeforeTheGroupIsClearedLoses()
    {
        StartGame(GameMode.Multiplayer);
        Actor shooter = Active;
        // Ball 2 stays on the table, so the shooter's group is still uncleared when the black
        // drops.
        PotIntoMiddle(1, 0.9f, (2, 1.5f, 0.8f), (8, -2f, -0.8f));
        Assert.Same(shooter, Active);

        PotIntoMiddle(8, -0.9f, (2, 1.5f, 0.8f));
        Assert.Equal(GameState.GameFinished, game.gameState);
        Assert.Equal(" 8 ball pocketed illegally!\n" + game.actors.GetInactive().name + " wins!", Scene.Find("guiStyleMessageCenter")?.text);
    }

    [Fact]
    public void TheFirstBallPocketedGivesTheShooterItsGroup()
    {
        StartGame(GameMode.Multiplayer);
        Actor shooter = Active, other = game.actors.GetInactive();
        // Potting 9 gives the shooter 9's group, so 10 becomes the shooter's ball and 1 goes to
        // the other actor.
        PotIntoMiddle(9, 0.9f, (1, -1.5f, 0.5f), (10, 1.5f, -0.5f), (8, -2f, -0.8f));

        Assert.False(game.gameRules.openingShot);
        Assert.Equal((DedicatedForActor)shooter.id, B(10).dedicatedForActor);
        Assert.Equal((DedicatedForActor)other.id, B(1).dedicatedForActor);
        // ballsToScore lists only the group's balls still on the table.
        Assert.Equal(new[] { 10 }, shooter.ballsToScore);
        Assert.Equal(new[] { 1 }, other.ballsToScore);
    }

    [Fact]
    public void ACleanPotOfAnOwnBallKeepsTheTurn()
    {
        StartGame(GameMode.Multiplayer);
        Actor shooter = Active;
        PotIntoMiddle(9, 0.9f, (10, 1.5f, -0.5f), (1, -1.5f, 0.5f), (8, -2f, -0.8f));
        // The second shot pots 10, one of the shooter's own balls.
        PotIntoMiddle(10, -0.9f, (1, -1.5f, 0.5f), (8, -2f, -0.8f));

        Assert.Same(shooter, Active);
        Assert.False(B(10).isActive);
        Assert.Equal(0, shooter.fouls);
        // After a clean pot, the shooter has only the Shot bit, with no ball in hand.
        Assert.Equal(1 << (int)ActorPermissons.Shot, shooter.permissions.Export());
        Assert.True(Cue.Instance.IsActive());
    }
}
