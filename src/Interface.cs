/*
 * Shows one menu at a time based on a single UIState value, and provides the shared drawing
 * helpers that every menu calls from its OnGUI. SetUIState only records the new and previous
 * state, starts the screen fade and clears a flag. The next Update does the actual switch: it
 * deactivates every menu object, turns on the main camera only for the game menu, activates the
 * object for the new state, picks its background texture and starts music where needed. Menus call
 * DrawMenuTemplate first, which caches the pointer and draws the background, and UpdateInterface
 * last, which draws the message box and fade overlay on top.
 */
using UnityEngine;

public class Interface : Singleton<Interface> {

    public GUIStyle backToMainMenuButtonContent;
    public GUIStyle titleStyle;

    [Header("GUISkins")]
    public GUISkin guiSkin;

    public GUIStyle guiStyleSoundsToggle;
    public GUIStyle guiStyleCommentButton;
    public GUIStyle yesButton;
    public GUIStyle noButton;

    [Header("Progress")]
    public Texture progressEmpty;
    public Texture progressFull;
    public Texture progressEdge;

    public Texture menuCommentButtonTexture;

    [Header("Menus")]
    public GameObject mainMenuObject;
    public GameObject rankingMenuObject;
    public GameObject gameMenuObject;
    public GameObject introObject;
    public GameObject creditsMenuObject;
    public GameObject profilesMenuObject;
    public GameObject achievementMenuObject;
    public GameObject levelMenuObject;
    public GameObject settingsMenuObject;
    public GameObject cashMenuObject;
    public GameObject tournamentTreeMenuObject;
    public GameObject tournamentSelectMenuObject;

    [Header("Displaying")]
    public GameObject mainCameraObject;

    public Texture blackTexture;
    public Texture backTexture;
    public Texture mainTexture;
    public Texture rankingTexture;
    public Texture gameTexture;
    public Texture profileTexture;
    public Texture achievementTexture;
    public Texture levelTexture;
    public Texture settingsTexture;
    public Texture cashTexture;
    public Texture tournamentTreeTexture;
    public Texture tournamentSelectTexture;

    public Color defaultColor;
    public Color translucentColor75;
    public Color translucentColor20;

    /// <summary>
    /// Cleared by SetUIState and set again by Update once the menu objects match uiState, so each
    /// state change is applied once, on the next frame.
    /// </summary>
    private bool uiStateUpdated = false;

    public bool musicOnToggle = false;

    private GameMenu gameMenu;
    private GridManager gridManager;

    /// <summary>
    /// One fade runs per state change; it only advances while UpdateInterface draws it.
    /// </summary>
    private Animation screenFader = new Animation();
    
    public UIState uiState = UIState.MainMenu;
    /// <summary>
    /// Holds the state before the last SetUIState call. BackButton returns to it from the settings
    /// and cash menus, and Update uses it to restart the main music only when arriving from the
    /// game or the intro.
    /// </summary>
    private UIState previousUiState = UIState.MainMenu;

    /// <summary>
    /// Captured in DrawMenuTemplate during OnGUI, so code running in Update, such as LevelMenu's
    /// drag scrolling, can hit-test against the pointer from the last GUI pass.
    /// </summary>
    private Vector2 guiPointerPosition = Vector2.zero;

    // message box window
    public MessageBox messageBox = new MessageBox();

    /// <summary>
    /// Needs gridManager from Start. The button and text rects are computed in screen space and
    /// then converted into coordinates local to the window rect, because the message box draws them
    /// inside its window. The three buttons are 2x2 units at horizontal offsets -5, 0 and 5, all at
    /// the same vertical offset 3.5.
    /// </summary>
    public void UpdateWindowSizeChanged(ScreenOrientation screenOrientation)
    {
        titleStyle.fontSize = gridManager.CalculateFontSize(2);

        messageBox.windowRect = gridManager.CalculateRect(16, 10);
        messageBox.leftButtonRect = gridManager.GlobalToParentLocalRect(gridManager.CalculateRect(2, 2, -5, 3.5f), messageBox.windowRect);
        messageBox.middleButtonRect = gridManager.GlobalToParentLocalRect(gridManager.CalculateRect(2, 2, 0, 3.5f), messageBox.windowRect);
        messageBox.rightButtonRect = gridManager.GlobalToParentLocalRect(gridManager.CalculateRect(2, 2, 5, 3.5f), messageBox.windowRect);
        messageBox.textRect = gridManager.GlobalToParentLocalRect(gridManager.CalculateRect(15, 5, 0f, -0.5f), messageBox.windowRect);
    }

