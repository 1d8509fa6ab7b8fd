/*
 * Draws the in-game IMGUI overlay of a cue game: the HUD (fps text, each player's ball icons, foul
 * and point labels, action icons, a fading message and player names) and the modal pause,
 * cue-adjustment and game-over windows. OnGUI places everything using rectangles from GridManager,
 * which rebuilds them whenever the screen size changes. The show flags decide which modal window
 * is drawn over a darkened HUD. Other code drives the overlay through ShowPaused,
 * ShowBallAdjustment, ShowGameOverMessage, ShowMessage and the AnimatePlayer methods, and
 * SetBallAdjustment turns a screen position into a cue offset. Start reads the two actors' ball
 * lists, so the Game singleton and its actors must already exist.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameMenu : Singleton<GameMenu>
{
    public Button holdButton;

    /// <summary>
    /// buttonStart and buttonEnd are the two ends of the shot-power tint blended in
    /// setShootButtonColor.
    /// </summary>
    public Color buttonStart;

    public Color buttonEnd;

    public Texture cameraSideButtonTexture;

    public Texture cameraUpButtonTexture;

    public Texture settingsButtonTexture;

    public Texture adjustButtonTexture;

    public Texture ballAdjustmentBackgroundTexture;

    public Texture ballAdjustmentPositionTexture;

    public GUIStyle guiStyleResume;

    public GUIStyle guiStyleRestart;

    public GUIStyle guiStyleReset;

    public GUIStyle guiStyleReturn;

    public GUIStyle guiStyleSettings;

    public GUIStyle guiStyleMenu;

    public GUIStyle guiStyleWindow;

    public GUIStyle guiStylePlayerRight;

    public GUIStyle guiStylePlayerLeft;

    public GUIStyle guiStyleFoulsRight;

    public GUIStyle guiStyleFoulsLeft;

    public GUIStyle guiStyleMessageCenter;

    public GUISkin guiSkin;

    public GUISkin guiSkinMainMenu;

    /// <summary>
    /// Indexed by ball number minus one, so ball 1 uses element 0; every number in player1Balls and
    /// player2Balls must fall within this array's length.
    /// </summary>
    public Texture[] smallBallsTextures;

    /// <summary>
    /// Indexed directly by the values stored in playerActions.
    /// </summary>
    public Texture[] playerActionsTextures;

    private GridManager gridManager;

    private Interface userInterface;

    private Cue cue;

    private Game game;

    private CameraScript mainCamera;

    private Controller controller;

    public bool showBallAdjustment;

    public bool showGameOver;

    public bool showPaused;

    private bool showGameMessage;

    private string gameMessage;

    private string gameOverMessage;

    /// <summary>
    /// 0 leaves both names static, while 1 or 2 fades that player's name. It stays 0 until
    /// AnimatePlayer1 or AnimatePlayer2 is called.
    /// </summary>
    private int playerNameToAnimate;

    public List<int> player1Balls;

    public List<int> player2Balls;

    public string player1Name;

    public string player2Name;

    public string player1Fouls;

    public string player2Fouls;

    public string player1Points;

    public string player2Points;

    public List<int> playerActions = new List<int>();

    /// <summary>
    /// Settled pointer offset in pixels from the adjustment window center. SetBallAdjustment's
    /// finish callbacks add to it, and OnGUI adds the running transform on top while an animation
    /// is active.
    /// </summary>
    public Vector2 ballAdjustment = Vector2.zero;

    /// <summary>
    /// The same touch offset rescaled to the range -50..50 per axis with y negated; it is set only
    /// by SetBallAdjustment.
    /// </summary>
    public Vector2 ballAdjustmentForShot = Vector2.zero;

    private Animation playerNameAnimation = new Animation();

    private Animation messageAnimation = new Animation();

    private Animation ballAdjustmentAnimationX = new Animation();

    private Animation ballAdjustmentAnimationY = new Animation();

    /// <summary>
    /// Seconds between fps text refreshes; timeleft starts at the same 0.5, so the first refresh
    /// follows the same interval.
    /// </summary>
    public float updateInterval = 0.5f;

    private float accum;

    private int frames;

    private float timeleft = 0.5f;

    private string fpsText;

    private void Start()
    {
        gridManager = Singleton<GridManager>.Instance;
        userInterface = Singleton<Interface>.Instance;
        cue = Singleton<Cue>.Instance;
        game = Singleton<Game>.Instance;
        mainCamera = Singleton<CameraScript>.Instance;
        controller = Singleton<Controller>.Instance;
        player1Balls = game.actors.GetFirst().ballsToScore;
        player2Balls = game.actors.GetSecond().ballsToScore;
        playerActions = new List<int>();
        // The name animation loops back and forth for the whole session. PlayerNamesOnGUI advances
        // it on every repaint, whether or not a name is selected.
        playerNameAnimation.Start(1.5f, 1.5f, 2, LoopPass.RepeatBackAndForth, Interpolation.Squared);
    }

    public void setShootButtonColor(float shotPower)
    {
        // Color.Lerp clamps shotPower to 0..1, so 0 gives buttonStart, 1 gives buttonEnd and 0.5
        // the halfway tint.
        holdButton.GetComponent<Image>().color = Color.Lerp(buttonStart, buttonEnd, shotPower);
    }

    /// <summary>
    /// Clears only the three modal flags; game.paused and the fading message are left as they are.
    /// </summary>
    public void ResetWindows()
    {
        showGameOver = false;
        showBallAdjustment = false;
        showPaused = false;
    }

    /// <summary>
    /// The fading game message is not counted as a dialog.
    /// </summary>
    public bool IsShowingDialog()
    {
        return showGameOver || showBallAdjustment || showPaused;
    }

    private void OnGUI()
    {
        GUI.skin = guiSkinMainMenu;
        // The adjust button responds and the uGUI shot button is interactable only while the
        // active actor is a player. Otherwise the adjust button is drawn tinted with
        // translucentColor20 and its click result is ignored.
        if (game.actors.GetActive().player)
        {
            holdButton.interactable = true;
            if (GUI.Button(gridManager.adjustButton, adjustButtonTexture))
            {
                game.paused = true;
                ShowBallAdjustment();
            }
        }
        else
        {
            GUI.color = userInterface.translucentColor20;
            holdButton.interactable = false;
            GUI.Button(gridManager.adjustButton, adjustButtonTexture);
            GUI.color = userInterface.defaultColor;
        }
        // Both branches toggle the heads-up view; only the icon differs, the side icon outside
        // heads-up view and the up icon inside it.
        if (!Singleton<CameraScript>.Instance.headsUpView)
        {
            if (GUI.Button(gridManager.cameraButton, cameraSideButtonTexture))
            {
                bool headsUpView = !mainCamera.headsUpView;
                mainCamera.SetHeadsUpView(headsUpView);
            }
        }
        else if (GUI.Button(gridManager.cameraButton, cameraUpButtonTexture))
        {
            bool headsUpView = !mainCamera.headsUpView;
            mainCamera.SetHeadsUpView(headsUpView);
        }

        // As without a dialog, the HUD is drawn on Repaint only, here with a darkening layer over
        // it and under the modal windows.
        if (showPaused || showBallAdjustment || showGameOver)
        {
            // The HUD is drawn before the dark layer, so it shows dimmed behind the modal window.
            if (Event.current.type == EventType.Repaint)
                DrawStaticContent();
            DrawDarkBackground();
            GUI.skin = guiSkin;
            if (showPaused)
            {
                GUI.ModalWindow(0, gridManager.pausedWindow, PausedOnGUI, string.Empty, guiStyleWindow);
            }
            if (showBallAdjustment)
            {
                // The pointer rectangle computed below is stored in
                // gridManager.adjustBallPointerTexture, which BallAdjustmentOnGUI draws.
                GUI.ModalWindow(0, gridManager.adjustBallWindow, BallAdjustmentOnGUI, "Cue adjustment");

                float x = ballAdjustment.x;
                float y = ballAdjustment.y;
                // Animations advance only on Repaint, so they move once per frame even though
                // OnGUI runs for several events. On the other events the current transform is
                // still added, so every event sees the same pointer position.
                if (ballAdjustmentAnimationX.IsActive())
                {
                    if (Event.current.type == EventType.Repaint)
                        ballAdjustmentAnimationX.Update(Time.deltaTime);
                    x += ballAdjustmentAnimationX.GetTransform();
                }
                if (ballAdjustmentAnimationY.IsActive())
                {
                    if (Event.current.type == EventType.Repaint)
                        ballAdjustmentAnimationY.Update(Time.deltaTime);
                    y += ballAdjustmentAnimationY.GetTransform();
                }

                // Window center plus offset, with y subtracted so that a positive y moves the
                // pointer up. Example with screenUnit 40: the center is (220, 260), and an offset
                // of (80, 40) puts the pointer's top-left at (300, 220).
                gridManager.adjustBallPointerTexture = new Rect(gridManager.adjustBallWindowCenter.x + x, gridManager.adjustBallWindowCenter.y - y, gridManager.screenUnit, gridManager.screenUnit);
            }
            if (showGameOver)
            {
                GUI.ModalWindow(0, gridManager.gameOverWindow, GameOverOnGUI, string.Empty, guiStyleWindow);
            }
        }
        else if (Event.current.type == EventType.Repaint)
        {
            DrawStaticContent();
        }
    }

    private void DrawStaticContent()
    {
        GUI.Label(new Rect(Screen.width / 2 - 100, 0f, 200f, 100f), fpsText);
        for (int i = 0; i < player1Balls.Count; i++)
        {
            // gridManager.player1Balls holds 16 rectangles, so each ball list must stay within 16
            // entries.
            GUI.DrawTexture(gridManager.player1Balls[i], smallBallsTextures[player1Balls[i] - 1]);
        }
        for (int j = 0; j < player2Balls.Count; j++)
        {
            GUI.DrawTexture(gridManager.player2Balls[j], smallBallsTextures[player2Balls[j] - 1]);
        }
        // At most four actions are drawn, matching the four actionsPanel slots.
        for (int k = 0; k < playerActions.Count && k < 4; k++)
        {
            GUI.DrawTexture(gridManager.actionsPanel[k], playerActionsTextures[playerActions[k]]);
        }
        GUI.Label(gridManager.player1Fouls, player1Fouls, guiStyleFoulsLeft);
        GUI.Label(gridManager.player2Fouls, player2Fouls, guiStyleFoulsRight);
        // Point labels are skipped while their strings are null, whereas foul labels are always
        // drawn.
        if (player1Points != null)
        {
            GUI.Label(gridManager.player1Points, player1Points, guiStyleFoulsLeft);
        }
        if (player2Points != null)
        {
            GUI.Label(gridManager.player2Points, player2Points, guiStyleFoulsRight);
        }
        if (showGameMessage)
        {
            MessageOnGUI();
        }
        PlayerNamesOnGUI();
        userInterface.UpdateInterface();
    }

    private void Update()
    {
        CalculateFPS();
    }

    /// <summary>
    /// Averages per-frame rates over updateInterval seconds. Each frame adds timeScale/deltaTime:
    /// at 60 fps with timeScale 1, about 30 frames in 0.5 s sum to about 1800, and 1800 / 30 gives
    /// "60.00 FPS".
    /// </summary>
    private void CalculateFPS()
    {
        timeleft -= Time.deltaTime;
        accum += Time.timeScale / Time.deltaTime;
        frames++;

        if (timeleft <= 0.0)
        {
            float fps = accum / frames;
            fpsText = System.String.Format("{0:F2} FPS ", fps);
            timeleft = updateInterval;
            accum = 0.0f;
            frames = 0;
        }
    }

    private void DrawDarkBackground()
    {
        GUI.color = userInterface.translucentColor75;
        GUI.DrawTexture(gridManager.fullScreen, userInterface.blackTexture);
        GUI.color = userInterface.defaultColor;
    }

    private void MessageOnGUI()
    {
        // This is reached only on Repaint through DrawStaticContent, so the fade advances once per
        // frame and its transform is used as alpha. Once the animation ends, the flag is cleared
        // and the message is no longer drawn.
        if (messageAnimation.IsActive())
        {
            messageAnimation.Update(Time.deltaTime);
            GUI.color = new Color(1f, 1f, 1f, messageAnimation.GetTransform());
            GUI.Label(gridManager.gameMessage, gameMessage, guiStyleMessageCenter);
            GUI.color = userInterface.defaultColor;
        }
        else
        {
            showGameMessage = false;
        }
    }

    private void PlayerNamesOnGUI()
    {
        // The animated name is drawn with the animation's transform as alpha, and the color is
        // restored before the other name is drawn.
        playerNameAnimation.Update(Time.deltaTime);
        if (playerNameToAnimate == 1)
        {
            GUI.color = new Color(1f, 1f, 1f, playerNameAnimation.GetTransform());
            GUI.Label(gridManager.player1Name, player1Name, guiStylePlayerLeft);
            GUI.color = userInterface.defaultColor;
            GUI.Label(gridManager.player2Name, player2Name, guiStylePlayerRight);
        }
        else if (playerNameToAnimate == 2)
        {
            GUI.color = new Color(1f, 1f, 1f, playerNameAnimation.GetTransform());
            GUI.Label(gridManager.player2Name, player2Name, guiStylePlayerRight);
            GUI.color = userInterface.defaultColor;
            GUI.Label(gridManager.player1Name, player1Name, guiStylePlayerLeft);
        }
        else
        {
            GUI.Label(gridManager.player1Name, player1Name, guiStylePlayerLeft);
            GUI.Label(gridManager.player2Name, player2Name, guiStylePlayerRight);
        }
    }

    private void BallAdjustmentOnGUI(int windowID)
    {
        GUI.DrawTexture(gridManager.adjustBallBackgroundTexture, ballAdjustmentBackgroundTexture);
        GUI.DrawTexture(gridManager.adjustBallPointerTexture, ballAdjustmentPositionTexture);
        // Return stops both pointer animations, closes the window and unpauses the game. Reset
        // stops them and leaves the reset to game.ResetBallAdjustment.
        if (GUI.Button(gridManager.adjustBallBackToGameButton, string.Empty, guiStyleReturn))
        {
            ballAdjustmentAnimationX.Stop();
            ballAdjustmentAnimationY.Stop();
            showBallAdjustment = false;
            game.paused = false;
        }
        if (GUI.Button(gridManager.adjustBallResetButton, string.Empty, guiStyleReset))
        {
            ballAdjustmentAnimationX.Stop();
            ballAdjustmentAnimationY.Stop();
            game.ResetBallAdjustment();
        }
    }

    /// <summary>
    /// Converts a screen position into a cue offset measured from adjustBallScreenCenter. With
    /// screenUnit 40, positions farther than 200 px are ignored, and positions between 160 and 200
    /// px are pulled back to 160 px. This keeps the cue adjustment within a unit circle and
    /// ballAdjustmentForShot within ±50. Example: an offset of (80, -40) gives
    /// ballAdjustmentForShot (25, 12.5) and a cue adjustment of (0.5, -0.25).
    /// </summary>
    public void SetBallAdjustment(Vector3 screenPos)
    {
        // Stopping before the distance check means that even an ignored position halts any running
        // pointer animation.
        ballAdjustmentAnimationX.Stop();
        ballAdjustmentAnimationY.Stop();
        float maxTouchDistance = 5 * gridManager.screenUnit;
        Vector2 offset = new Vector2(screenPos.x - gridManager.adjustBallScreenCenter.x, screenPos.y - gridManager.adjustBallScreenCenter.y);
        // Comparing squared lengths avoids a square root.
        if (offset.x * offset.x + offset.y * offset.y > maxTouchDistance * maxTouchDistance)
        {
            return;
        }
        if (offset.magnitude > 4 * gridManager.screenUnit)
        {
            offset.Normalize();
            offset = offset * 4f * gridManager.screenUnit;
        }
        ballAdjustmentForShot = new Vector2(50f * offset.x / (4 * gridManager.screenUnit), -50f * offset.y / (4 * gridManager.screenUnit));
        cue.SetCueAdjustment(new Vector2(offset.x / (4 * gridManager.screenUnit), offset.y / (4 * gridManager.screenUnit)));
        // Each animation starts from the difference between the new offset and the settled
        // ballAdjustment. When it finishes, its callback adds that animation's transform to
        // ballAdjustment, so the pointer settles at the new position.
        ballAdjustmentAnimationX.Start(0.5f, offset.x - ballAdjustment.x, 2, LoopPass.Once, Interpolation.Smoothstep);
        ballAdjustmentAnimationY.Start(0.5f, offset.y - ballAdjustment.y, 2, LoopPass.Once, Interpolation.Smoothstep);
        ballAdjustmentAnimationX.invokeWhenFinished = delegate
        {
            ballAdjustment.x += ballAdjustmentAnimationX.GetTransform();
        };
        ballAdjustmentAnimationY.invokeWhenFinished = delegate
        {
            ballAdjustment.y += ballAdjustmentAnimationY.GetTransform();
        };
    }

    private void GameOverOnGUI(int windowID)
    {
        // Restart clears the flag and then calls game.RestartGame; Back clears it and switches to
        // the main menu state.
        GUI.Box(gridManager.gameOverWindowMessage, gameOverMessage, guiStyleWindow);
        if (GUI.Button(gridManager.gameOverWindowButtonRestart, string.Empty, guiStyleRestart))
        {
            showGameOver = false;
            game.RestartGame();
        }
        if (GUI.Button(gridManager.gameOverWindowButtonBack, string.Empty, guiStyleMenu))
        {
            showGameOver = false;
            userInterface.SetUIState(UIState.MainMenu);
        }
    }

    private void PausedOnGUI(int windowID)
    {
        if (GUI.Button(gridManager.pausedReturnToGameButton, string.Empty, guiStyleResume))
        {
            showPaused = false;
            game.paused = false;
        }
        if (GUI.Button(gridManager.pausedRestartGameButton, string.Empty, guiStyleRestart))
        {
            game.RestartGame();
            showPaused = false;
        }
        // Settings changes the UI state but leaves showPaused set.
        if (GUI.Button(gridManager.pausedSettingsButton, string.Empty, guiStyleSettings))
        {
            userInterface.SetUIState(UIState.SettingsMenu);
        }
        if (GUI.Button(gridManager.pausedBackToMainMenu, string.Empty, guiStyleMenu))
        {
            // StopAllCoroutines affects only coroutines running on this component.
            StopAllCoroutines();
            userInterface.SetUIState(UIState.MainMenu);
            showPaused = false;
        }
    }

    public void ShowBallAdjustment()
    {
        showBallAdjustment = true;
        // Stopping the animations makes the pointer start from the settled ballAdjustment.
        ballAdjustmentAnimationX.Stop();
        ballAdjustmentAnimationY.Stop();
    }

    public void ShowPaused()
    {
        showPaused = true;
        game.paused = true;
    }

    public void ShowGameOverMessage(string message)
    {
        gameOverMessage = message;
        showGameOver = true;
    }

    public void ShowMessage(string message)
    {
        gameMessage = message;
        showGameMessage = true;
        // Each call restarts the fade, so a new message replaces the current one at once.
        messageAnimation.Start(5f, 1f, 2, LoopPass.OnceReverse, Interpolation.Squared);
    }

    public void AnimatePlayer1()
    {
        playerNameToAnimate = 1;
    }

    public void AnimatePlayer2()
    {
        playerNameToAnimate = 2;
    }
}
