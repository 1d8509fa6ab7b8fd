using UnityEngine;
using System.Collections.Generic;

public class Game : Singleton<Game>
{
    // Initialize everything what's needed to start game.
    void Start()
    {
        // Load the list of players and selected player (which is set in MainMenu).
        playerProfiles.LoadPlayerProfiles();

        // Load user's settings.
        LoadGameSettings();

        // Prepare balls we need to drive our computations.
        InitializeBalls();

        // Set initial data.
        Initialize();

        // Cache some typical objects used later a lot.
        assistArrow         = Singleton<AssistArrow>.Instance;
        gameMenu            = Singleton<GameMenu>.Instance;
        cue                 = Singleton<Cue>.Instance;
        mainCamera          = Singleton<CameraScript>.Instance;
        selectedBallArrow   = Singleton<SelectedBallArrow>.Instance;
        selectedHoleArrow   = Singleton<SelectedHoleArrow>.Instance;
        physics             = Singleton<Physics>.Instance;

        // Cache pointers to the scene assets.
        gameRules.SetSceneAssets();
    }

    public void Initialize()
    {
        gameState = GameState.Beginning;
        gameDifficulty = GameDifficulty.Easy;
        gameMode = GameMode.Multiplayer;

        logicUpdated = false;
        animationStopped = true;
        paused = true;
    }

    public void InitializeBalls()
    {
        balls = new List<Ball>(Constants.Ball.maxBalls);
        for (int i = 0; i < Constants.Ball.maxBalls; ++i)
        {
            balls.Add(ballObjects[i].GetComponent<Ball>());
            balls[i].isActive = true;
            balls[i].isVisible = true;
            balls[i].id = i;
        }
    }

    public void InitializeActors()
    {
        actors.GetFirst().InitializePlayer(1);
        actors.GetFirst().name = playerProfiles.GetSelectedProfile().playerName;
        if (gameMode == GameMode.Multiplayer)
        {
            actors.GetSecond().InitializePlayer(2);
            actors.GetSecond().name = "Player 2";
        }
        else
        {
            actors.GetSecond().InitializeComputer(2);
            actors.GetSecond().name = Translations.AIName[Random.Range(0, Translations.AIName.Length)];
        }
        gameMenu.player1Name = actors.GetFirst().name;
        gameMenu.player2Name = actors.GetSecond().name;
    }

    public void StartNewGame()
    {
        RestartGame();
        InitializeActors();
        gameState = GameState.Beginning;
        paused = false;
    }

    public void RestartGame()
    {
        // Stops a running AI coroutine so it cannot shoot into the new rack.
        StopAllCoroutines();

        // Clear balls states.
        foreach (Ball b in balls)
        {
            b.isActive = true;
            b.isVisible = true;
            b.velocity = Vector3.zero;
            b.curve = Vector3.zero;
            b.slideDistance = 0;
            b.dedicatedForActor = DedicatedForActor.None;
        }

        // Set the score to zero.
        gameRules.InitializeNewGame();      // including opening shot
        actors.GetFirst().ballsToScore.Clear();
        actors.GetFirst().fouls = 0;
        actors.GetFirst().points = 0;
        actors.GetFirst().selectedBall = -1;
        actors.GetFirst().selectedHole = -1;
        actors.GetSecond().ballsToScore.Clear();
        actors.GetSecond().fouls = 0;
        actors.GetSecond().points = 0;
        actors.GetSecond().selectedBall = -1;
        actors.GetSecond().selectedHole = -1;
        Singleton<Physics>.Instance.scoredBalls.Clear();
        // Default view.
        mainCamera.SetDefaultPosition();
        ResetBallAdjustment();
        Singleton<SelectedBallArrow>.Instance.SetActive(false);
        SetHoleArrow(-1);

        // Set up variables.
        logicUpdated = false;
        gameState = GameState.Beginning;
        paused = false;
    }