    public void ShowMessageBox(string title, string message)
    {
        // Passes no callbacks, so closing this box runs no action from here.
        messageBox.Show(title, message, null, null, yesButton, noButton);
    }

    public void ShowMessageYesNo(string title, string message, System.Action onOk, System.Action onCancel)
    {
        messageBox.Show(title, message, onOk, onCancel, yesButton, noButton);
    }

    // Use this for initialization
    void Start () {
        // These assignments replace whatever colors were set in the inspector.
        defaultColor = new Color(1f, 1f, 1f, 1f);
        // Used to dim the background behind the message box.
        translucentColor75 = new Color(1f, 1f, 1f, 0.75f);
        translucentColor20 = new Color(1f, 1f, 1f, 0.2f);
        
        // UpdateWindowSizeChanged, BackButton and the drawing helpers all rely on these cached
        // references.
        gameMenu = Singleton<GameMenu>.Instance;
        gridManager = Singleton<GridManager>.Instance;

        // The first Update then activates the intro object under a fade.
        SetUIState(UIState.Intro);
    }

    /// <summary>
    /// Nothing is switched here; the menu objects change in the next Update. If this is called
    /// twice before that Update, previousUiState ends up as the intermediate state, not the one
    /// that was last shown.
    /// </summary>
    public void SetUIState(UIState state) {
        FadeInOut ();

        previousUiState = uiState;
        uiState = state;

        uiStateUpdated = false;
    }

    // Update is called once per frame
    void Update()
    {
        if(!uiStateUpdated) {
            // Every object is cleared first, so after the switch at most one menu object is
            // active.
            mainMenuObject.SetActive(false);
            gameMenuObject.SetActive(false);
            rankingMenuObject.SetActive(false);
            creditsMenuObject.SetActive(false);
            profilesMenuObject.SetActive(false);
            achievementMenuObject.SetActive(false);
            levelMenuObject.SetActive(false);
            settingsMenuObject.SetActive(false);
            introObject.SetActive(false);
            cashMenuObject.SetActive(false);
            tournamentSelectMenuObject.SetActive(false);
            tournamentTreeMenuObject.SetActive(false);

            // The 3D camera renders only during the game; all other menus are drawn over
            // background textures.
            if (uiState == UIState.GameMenu)
                mainCameraObject.GetComponent<Camera>().enabled = true;
            else
                mainCameraObject.GetComponent<Camera>().enabled = false;

            switch(uiState)
            {
                case UIState.Intro:
                    introObject.SetActive(true);
                    break;
                case UIState.MainMenu:
                    
                    // DrawMenuTemplate, the message box dimmer and the fader all read backTexture.
                    // The intro and credits states leave it at its previous value.
                    backTexture = mainTexture;

                    StopAllCoroutines();

                    mainMenuObject.SetActive(true);

                    // Coming back from a sub-menu keeps the current track; only leaving the game
                    // or the intro restarts the main music.
                    if (previousUiState == UIState.GameMenu || previousUiState == UIState.Intro)
                        Singleton<Audio>.Instance.PlayMainMusic();

                    break;
                case UIState.GameMenu:
                    
                    backTexture = gameTexture;

                    gameMenuObject.SetActive(true);
                    
                    Singleton<Audio>.Instance.PlayMusic(Singleton<Audio>.Instance.ingameClip);

                    break;
                case UIState.RankingMenu:
                    
                    backTexture = rankingTexture;

                    rankingMenuObject.SetActive(true);
                    // The score list is refilled each time the ranking menu is entered.
                    Singleton<RankingMenu>.Instance.FillScoresList();
                    break;
                case UIState.AchievementsMenu:
                    backTexture = achievementTexture;

                    achievementMenuObject.SetActive(true);
                    break;
                case UIState.CreditsMenu:
                    creditsMenuObject.SetActive(true);
                    break;
                case UIState.ProfilesMenu:
                    
                    backTexture = profileTexture;

                    profilesMenuObject.SetActive(true);
                    break;
                case UIState.LevelMenu:
                    
                    backTexture = levelTexture;

                    levelMenuObject.SetActive(true);
                    break;
                case UIState.SettingsMenu:
                    
                    backTexture = settingsTexture;

                    settingsMenuObject.SetActive(true);
                    break;
                case UIState.CashMenu:
                    
                    backTexture = cashTexture;

                    cashMenuObject.SetActive(true);
                    break;
                case UIState.TournamentSelectMenu:
                    
                    backTexture = tournamentSelectTexture;

                    tournamentSelectMenuObject.SetActive(true);
                    break;
                case UIState.TournamentTreeMenu:
                    
                    backTexture = tournamentTreeTexture;

                    tournamentTreeMenuObject.SetActive(true);
                    break;
            }

            uiStateUpdated = true;
        }
    }

