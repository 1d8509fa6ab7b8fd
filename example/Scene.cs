// The engine's part for this game: builds the objects a scene would hold over the stand-in in stubs/ and drives them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets up a game scene object by object and drives it with simulated input, running one or more
/// engine frames per action; Program sends each typed line to Command.
/// </summary>
public class Scene
{
    /// <summary>
    /// Given to the intro object's Animator as its stateLength in Build.
    /// </summary>
    public const float introLenght = 3.0f;

    public GameObject mainCamera, gameObject, keyboard;
    /// <summary>
    /// Keyed by the UIState member whose name equals the menu's type name, and each menu object is
    /// also named after its type.
    /// </summary>
    public Dictionary<UIState, GameObject> menus = new Dictionary<UIState, GameObject>();

    public static Scene Build(int width = 1280, int height = 720)
    {
        Engine.Reset();
        Screen.width = width;
        Screen.height = height;
        // A fixed frame time of 1/60 s, which Run uses to turn seconds into a count of frames.
        Time.deltaTime = 1.0f / 60.0f;
        Scene scene = new Scene();

        scene.mainCamera = Make("Main Camera", null, typeof(Camera), typeof(CameraScript), typeof(Skybox));
        scene.mainCamera.tag = "MainCamera";
        GameObject[] tableParts = { Make("Table", null, typeof(Renderer)), Make("Cushions", null, typeof(Renderer)), Make("Lamp", null, typeof(Renderer), typeof(CameraDisabledObject)) };

        Make("Audio", null, typeof(Audio));
        Make("EventManager", null, typeof(EventManager));
        Make("DetailsManager", null, typeof(DetailsManager)).GetComponent<DetailsManager>().objectsWithRefleciton = tableParts;
        Make("Physics", null, typeof(Physics));
        Make("Controller", null, typeof(Controller));
        // The cue's bearing as the scene sets it: along the table, opposite the camera's default latitude.
        Cue cue = Make("Cue", null, typeof(Cue)).GetComponent<Cue>();
        cue.latitude = 90.0f;
        cue.longitude = 20.0f;
        Make("AssistArrow", null, typeof(AssistArrow));
        Make("Hand", null, typeof(Hand));
        Make("SelectedBallArrow", null, typeof(SelectedBallArrow));
        Make("SelectedHoleArrow", null, typeof(SelectedHoleArrow));
        Make("GridManager", null, typeof(GridManager));

        // Sixteen balls, Ball0 to Ball15, each with a Sphere renderer as a child.
        GameObject[] ballObjects = new GameObject[16];
        for (int i = 0; i < 16; i++)
        {
            ballObjects[i] = Make("Ball" + i, null, typeof(Ball), typeof(BallRotation));
            Make("Sphere", ballObjects[i], typeof(Renderer));
            // Ball0 gets no number label; every other ball gets one whose ballNumberText is its
            // index, e.g. Ball9 gets 9.
            if (i > 0)
            {
                Make(Constants.Tags.ballNumber, ballObjects[i], typeof(GUIText), typeof(BallNumber)).GetComponent<BallNumber>().ballNumberText = i;
            }
        }
        scene.gameObject = Make("Game", null, typeof(AudioSource), typeof(Game));
        // The Game component gets the ball objects in index order, so ballObjects[i] is the object
        // named Ball plus i.
        scene.gameObject.GetComponent<Game>().ballObjects = ballObjects;

        Type[] menuTypes = { typeof(MainMenu), typeof(GameMenu), typeof(RankingMenu), typeof(CreditsMenu), typeof(ProfilesMenu), typeof(AchievementsMenu), typeof(LevelMenu), typeof(SettingsMenu), typeof(CashMenu), typeof(TournamentTreeMenu), typeof(TournamentSelectMenu) };
        foreach (Type type in menuTypes)
        {
            // Enum.Parse throws ArgumentException when a menu type has no UIState member of the
            // same name, so a new menu type needs a matching UIState value.
            scene.menus[(UIState)Enum.Parse(typeof(UIState), type.Name)] = Make(type.Name, null, type);
        }

        GameMenu gameMenu = scene.menus[UIState.GameMenu].GetComponent<GameMenu>();
        // The hold button is a child of the GameMenu object; buttonStart is white and buttonEnd is
        // pure red (1, 0, 0).
        gameMenu.holdButton = Make("HoldButton", scene.menus[UIState.GameMenu], typeof(Image), typeof(Button)).GetComponent<Button>();
        gameMenu.buttonStart = Color.white;
        gameMenu.buttonEnd = new Color(1f, 0f, 0f);
        // Fifteen blank textures, smallBall1 to smallBall15, then one blank texture per
        // ActorPermissons name, each named after that name.
        gameMenu.smallBallsTextures = Enumerable.Range(1, 15).Select(i => Blank("smallBall" + i)).ToArray();
        gameMenu.playerActionsTextures = Enum.GetNames(typeof(ActorPermissons)).Select(Blank).ToArray();

        // The keyboard is built as a child of the profiles menu, and the same object is handed to
        // ProfilesMenu.
        scene.keyboard = BuildKeyboard(scene.menus[UIState.ProfilesMenu]);
        scene.menus[UIState.ProfilesMenu].GetComponent<ProfilesMenu>().keyboard = scene.keyboard;

        GameObject intro = Make("Intro", null, typeof(Intro), typeof(Animator));
        Animator animator = intro.GetComponent<Animator>();
        animator.stateLength = introLenght;
        animator.behaviours.Add(new introExit());

        // Interface gets all eleven menu objects built above, the intro and the main camera.
        Interface userInterface = Make("Interface", null, typeof(Interface)).GetComponent<Interface>();
        userInterface.mainMenuObject = scene.menus[UIState.MainMenu];
        userInterface.gameMenuObject = scene.menus[UIState.GameMenu];
        userInterface.rankingMenuObject = scene.menus[UIState.RankingMenu];
        userInterface.creditsMenuObject = scene.menus[UIState.CreditsMenu];
        userInterface.profilesMenuObject = scene.menus[UIState.ProfilesMenu];
        userInterface.achievementMenuObject = scene.menus[UIState.AchievementsMenu];
        userInterface.levelMenuObject = scene.menus[UIState.LevelMenu];
        userInterface.settingsMenuObject = scene.menus[UIState.SettingsMenu];
        userInterface.cashMenuObject = scene.menus[UIState.CashMenu];
        userInterface.tournamentTreeMenuObject = scene.menus[UIState.TournamentTreeMenu];
        userInterface.tournamentSelectMenuObject = scene.menus[UIState.TournamentSelectMenu];
        userInterface.introObject = intro;
        userInterface.mainCameraObject = scene.mainCamera;

        // Textures, clips and skins that the scene's assets would fill: blank placeholders named after their fields.
        foreach (MonoBehaviour component in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
        {
            // Only public instance fields that are still null are filled, so anything set earlier
            // in Build is kept; the declared type must be exactly Texture, AudioClip or GUISkin,
            // so a field declared as Texture2D or as an array is left alone.
            foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (field.GetValue(component) != null)
                    continue;
                if (field.FieldType == typeof(Texture))
                    field.SetValue(component, Blank(field.Name));
                else if (field.FieldType == typeof(AudioClip))
                    field.SetValue(component, new AudioClip() { name = field.Name });
                else if (field.FieldType == typeof(GUISkin))
                    field.SetValue(component, new GUISkin() { name = field.Name });
            }
        }
        return scene;
    }