    public void ContinueLastGame()
    {
        var savedState = playerProfiles.GetSelectedProfile().savedState;

        // Load saved level.
        Application.LoadLevel(Constants.Levels.levelsData[(Constants.Levels.LevelId)savedState.level].sceneFileName);

        // Get saved values.
        gameState = (GameState)savedState.gameState;
        gameDifficulty = (GameDifficulty)savedState.difficulty;
        gameMode = (GameMode)savedState.gameMode;
        currentLevel = (Constants.Levels.LevelId)savedState.level;
        actors.GetFirst().fouls = savedState.actor1Fouls;
        actors.GetSecond().fouls = savedState.actor2Fouls;
        actors.GetFirst().points = savedState.actor1Points;
        actors.GetSecond().points = savedState.actor2Points;
        actors.GetFirst().selectedBall = savedState.actor1SelectedBall;
        actors.GetSecond().selectedBall = savedState.actor2SelectedBall;
        actors.GetFirst().selectedHole = savedState.actor1SelectedHole;
        actors.GetSecond().selectedHole = savedState.actor2SelectedHole;
        actors.GetFirst().permissions.Import(savedState.actor1Permissions);
        actors.GetSecond().permissions.Import(savedState.actor2Permissions);
        gameRules.openingShot = savedState.openingShot;

        // Set balls states.
        for (int i = 0; i < Constants.Ball.maxBalls; ++i)
        {
            Ball b = balls[i];
            b.isActive = savedState.ballActive[i];
            b.isVisible = b.isActive;
            b.velocity = Vector3.zero;
            b.curve = Vector3.zero;
            b.slideDistance = 0;
            b.position = savedState.ballPosition[i].ToVector3();
            b.dedicatedForActor = (DedicatedForActor)savedState.ballForActor[i];
        }
        // Set actor states.
        InitializeActors();

        // A saved FirstActor, Beginning or any other state besides SecondActor gives the first
        // actor the turn.
        if (gameState == GameState.SecondActor)
        {
            actors.SetSecondActive();
            gameMenu.AnimatePlayer2();
        }
        else
        {
            actors.SetFirstActive();
            gameMenu.AnimatePlayer1();
        }

        // Select current game settings.
        gameRules.InitializeLastGame();

        // Allow for actions and enable some graphics.
        bool actorIsHumanPlayer = actors.GetActive().player;
        assistArrow.SetActive(actorIsHumanPlayer);
        cue.SetActive(actorIsHumanPlayer);

        // Prepare the rest of graphics.
        if ((gameRules.showSelectedBall == true) && (actors.GetActive().selectedBall > 0))
        {
            selectedBallArrow.SetActive(true);
            selectedBallArrow.position = balls[actors.GetActive().selectedBall].position;
        }

        UpdateInterface();

        // Set up variables.
        logicUpdated = true;
        if (!actors.GetActive().player)
        {
            StartCoroutine(actors.GetActive().StartAI());
        }
        paused = false;
    }

    // Called from a GameRules to inform that some major event happened.
    public void FinishGame(Actor winningActor)
    {
        gameState = GameState.GameFinished;
        // Clearing the save stops a finished game from being offered for resuming; the later save
        // in Update is skipped because the state is now GameFinished.
        playerProfiles.GetSelectedProfile().savedState = null;

        // Update the record in the Profile.
        string message = string.Empty;
        if (winningActor != null)
        {
            // In a tournament a human win gives only the maximum-points message and leaves
            // highLevel alone; in other modes a human win unlocks up to currentLevel + 1, never
            // lowering it.
            if (gameMode == GameMode.Tournament)
            {
                if (winningActor.player == false)
                {
                    message = winningActor.name + " wins!";
                }
                else
                {
                    message = "You already have maximum number of points!";
                }
            }
            else
            {
                if (winningActor.player == true)
                {
                    playerProfiles.GetSelectedProfile().highLevel = Mathf.Max(playerProfiles.GetSelectedProfile().highLevel, (int)currentLevel + 1);
                }
                message = winningActor.name + " wins!";
            }
        }

        // Wait for animations to complete and show the message.
        EventManager.Instance.QueueDelegate(() =>
        {
            gameMenu.ShowGameOverMessage(message);
        }, 2.5f);
    }

    bool IsAnyBallMoving()
    {
        foreach (Ball b in balls)
        {
            if (b.isVisible && b.IsMoving())
            {
                return true;
            }
        }
        return false;
    }

    void SyncBallsWithBallObjects()
    {
        for (int i = 0; i < Constants.Ball.maxBalls; ++i)
        {
            ballObjects[i].transform.position = balls[i].position;
            // Falling below height 1.0 counts as dropped off the table; the ball is hidden for
            // good until a reset sets isVisible again.
            if (balls[i].position.y < 1.0f)
            {
                balls[i].isVisible = false;
            }
            ballObjects[i].SetActive(balls[i].isVisible);
        }
    }

    void UpdateSavedState()
    {
        // Lazy load.
        SavedState savedState = playerProfiles.GetSelectedProfile().savedState;
        if (savedState == null)
        {
            savedState = new SavedState();
            savedState.ballActive = new bool[Constants.Ball.maxBalls];
            savedState.ballPosition = new Vector3Wrapper[Constants.Ball.maxBalls];
            savedState.ballForActor = new int[Constants.Ball.maxBalls];
            playerProfiles.GetSelectedProfile().savedState = savedState;
        }

        // Save data.
        savedState.gameState = (int)gameState;
        savedState.difficulty = (int)gameDifficulty;
        savedState.gameMode = (int)gameMode;
        savedState.actor1Fouls = actors.GetFirst().fouls;
        savedState.actor2Fouls = actors.GetSecond().fouls;
        savedState.actor1Points = actors.GetFirst().points;
        savedState.actor2Points = actors.GetSecond().points;
        savedState.actor1SelectedBall = actors.GetFirst().selectedBall;
        savedState.actor2SelectedBall = actors.GetSecond().selectedBall;
        savedState.actor1SelectedHole = actors.GetFirst().selectedHole;
        savedState.actor2SelectedHole = actors.GetSecond().selectedHole;
        savedState.actor1Permissions = actors.GetFirst().permissions.Export();
        savedState.actor2Permissions = actors.GetSecond().permissions.Export();
        savedState.openingShot = gameRules.openingShot;
        savedState.level = (int)currentLevel;
        for (int i = 0; i < Constants.Ball.maxBalls; ++i)
        {
            Ball b = balls[i];
            savedState.ballActive[i] = b.isActive;
            savedState.ballPosition[i].FromVector3(b.position);
            savedState.ballForActor[i] = (int)b.dedicatedForActor;
        }
    }