    /// <summary>
    /// Maps each state to where back leads. The intro has no case, so back does nothing there.
    /// </summary>
    public void BackButton()
    {
        switch (uiState)
        {
            case UIState.MainMenu:
                // Back on the main menu quits the application.
                Application.Quit();
                break;

            case UIState.GameMenu:

                // In the game, the first open window in this order decides the action. Game over
                // returns to the main menu. Ball adjustment closes and unpauses. The pause screen
                // exits to the main menu. With nothing open, the game pauses and shows the pause
                // screen.
                if (gameMenu.showGameOver)
                {
                    StopAllCoroutines();
                    gameMenu.ResetWindows();
                    SetUIState(UIState.MainMenu);
                }
                else if (gameMenu.showBallAdjustment)
                {
                    gameMenu.showBallAdjustment = false;
                    Singleton<Game>.Instance.paused = false;
                }
                else if (gameMenu.showPaused)
                {
                    gameMenu.ResetWindows();
                    SetUIState(UIState.MainMenu);
                }
                else
                {
                    gameMenu.showPaused = true;
                    Singleton<Game>.Instance.paused = true;
                }

                break;

            case UIState.SettingsMenu:
            case UIState.CashMenu:
                // These return to the state recorded before they were opened, because they can be
                // reached from more than one menu (cash from both the main and level menus).
                SetUIState(previousUiState);
                break;

            case UIState.RankingMenu:
            case UIState.ProfilesMenu:
            case UIState.AchievementsMenu:
            case UIState.LevelMenu:
            case UIState.CreditsMenu:
                SetUIState(UIState.MainMenu);
                break;

            case UIState.TournamentSelectMenu:
                // The tournament screens step back one level each, along level menu, then select,
                // then tree.
                SetUIState(UIState.LevelMenu);
                break;

            case UIState.TournamentTreeMenu:
                SetUIState(UIState.TournamentSelectMenu);
                break;
        }
    }

    public void FadeInOut() {
        // Restarts the fader to run once forward and back with smoothstep interpolation;
        // UpdateInterface turns its value into the overlay color.
        screenFader.Start(1f, 1f, 2, LoopPass.OnceBackAndForth, Interpolation.Smoothstep);
    }

    public void DrawProgress(Rect position, float value)
    {
        // Out-of-range values are clamped first. For example, with a width of 200, a value of 0.3
        // gives a 60-wide filled part and 1.5 gives 200. The edge texture is drawn last so it
        // frames the fill.
        value = Mathf.Clamp01(value);

        GUI.DrawTexture(new Rect(position.x, position.y, position.width, position.height), progressEmpty);
        GUI.DrawTexture(new Rect(position.x, position.y, position.width*value, position.height), progressFull);
        GUI.DrawTexture(new Rect(position.x, position.y, position.width, position.height), progressEdge);
    }

    /// <summary>
    /// Each menu calls this at the end of its OnGUI so that the overlays cover the menu.
    /// </summary>
    public void UpdateInterface()
    {
        if (messageBox.IsVisible())
        {
            // Dims the menu behind the box by redrawing the background at 75% alpha, then restores
            // the color before drawing the box itself.
            GUI.color = translucentColor75;
            GUI.DrawTexture(gridManager.fullScreen, backTexture);
            GUI.color = defaultColor;

            messageBox.Draw();
        }

        // The fader advances only while it is drawn, once a frame on Repaint, so the fade runs only
        // on frames when a menu calls this method.
        if(screenFader.IsActive())
        {
            if(Event.current.type == EventType.Repaint)
                screenFader.Update(Time.deltaTime);

            // The fader value blends from opaque black at 0 to fully clear at 1; at 0.5 the tint
            // is (0,0,0,0.5), which gives a half-transparent black cover over the screen.
            GUI.color = Color.Lerp(Color.black, Color.clear, screenFader.GetTransform()); 
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), backTexture);
            GUI.color = Color.clear;
        }
    }

    public UnityEngine.Vector2 GetScreenPointerPosition()
    {
        // Holds the position cached by the most recent DrawMenuTemplate call.
        return guiPointerPosition;
    }

    public void DrawMenuTemplate()
    {
        // Sets the skin used by all later controls in the caller's OnGUI, and fills the screen
        // with backTexture, cropped to keep its aspect ratio.
        guiPointerPosition = UnityEngine.Event.current.mousePosition;
        GUI.skin = guiSkin;
        GUI.DrawTexture (gridManager.fullScreen, backTexture, ScaleMode.ScaleAndCrop);
    }
}