    /// <summary>
    /// Builds a Keyboard child of parent: a Text for the typed input, Apply and Back buttons, 37
    /// keys for A to Z, 0 to 9 and space, and a Backspace button, where every key and the backspace
    /// share one input Text and one Apply button.
    /// </summary>
    static GameObject BuildKeyboard(GameObject parent)
    {
        GameObject keyboard = Make("Keyboard", parent);
        Text input = Make("Text", keyboard, typeof(Text)).GetComponent<Text>();
        Button apply = KeyboardButton("Apply", keyboard);
        KeyboardButton("Back", keyboard);
        // The space key's button is named " ", which Command reaches with "press Space".
        foreach (char c in "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789 ")
        {
            KeyboardKey key = KeyboardButton(c.ToString(), keyboard).gameObject.AddComponent<KeyboardKey>();
            key.apply = apply;
            key.input = input;
        }
        KeyboardBackspace backspace = KeyboardButton("Backspace", keyboard).gameObject.AddComponent<KeyboardBackspace>();
        backspace.apply = apply;
        backspace.input = input;
        return keyboard;
    }

    /// <summary>
    /// A Button named after its caption, with a child "Caption" Text holding the same string;
    /// returns the Button component.
    /// </summary>
    static Button KeyboardButton(string name, GameObject keyboard)
    {
        GameObject button = Make(name, keyboard, typeof(Button));
        Make("Caption", button, typeof(Text)).GetComponent<Text>().text = name;
        return button.GetComponent<Button>();
    }