    // Load game settings (of MainMenu) from a file. Update states of game's components.
    void LoadGameSettings()
    {
        gameSettings = new GameSettings();
        gameSettings.assistArrow= gameStorageData.LoadFloat(Constants.PlayerData.Settings.assistArrow, 1.0f);
        gameSettings.ballNumbers = gameStorageData.LoadBool(Constants.PlayerData.Settings.ballNumbers, false);
        gameSettings.highDetails = gameStorageData.LoadBool(Constants.PlayerData.Settings.highDetails, true);
        gameSettings.musicVolume = gameStorageData.LoadFloat(Constants.PlayerData.Settings.musicVolume, Constants.Audio.defaultMusicVolume);
        gameSettings.soundsVolume = gameStorageData.LoadFloat(Constants.PlayerData.Settings.soundsVolume, Constants.Audio.defaultSoundsVolume);

        Singleton<AssistArrow>.Instance.SetLenght(gameSettings.assistArrow);
        BallNumber.SetBallNumbersEnabled(gameSettings.ballNumbers);
        Singleton<DetailsManager>.Instance.SetHighDetailsEnabled(gameSettings.highDetails);
        Singleton<Audio>.Instance.soundVolume = gameSettings.soundsVolume;
        Singleton<Audio>.Instance.SetMusicVolume(gameSettings.musicVolume);
        // Music below 0.05 counts as off for the toggle.
        Singleton<Interface>.Instance.musicOnToggle = (gameSettings.musicVolume > 0.05f);
    }

    // Save game settings to a file if we still have storage after exiting this class.
    public void SaveGameSettings()
    {
        gameStorageData.SaveFloat(Constants.PlayerData.Settings.assistArrow, gameSettings.assistArrow);
        gameStorageData.SaveBool(Constants.PlayerData.Settings.ballNumbers, gameSettings.ballNumbers);
        gameStorageData.SaveBool(Constants.PlayerData.Settings.highDetails, gameSettings.highDetails);
        gameStorageData.SaveFloat(Constants.PlayerData.Settings.musicVolume, gameSettings.musicVolume);
        gameStorageData.SaveFloat(Constants.PlayerData.Settings.soundsVolume, gameSettings.soundsVolume);
    }

    void UpdateAssistArrow()
    {
        // Check if the arrow should be currently displayed.
        if (assistArrow.IsVisible() == false)
        {
            return;
        }

        // Direction of the shot.
        Vector3 direction = cue.GetShotDirection();
        // A purely z-facing shot (x == 0) would divide by zero in the slope below, so the arrow is
        // left as it was.
        float dx = direction.x;
        if (dx == 0)
        {
            return;
        }
        float dz = direction.z;

        // Calculate the straight line from the vector.
        float a = dz / dx;
        // The shot line is z = a * x + b passing through the cue ball.
        float b = balls[0].position.z - a * balls[0].position.x;

        // Calculate the border point where the ray would collide with a table border.
        Vector3 borderPointPosition = Vector3.zero;
        bool sndBorderCollision = false;
        if (dz > 0)
        {
            borderPointPosition.z = 1.3350f;
        }
        else
        {
            borderPointPosition.z = -1.3350f;
        }
        // Meets the long rail first (|z| = 1.335); if that x falls beyond the short rail at |x| =
        // 2.87, the short rail is hit instead and z is found from the line.
        borderPointPosition.x = (borderPointPosition.z - b) / a;
        if (Mathf.Abs(borderPointPosition.x) > 2.87f)
        {
            if (dx > 0)
            {
                borderPointPosition.x = 2.87f;
            }
            else
            {
                borderPointPosition.x = -2.87f;
            }
            borderPointPosition.z = a * borderPointPosition.x + b;
            sndBorderCollision = true;
        }

        // Calculate the line piece between a ball and a border collision.
        Vector3 pointA = new Vector3(balls[0].position.x, 0.0f, balls[0].position.z);
        Vector3 pointB = borderPointPosition;
        Vector3 vecAB = pointB - pointA;
        float lenght = vecAB.magnitude;
        vecAB.Normalize();

        // Check for a ball collision.
        Vector3 x = new Vector3(1.0f, 0.0f, 0.0f);
        Vector3 vecWithResult = new Vector3(vecAB.x, 0.0f, -vecAB.z);
        // After a short-rail hit the reflected direction flips both axes, so the arrow angle
        // reflects off the other wall.
        if (sndBorderCollision == true)
        {
            vecWithResult.x = -vecWithResult.x;
            vecWithResult.z = -vecWithResult.z;
        }
        float result = Vector3.Angle(vecWithResult, x);
        if (vecWithResult.z > 0.0f)
        {
            result = 360.0f - result;
        }
        foreach (Ball e in balls)
        {
            if (e.isActive == false)
                continue;
            Vector3 pointE = new Vector3(e.position.x, 0.0f, e.position.z);
            Vector3 vecAE = pointE - pointA;
            float lenghtAE = Vector3.Dot(vecAE, vecAB);
            // Balls closer than one ball radius along the ray (the cue ball itself, at 0) or past the
            // border point are skipped.
            if ((lenghtAE < Constants.Ball.meshRadius) || (lenghtAE > (lenght + Constants.Ball.meshRadius)))
            {
                continue;
            }
            Vector3 vecAF = vecAB * lenghtAE;
            Vector3 vecEF = vecAE - vecAF;
            vecEF.Normalize();
            // The sideways distance from the ray to the ball's centre (vecAE projected on the unit
            // normal vecEF).
            float sideDistance = Vector3.Dot(vecAE, vecEF);
            if (sideDistance < 0.15f)
            {
                // Keeps a ball that the ray hits after the current choice rather than picking the
                // nearest; the order of the balls list decides which hit wins.
                lenght = lenghtAE;
                borderPointPosition = e.position;
                result = Vector3.Angle(vecAB, x);
                if (vecAB.z > 0)
                {
                    result = 360.0f - result;
                }
                if (Vector3.Cross(vecAB, vecAE).y < 0)
                {
                    result -= Mathf.Rad2Deg * Mathf.Asin(sideDistance / 0.15f);
                }
                else
                {
                    result += Mathf.Rad2Deg * Mathf.Asin(sideDistance / 0.15f);
                }
            }
        }

        // Don't display the arrow when pointing inside the hole.
        bool arrowDisplayConditionWithBorders =
        (Mathf.Abs(borderPointPosition.x) > Constants.Table.edgeMaxX || Mathf.Abs(borderPointPosition.x) < Constants.Table.edgeMiddleX) &&
            Mathf.Abs(borderPointPosition.z) > Constants.Table.edgeMaxZ;
        assistArrow.SetActive(!arrowDisplayConditionWithBorders);
        assistArrow.angle = result;
        assistArrow.position = borderPointPosition;
    }

    // Refresh interface based on the core state.
    void UpdateInterface()
    {
        // Set avaliable actions.
        EnumSet<ActorPermissons> permissions = actors.GetActive().permissions;
        gameMenu.playerActions.Clear();
        if (permissions.Get(ActorPermissons.SpotBall))
        {
            gameMenu.playerActions.Add((int)ActorPermissons.SpotBall);
        }
        if (permissions.Get(ActorPermissons.SpotHoleFoot) ||
            permissions.Get(ActorPermissons.SpotHoleAnywhere))
        {
            // Both hole-spotting permissions show up as one SpotHoleFoot action.
            gameMenu.playerActions.Add((int)ActorPermissons.SpotHoleFoot);
        }
        if (permissions.Get(ActorPermissons.BallInHandBase))
        {
            gameMenu.playerActions.Add((int)ActorPermissons.BallInHandBase);
        }
        if (permissions.Get(ActorPermissons.BallInHandAnywhere))
        {
            gameMenu.playerActions.Add((int)ActorPermissons.BallInHandAnywhere);
        }

        // Set active ball and new values.
        gameMenu.player1Fouls = "Fouls " + actors.GetFirst().fouls.ToString();
        gameMenu.player2Fouls = "Fouls " + actors.GetSecond().fouls.ToString();
        if (gameRules.showPoints == true)
        {
            gameMenu.player1Points = "Points " + actors.GetFirst().points.ToString();
            gameMenu.player2Points = "Points " + actors.GetSecond().points.ToString();
        }
        else
        {
            gameMenu.player1Points = null;
            gameMenu.player2Points = null;
        }
        // Ball bubbles.
        actors.GetFirst().ballsToScore.Clear();
        actors.GetSecond().ballsToScore.Clear();
        if (gameRules.showDedicatedBalls == true)
        {
            foreach (Ball b in balls)
            {
                if (b.isActive == false)
                {
                    continue;
                }
                int ballId = b.id;
                switch (b.dedicatedForActor)
                {
                    case DedicatedForActor.Both:
                        actors.GetFirst().ballsToScore.Add(ballId);
                        actors.GetSecond().ballsToScore.Add(ballId);
                        break;
                    case DedicatedForActor.First:
                        actors.GetFirst().ballsToScore.Add(ballId);
                        break;
                    case DedicatedForActor.Second:
                        actors.GetSecond().ballsToScore.Add(ballId);
                        break;
                }
            }
        }
    }