    /// <summary>
    /// Creates an object with the given name, puts it under parent's transform when parent isn't
    /// null, and adds the components in the order given.
    /// </summary>
    static GameObject Make(string name, GameObject parent, params Type[] components)
    {
        GameObject o = new GameObject(name);
        if (parent != null)
            o.transform.parent = parent.transform;
        foreach (Type type in components)
            o.AddComponent(type);
        return o;
    }

    static Texture Blank(string name)
    {
        return new Texture2D(4, 4) { name = name };
    }

    // Frames at the fixed step for the given seconds; stops early when the program quits.
    public void Run(float seconds)
    {
        // At 1/60 s a frame, "wait 0.5" gives 0.5 / (1/60) = 30 frames; zero, negative or very
        // short times still run one frame.
        int frames = Mathf.Max(1, (int)Math.Round(seconds / Time.deltaTime));
        for (int i = 0; i < frames && !Engine.quit; i++)
            Engine.RunFrame();
    }

    // Pointer commands take GUI coordinates: x to the right, y down from the top left.
    public void Move(float x, float y)
    {
        // GUI y is flipped to screen y: at a height of 720, y = 100 becomes 620.
        Input.mousePosition = new Vector3(x, Screen.height - y, 0f);
        Engine.RunFrame();
    }

    public void Down(float x, float y)
    {
        Input.mousePosition = new Vector3(x, Screen.height - y, 0f);
        Input.SetMouseButton(true);
        Engine.RunFrame();
    }

    public void Up()
    {
        Input.SetMouseButton(false);
        Engine.RunFrame();
    }

    public void Click(float x, float y)
    {
        Down(x, y);
        Up();
    }

    public void Key(KeyCode key)
    {
        Input.PressKey(key);
        Engine.RunFrame();
        Engine.RunFrame();
    }

    public void Scroll(float delta)
    {
        Input.Scroll(delta);
        Engine.RunFrame();
    }

    // A click on the active UI button of that name; a button that isn't interactable ignores it.
    public bool Press(string name)
    {
        // The first active Button with that name is taken; a missing or non-interactable one gives
        // false without running a frame, otherwise its onClick listeners run directly, without any
        // pointer input, and one frame follows.
        Button button = ActiveUI<Button>().FirstOrDefault(b => b.name == name);
        if (button == null || !button.interactable)
            return false;
        button.onClick.Invoke();
        Engine.RunFrame();
        return true;
    }