    void UpdatePlayerView()
    {
        // Update camera positions.
        if (mainCamera.headsUpView)
        {
            // Don't move the camera.
            mainCamera.lookAt = new Vector3(0.0f, 0.0f, 0.0f);
        }
        else if (balls[0].isActive == false || actors.GetActive().player == false)
        {
            // Look at the middle of the table.
            mainCamera.lookAt = new Vector3(0.0f, 1.72f, 0.0f);
        }
        else if (animationStopped == false)
        {
            // Stay where the white ball was last seen.
            mainCamera.lookAt = new Vector3(previousBallPosition.x, 1.72f, previousBallPosition.z);
        }
        else
        {
            // Follow the cue.
            mainCamera.lookAt = new Vector3(balls[0].position.x, 1.72f, balls[0].position.z);
            // Recorded only while at rest, so the camera stays still during the shot and does not
            // chase the cue ball.
            previousBallPosition = balls[0].position;
        }

        // Update ball positions in the world.
        SyncBallsWithBallObjects();

        // Move the picked up ball where hand is.
        if (Singleton<Controller>.Instance.ballInHand == true)
        {
            Singleton<Hand>.Instance.position = balls[0].position;
        }

        // Display selected hole position.
        SetHoleArrow(actors.GetActive().selectedHole);

        // Display selected ball position.
        if (selectedBallArrow.IsActive() && (actors.GetActive().selectedBall > 0))
        {
            Ball b = balls[actors.GetActive().selectedBall];
            if (b.isActive == true)
            {
                selectedBallArrow.position = b.position;
            }
            else
            {
                selectedBallArrow.SetActive(false);
            }
        }

        // Set cue position & rotation.
        if (((animationStopped == true) && (Singleton<Hand>.Instance.IsActive() == false)) &&
         (balls[0].isActive == true))
        {
            cue.SetPointAt(balls[0].position);
            if (mainCamera.headsUpView == true)
            {
                cue.SetPointAtScreenPosition();
            }
        }
        else
        {
            cue.SetActive(false);
        }

        if (actors.GetActive().player == true)
        {
            if (mainCamera.headsUpView)
            {
                cue.SetPositionScreen();
            }
            else
            {
                cue.SetPositionCamera();
            }
        }

        // update assist arrow
        if (cue.IsActive() && actors.GetActive().player)
        {
            UpdateAssistArrow();
        }
        else
        {
            assistArrow.SetActive(false);
        }
    }

    public void SwapActivePlayer()
    {
        if (gameState == GameState.FirstActor)
        {
            actors.SetSecondActive();
            gameState = GameState.SecondActor;
            gameMenu.AnimatePlayer2();
        }
        else
        {
            actors.SetFirstActive();
            gameState = GameState.FirstActor;
            gameMenu.AnimatePlayer1();
        }

        ResetBallAdjustment();
    }

    public void ResetBallAdjustment()
    {
        // Reset prevoius adjustment from GameMenu.
        gameMenu.ballAdjustmentForShot = Vector2.zero;
        gameMenu.ballAdjustment = Vector2.zero;
        cue.SetCueAdjustment(Vector2.zero);
    }

    public void SetRandomActivePlayer()
    {
        // Range(0, 2) gives 0 or 1 with equal chance.
        int choice = Random.Range(0, 2);

        if (choice == 1)
        {
            actors.SetFirstActive();
            gameState = GameState.FirstActor;
            gameMenu.AnimatePlayer1();
        }
        else
        {
            actors.SetSecondActive();
            gameState = GameState.SecondActor;
            gameMenu.AnimatePlayer2();
        }

    }