    public static IEnumerable<T> ActiveUI<T>() where T : Component
    {
        // Evaluated lazily over Engine.objects each time it is iterated; objects without a T are
        // skipped, and each object gives at most one component.
        return Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>()).Where(c => c != null);
    }

    // The GUI control drawn last frame whose text or style is the given one.
    public static GUIRecord Find(string textOrStyle)
    {
        return Engine.drawn.LastOrDefault(r => r.text == textOrStyle || r.style == textOrStyle);
    }

    public void ClickOn(string textOrStyle)
    {
        // Clicks the centre of the last drawn matching rect: a rect at (100, 200) sized 80 by 40
        // is clicked at (140, 220) in GUI coordinates.
        Rect rect = Find(textOrStyle).rect;
        Click(rect.x + rect.width / 2f, rect.y + rect.height / 2f);
    }

    public IEnumerable<string> Describe()
    {
        // One line per item: the UI state, every GUI record drawn last frame, the active uGUI
        // buttons and texts, then, while a main camera exists, the balls, the active helper
        // objects and the shot direction.
        yield return "state " + Interface.Instance.uiState;
        foreach (GUIRecord r in Engine.drawn)
        {
            // A record prints its kind and its rect rounded to whole numbers, then its text in
            // quotes with newlines written as \n so it stays on one line; style, texture and the
            // disabled mark appear only when present.
            yield return string.Format("{0} ({1:0},{2:0},{3:0},{4:0}){5}{6}{7}{8}", r.kind, r.rect.x, r.rect.y, r.rect.width, r.rect.height,
                string.IsNullOrEmpty(r.text) ? "" : " \"" + r.text.Replace("\n", "\\n") + "\"",
                string.IsNullOrEmpty(r.style) ? "" : " style=" + r.style,
                string.IsNullOrEmpty(r.texture) ? "" : " texture=" + r.texture,
                r.enabled ? "" : " disabled");
        }
        foreach (Button b in ActiveUI<Button>())
            yield return "ui-button " + b.name + (b.interactable ? "" : " disabled");
        foreach (Text t in ActiveUI<Text>())
            yield return "ui-text " + (t.transform.parent == null ? "" : t.transform.parent.name + "/") + t.name + " \"" + t.text + "\"";
        // The table is seen only through the game camera, which the menus switch off.
        if (Camera.main == null)
            yield break;
        foreach (Ball b in ActiveUI<Ball>())
            yield return string.Format("ball {0} ({1:0.000}, {2:0.000})", b.id, b.position.x, b.position.z);
        foreach (Component c in new Component[] { Cue.Instance, AssistArrow.Instance, Hand.Instance, SelectedBallArrow.Instance, SelectedHoleArrow.Instance })
        {
            if (c.gameObject.activeInHierarchy)
                yield return string.Format("{0} ({1:0.000}, {2:0.000})", c.name, c.transform.position.x, c.transform.position.z);
        }
        if (Cue.Instance.gameObject.activeInHierarchy)
        {
            Vector3 direction = Cue.Instance.GetShotDirection();
            yield return string.Format("shot direction ({0:0.000}, {1:0.000})", direction.x, direction.z);
        }
    }

    // One typed command; false when it isn't one.
    public bool Command(string line)
    {
        // Runs of spaces count as one separator and leading or trailing spaces are dropped; a
        // blank line is accepted and does nothing.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return true;
        // The invariant culture makes "0.5" parse the same under every locale.
        System.Globalization.CultureInfo c = System.Globalization.CultureInfo.InvariantCulture;
        switch (words[0])
        {
            // A missing argument throws IndexOutOfRangeException and a bad number throws
            // FormatException, which Program reports as a bad command.
            case "wait": Run(float.Parse(words[1], c)); break;
            case "click": Click(float.Parse(words[1], c), float.Parse(words[2], c)); break;
            case "down": Down(float.Parse(words[1], c), float.Parse(words[2], c)); break;
            case "move": Move(float.Parse(words[1], c), float.Parse(words[2], c)); break;
            case "up": Up(); break;
            // Key names are matched ignoring case, so "key escape" works; an unknown name throws
            // ArgumentException.
            case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true)); break;
            case "press":
                // "press" with no name, or "press Space", presses the button named " ", the
                // keyboard's space key, because a line split on spaces can't carry a space.
                string name = words.Length > 1 ? words[1] : " ";
                if (!Press(name == "Space" ? " " : name))
                    Console.WriteLine("no active interactable button " + name);
                break;
            case "scroll": Scroll(float.Parse(words[1], c)); break;
            case "screen": foreach (string s in Describe()) Console.WriteLine(s); break;
            case "quit": Application.Quit(); break;
            // False makes Program print "unknown command".
            default: return false;
        }
        return true;
    }
}