    public void MoveSelectedBall(Vector2 screenDelta, int ballId)
    {
        // Test planning rules, scale deltas and start if we're good to move.
        if ((actors.GetActive().permissions.Get(ActorPermissons.BallInHandAnywhere) == false) && (actors.GetActive().permissions.Get(ActorPermissons.BallInHandBase) == false))
        {
            return;
        }
        // Move data, the difference per cm and not per pixel.
        screenDelta.x /= 100.0f;
        screenDelta.y /= 100.0f;

        // Calculate ball's new position.
        Vector3 desiredPosition = Vector3.zero;
        bool isBallInHandAnywhere = actors.GetActive().permissions.Get(ActorPermissons.BallInHandAnywhere);
        // Desired ball's position.
        if (mainCamera.headsUpView)
        {
            // Where on the table was touched?
            Vector3 touched = Camera.main.ScreenPointToRay(Singleton<Controller>.Instance.pointerPosition).origin;

            // Create the new ball's position based on the touched spot
            // but with the original ball's altitude.
            desiredPosition = new Vector3(touched.x, balls[ballId].position.y, touched.z);
        }
        else
        {
            // Remember vectors in relative ball's coords, allow
            // movements precisely horizontally and vertically.
            Vector3 shotDirection = cue.GetShotDirection();
            Vector3 horizVector = new Vector3(shotDirection.x, 0.0f, shotDirection.z);
            // At a right angle to the shot direction in the table plane, so drags move along and
            // across the aim line.
            Vector3 vertVector = new Vector3(-shotDirection.z, 0.0f, shotDirection.x);

            // Separate distances over those 2 axes.
            Vector2 distances = new Vector2(Mathf.Abs(screenDelta.x), Mathf.Abs(screenDelta.y));
            // Use normalized vectors and cut their lenghts here.
            if (distances.x > 0)
            {
                horizVector = Utility.ClampLenght(horizVector, distances.x);
            }
            else
            {
                horizVector = Vector3.zero;
            }
            if (distances.y > 0)
            {
                vertVector = Utility.ClampLenght(vertVector, distances.y);
            }
            else
            {
                vertVector = Vector3.zero;
            }
            // The whole idea is to keep (0, 0, 0) at the hand grab point.
            if (screenDelta.x < 0)
            {
                horizVector = -horizVector;
            }
            if (screenDelta.y < 0)
            {
                vertVector = -vertVector;
            }

            // Move the white ball away from the original position.
            desiredPosition = balls[ballId].position + vertVector + horizVector;
        }
        // Ball's movement is restricted in one axis if not in a corner.
        if (isBallInHandAnywhere == false)
        {
            // Without BallInHandAnywhere, x is held to the strip 1.2475..1.6975; z is always held
            // within the rails at ±1.335.
            desiredPosition.x = Utility.Clamp(desiredPosition.x, 1.2475f, 1.6975f);
        }
        else
        {
            desiredPosition.x = Utility.Clamp(desiredPosition.x, -2.87f, 2.87f);
        }
        desiredPosition.z = Utility.Clamp(desiredPosition.z, -1.335f, 1.335f);

        // Prevent collisions with other balls.
        float minDistanceSquared = 0.15f * 0.15f;
        foreach (Ball e in balls)
        {
            if (e.id == ballId || (e.isActive == false))
            {
                continue;
            }
            Vector3 ePosition = e.position;
            float squaredDistanceE = Vector3.SqrMagnitude(desiredPosition - ePosition);
            if (squaredDistanceE < minDistanceSquared)
            {
                return;
            }
        }
        // Move ball to the picked up position.
        balls[ballId].position = desiredPosition;
    }

    // Pickup a ball with a ray hit detection.
    public int GetSelectedBall(Ray ray)
    {
        int selectedBallId = -1;
        float selectedDistance = 0.0f;
        foreach (Ball b in balls)
        {
            if (b.isActive == false)
            {
                continue;
            }

            Vector3 diff = b.position - ray.origin;
            Vector3 diffProjOnRay = Vector3.Dot(diff, ray.direction) * ray.direction;
            Vector3 dist = diff - diffProjOnRay;
            float distance = dist.magnitude;
            // The ray must pass through the ball. In heads-up view the first hit in list order
            // wins; otherwise the ball nearest the ray origin wins.
            if (distance < Constants.Ball.meshRadius /*bullseye*/)
            {
                if (mainCamera.headsUpView)
                {
                    // Stop now.
                    selectedBallId = b.id;
                    break;
                }
                else
                {
                    float curBallDistance = diff.magnitude;
                    if ((selectedBallId == -1) || (curBallDistance < selectedDistance))
                    {
                        selectedBallId = b.id;
                        selectedDistance = curBallDistance;
                    }
                }
            }
        }
        return selectedBallId;
    }

    // Pickup a hole with a ray hit detection.
    public int GetSelectedHole(Ray ray)
    {
        int selectedHoleId = -1;
        float selectedDistance = 0.0f;
        for (int i = 0; i < Constants.Table.maxHoles; ++i)
        {
            Vector3 holeCenter = new Vector3(
                Constants.Table.holesCenters[i].x,
                1.495f,
                Constants.Table.holesCenters[i].z
            );

            Vector3 diff = holeCenter - ray.origin;
            Vector3 diffProjOnRay = Vector3.Dot(diff, ray.direction) * ray.direction;
            Vector3 dist = diff - diffProjOnRay;
            float distance = dist.magnitude;
            // Pockets get the larger pick radius holeRadius at table height 1.495, the same height
            // SetHoleArrow uses.
            if (distance < Constants.Table.holeRadius /*bullseye*/)
            {
                if (mainCamera.headsUpView)
                {
                    selectedHoleId = i;
                    break;
                }
                else
                {
                    float curHoleDistance = diff.magnitude;
                    if ((selectedHoleId == -1) || (curHoleDistance < selectedDistance))
                    {
                        selectedHoleId = i;
                        selectedDistance = curHoleDistance;
                    }
                }
            }
        }
        return selectedHoleId;
    }

    public void SetHoleArrow(int id)
    {
        // Activate arrow above the hole.
        if (id < 0)
        {
            selectedHoleArrow.SetActive(false);
        }
        else
        {
            selectedHoleArrow.SetActive(true);
            selectedHoleArrow.position = new Vector3(
                Constants.Table.holesCenters[id].x,
                1.495f,
                Constants.Table.holesCenters[id].z
            );
        }
    }

    // Move a ball without bounds checking.
    public void RepositionBall(Vector3 desiredPosition, int id)
    {
        // Check distance between if the original spot is already taken.
        int clashedBallId = -1;
        System.Func<Vector3, Vector3, bool> CheckDistance = (position_1, position_2) =>
        {
            // 0.028125 is the squared distance, about 0.168, a little more than one ball diameter.
            float minDistanceSquared = 0.028125f;
            return Vector3.SqrMagnitude(position_1 - position_2) < minDistanceSquared;
        };
        System.Func<Vector3, int> IsSpotTaken = (position) =>
        {
            for (int i = 0; i < Constants.Ball.maxBalls; ++i)
            {
                Ball b = balls[i];
                if ((b.id == id) || (b.isActive == false)) { continue; }
                // Always compares the captured desiredPosition, not the lambda's parameter; the
                // loop below still works because it changes that same captured variable.
                bool isTooCloseToOtherBall = CheckDistance(desiredPosition, b.position);
                if (isTooCloseToOtherBall == true)
                {
                    return b.id;
                }
            }
            return -1;
        };
        clashedBallId = IsSpotTaken(desiredPosition);

        // If too close then move to the right and repeat the check.
        // We assume that we can eventualy move enough to the right
        // so the algorithm will end assuming you have room.
        // Ignored that we may be out of the table bounds.
        if (clashedBallId != -1)
        {
            // Steps of 0.225 toward the table centre (negative when x > 0). If every spot along
            // the line is taken the loop does not end, and the table bounds are not checked.
            float offset = 0.225f;
            if (desiredPosition.x > 0.0f)
            {
                offset = -offset;
            }
            while (IsSpotTaken(desiredPosition) != -1)
            {
                desiredPosition.x += offset;
            }
        }
        // Also brings back a pocketed ball, since it is set active and visible with no velocity.
        balls[id].isActive = true;
        balls[id].isVisible = true;
        balls[id].velocity = Vector3.zero;
        balls[id].position = desiredPosition;
    }

    // Initiate the shot.
    public void ShotBall(Vector3 direction, Vector2 adjustment, float shotPower)
    {
        // At this point the game should be started and an animation not processed.
        if ((gameState == GameState.GameFinished) || (animationStopped == false))
        {
            return;
        }

        // Don't shot if the power is too low.
        if (shotPower > Constants.Controller.minimumShotPower)
        {
            // The shot has just been executed. Reset permissions and wait.
            actors.GetActive().permissions.Clear();

            // Basic shot.
            Ball ball = balls[0];
            // Speed is shotPower × 5.2; power 1 gives 5.2 units/s. Powers of 0.1 or less do
            // nothing at all.
            ball.velocity = new Vector3(
                direction.x * shotPower * Constants.Physic.shotToEnergyMultiplier,
                0.0f,
                direction.z * shotPower * Constants.Physic.shotToEnergyMultiplier
            );

            // Add a bit of small impact offset.
            if ((Mathf.Abs(adjustment.x) > 1e-06f) || (Mathf.Abs(adjustment.y) > 1e-06f))
            {
                Vector3 horizAdjust = Vector3.zero;
                Vector3 vertAdjust = Vector3.zero;
                Vector3 currentVelocity = ball.velocity;
                float pseudoIncidenceAngle = -direction.y;
                // Side spin is scaled by -direction.y, so a level cue (y = 0) gives no sideways
                // curve however much side is set.
                float lenghtX = Mathf.Abs(adjustment.x) * Constants.Physic.adjustmentToVelocitySwerve * pseudoIncidenceAngle;
                float lenghtZ = Mathf.Abs(adjustment.y) * Constants.Physic.adjustmentToVelocityFollow;
                if (Mathf.Abs(adjustment.x) > 1e-06f)
                {
                    horizAdjust = Utility.ClampLenght(new Vector3(
                            -currentVelocity.z, 0.0f, currentVelocity.x
                        ), lenghtX);
                }
                if (Mathf.Abs(adjustment.y) > 1e-06f)
                {
                    vertAdjust = Utility.ClampLenght(currentVelocity, lenghtZ);
                }
                // Ensure the cue is pointed at the right direction.
                if (adjustment.x < 0)
                {
                    horizAdjust = -horizAdjust;
                }
                // Topspin (y >= 0) gives a curve against the velocity and backspin a curve along
                // it; the sign flips must follow ClampLenght, which sets only the length.
                if (adjustment.y >= 0)
                {
                    vertAdjust = -vertAdjust;
                }
                // Add stuff.
                ball.curve = horizAdjust + vertAdjust;
                ball.slideDistance = -shotPower * Constants.Physic.shotToSlideDistanceMultiplier;

                // Add turning the velocity.
                float deviationAngle = adjustment.x * Constants.Physic.adjustmentToSquirt;
                // Side spin also turns the shot by adjustment.x × 0.25 degrees; x = 1 turns it
                // 0.25° the other way round the vertical axis.
                ball.velocity = Quaternion.Euler(0.0f, -deviationAngle * 0.5f, 0.0f) * ball.velocity;
            }
            else
            {
                ball.curve = Vector3.zero;
                ball.slideDistance = 0.0f;
            }

            // Play a sound according to distance between camera and the white ball.
            float distanceFactor = 1.0f - (Vector3.Magnitude(mainCamera.position - ball.position) / Constants.Audio.maxHeardSoundDistance);
            Singleton<Audio>.Instance.PlayCueHittingBall(distanceFactor * shotPower / 1.5f);
        }
    }

    // FixedUpdate() is called at a time split into very small constant time chunks.
    // Call this method from Update(), but check what time of a game it is,
    // and don't use Time.deltaTime in relevant classes called in a method.
    void Update()
    {
        // Exit if the game is in non-functional state (main menu, ending game).
        if (paused == true)
        {
            return;
        }

        // Check if physical engine's logic should be updated.
        animationStopped = (IsAnyBallMoving() == false);

        // Process game logic, AI, ball logic (bumper)...
        if ((animationStopped == true) && (logicUpdated == false) && (gameState != GameState.GameFinished))
        {
            // Virtual call to virutal class.
            if (gameRules != null)
            {
                gameRules.Update();
            }
            UpdateInterface();
            physics.Reset();

            // Checked again because gameRules.Update just ran and may have called FinishGame,
            // which clears the saved state; saving here would bring it back.
            if (gameState != GameState.GameFinished)
            {
                // The state is written only at rest between shots, so a resumed game never starts
                // mid-motion; it runs after gameRules.Update so the save carries the rules' new
                // turn and permissions.
                UpdateSavedState();
                if (actors.GetActive().player == false)
                {
                    cue.SetActive(false);
                    // Wait several seconds, perform a shot and update core.
                    StartCoroutine(actors.GetActive().StartAI());
                }
                else
                {
                    cue.SetActive(true);
                    // Prepare the rest of graphics.
                    if ((gameRules.showSelectedBall == true) && (actors.GetActive().selectedBall > 0))
                    {
                        selectedBallArrow.SetActive(true);
                        selectedBallArrow.position = balls[actors.GetActive().selectedBall].position;
                    }
                }
            }
            else
            {
                cue.SetActive(false);
            }

            // Set even when the game just finished, so this block is not entered again on
            // following frames.
            logicUpdated = true;
        }

        // Set data for physical engine update.
        if (animationStopped == false)
        {
            // Re-arms the rules step: once all balls stop, the next frame runs gameRules.Update,
            // the interface refresh and the save exactly once.
            logicUpdated = false;
        }

        // Update changes in game world.
        UpdatePlayerView();
    }

    // Save everything when the application is terminated (it may save it anyway actually).
    void OnApplicationQuit()
    {
        // Save game's properties.
        SaveGameSettings();

        // Save game's state.
        playerProfiles.SavePlayerProfiles();
    }

    // User data.
    public GameRules gameRules = new GameRules();
    public Switch<Actor> actors = new Switch<Actor>();

    public GameObject[] ballObjects;
    public List<Ball> balls;
    public GameState gameState;
    public GameMode gameMode;
    public GameDifficulty gameDifficulty;
    public bool animationStopped;       // in the end set it to true
    /// <summary>
    /// False after any frame with a moving ball; Update then runs the rules step once when
    /// everything stops and sets it back to true, so one shot gives one rules pass.
    /// </summary>
    private bool logicUpdated;          // set it in the end to true

    // Cache for ball's movement analysis.
    private Vector3 previousBallPosition;

    // Cache components pointers.
    private AssistArrow assistArrow;
    private GameMenu gameMenu;
    private Cue cue;
    private CameraScript mainCamera;
    public GameSettings gameSettings;
    private SelectedBallArrow selectedBallArrow;
    private SelectedHoleArrow selectedHoleArrow;
    private Physics physics;

    // Store/retrieve data from files.
    public Storage gameStorageData = new Storage();         // MainMenu<->Game
    public PlayerProfiles playerProfiles = new PlayerProfiles();  // Game<->LevelSelectMenu,MainMenu

    // Tournament.
    public Tournament tournament = new Tournament();

    // Level selection.
    public Constants.Levels.LevelId currentLevel;
    /// <summary>
    /// While true, Update returns at once, so no rules, saved state, camera or cue refresh run;
    /// Initialize sets it and StartNewGame, RestartGame and ContinueLastGame clear it.
    /// </summary>
    public bool paused = true;
}
