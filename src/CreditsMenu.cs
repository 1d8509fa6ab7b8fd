/*
 * Shows one long text block in a scrollable area, with a title and a back button. On every OnGUI
 * call the text height is measured with GridManager.CalculateLabelHeight at the area's inner width
 * and the current creditsTextStyle, one screen unit is added, and the result becomes the scroll
 * content rectangle before the label is drawn into it. UpdateWindowSizeChanged sets the layout
 * rectangles and rescales the font, so it needs the managers fetched in Start. Update scrolls by
 * pointer drag inside the area.
 */
using UnityEngine;

public class CreditsMenu : Singleton<CreditsMenu>
{
    /// <summary>
    /// Its font size is overwritten on every resize, so a size set on the style beforehand does not
    /// survive a call to UpdateWindowSizeChanged.
    /// </summary>
    public GUIStyle creditsTextStyle;

    /// <summary>
    /// creditsListView is rebuilt in OnGUI, while the other three rectangles come from
    /// UpdateWindowSizeChanged and stay zero-sized until it runs.
    /// </summary>
    private Rect creditsList, creditsListView, titleLabel, backButton;
    /// <summary>
    /// Scroll offset written by drag in Update and by the scroll view in OnGUI.
    /// </summary>
    private Vector2 creditsListPosition = Vector2.zero;

    // managers
    private GridManager gridManager;
    private Interface userInterface;

    /// <summary>
    /// Needs gridManager, so it has to run after Start has assigned it.
    /// </summary>
    public void UpdateWindowSizeChanged(ScreenOrientation screenOrientation)
    {
        // Uses the same arguments as the achievements and cash menus, so the title and back button
        // line up across these screens.
        titleLabel = gridManager.CalculateRect(10f, 3f, 0f, 2.5f, HorizontalAlignment.Center, VerticalAlignment.Top);
        backButton = gridManager.CalculateRect(2f, 2f, 0f, -2f, HorizontalAlignment.Center, VerticalAlignment.Bottom);

        // The same fill arguments as the achievements list give the credits area the same size.
        creditsList = gridManager.CalculateRect(gridManager.CalculateHorizontalFill(2f, 2f),
                                                gridManager.CalculateVerticalFill(4f, 5f), 0f, 0f,
                                                HorizontalAlignment.Center, VerticalAlignment.Center);

        // Scaling the font with the screen changes the text height; because OnGUI measures again
        // on every call, the content height follows without caching.
        creditsTextStyle.fontSize = gridManager.CalculateFontSize(0.75f);
    }

    private void Start()
    {
        gridManager = Singleton<GridManager>.Instance;
        userInterface = Singleton<Interface>.Instance;
    }

    private void Update()
    {
        // Drag scrolls only while the pointer is inside the text area, adding the raw y delta.
        if (Singleton<Controller>.Instance.pointerHold && creditsList.Contains(userInterface.GetScreenPointerPosition())
        ) //swipe rule
        {
            creditsListPosition.y += Singleton<Controller>.Instance.pointerDelta.y * 1f;
        }
    }

    private void OnGUI()
    {
        // menu graphic part
        userInterface.DrawMenuTemplate();

        GUI.Label(titleLabel, "Credits", userInterface.titleStyle);

        // The content rectangle is rebuilt on every call rather than on resize, because its height
        // depends on the text measured with the current font. The measured string has to stay
        // identical to the one drawn below, or the scroll range will not match the drawn text;
        // e.g. text measuring 1200 pixels with a 40-pixel screen unit gives content 1240 tall.
        creditsListView = new Rect(0f, 0f, creditsList.width - gridManager.scrollSliderWidth,
                                   GridManager.CalculateLabelHeight("Lorem ipsum dolor sit amet, consectetur adipiscing elit. Nam quis condimentum felis. In et tellus non ante pellentesque ornare. Praesent leo diam, dignissim nec lorem vehicula, bibendum tristique libero. Quisque viverra risus interdum ipsum interdum, et viverra odio suscipit. Cras consectetur aliquet consequat. Aliquam vitae risus commodo, consequat ipsum ac, vestibulum nulla. Morbi lacinia, nisl vel vehicula interdum, ante leo tincidunt nibh, et dapibus massa massa nec purus. Praesent iaculis orci ut ornare pellentesque. Proin et elit porta, vehicula orci id, eleifend elit. Curabitur turpis tellus, congue in dui sed, placerat sodales orci. Sed quis ultricies mauris. Suspendisse et eleifend diam, sit amet feugiat massa. Morbi hendrerit, eros in ultricies convallis, diam dui auctor nisi, nec imperdiet ligula dolor nec neque. Pellentesque ornare hendrerit aliquet. Morbi in lacus eget dolor auctor pharetra ut nec nulla. Proin eget lorem nulla. \nNullam iaculis rhoncus metus, in sagittis magna accumsan sit amet. Cras dolor neque, semper ut consectetur sit amet, blandit eget neque. Vivamus vel justo mattis, semper sapien nec, accumsan lacus. Donec ultrices metus in interdum venenatis. Praesent tempor erat massa, ut porta arcu vehicula sodales. In eget risus felis. Mauris at nunc sit amet tellus tempus tempor. Vestibulum sit amet euismod turpis. Maecenas neque turpis, fermentum eget bibendum scelerisque, tincidunt suscipit justo. Morbi a massa vel leo pulvinar lacinia. Sed et dui odio. Curabitur sagittis massa et semper interdum. Aenean a fringilla tellus. Nunc id eros eu enim faucibus placerat. Integer adipiscing hendrerit magna vel adipiscing. Ut facilisis nibh sed tellus molestie, eget accumsan nibh fermentum.\nSed a quam erat. Phasellus eu elit erat. Morbi fermentum bibendum mi, et ornare augue. Curabitur ut eros turpis. Vestibulum congue leo consectetur imperdiet volutpat. Aliquam ullamcorper eu turpis vel laoreet. Vestibulum sollicitudin ac arcu sit amet faucibus. Fusce ut neque nibh. Etiam dignissim rhoncus lacus, sit amet tincidunt orci laoreet eget. Maecenas pharetra euismod felis, eget suscipit ligula euismod euismod. Suspendisse potenti.\nDonec blandit adipiscing arcu nec egestas. Morbi sagittis velit quis euismod placerat. Aenean dignissim tellus id turpis laoreet varius. Sed purus eros, ullamcorper id sem fermentum, auctor tempor mi. In hac habitasse platea dictumst. Pellentesque sodales, dolor a sagittis blandit, nisi lorem facilisis lectus, in laoreet mi mi quis ligula. Aliquam placerat varius risus, quis hendrerit risus ultricies id. Sed vel nulla orci. Etiam luctus dui sem. Sed fringilla in ante venenatis fermentum. Suspendisse in eros ultricies ante tincidunt tristique eu vitae neque. \nPraesent eget tincidunt nibh. Donec mattis eros sed ante blandit, eu mollis erat vulputate. Vestibulum tristique, dui ac posuere dictum, augue lacus placerat tellus, et porttitor nulla mauris ut mauris. Praesent condimentum mollis diam, ac bibendum dui. Ut accumsan viverra ipsum, eu congue nibh convallis vel. Duis ac tempus metus, gravida gravida quam. Sed posuere sem at nunc facilisis, quis bibendum dolor convallis. Proin a accumsan elit. Phasellus vestibulum ullamcorper nisl. Pellentesque sit amet tristique arcu, sed fermentum massa. Donec consectetur viverra arcu nec sodales. Pellentesque habitant morbi tristique senectus et netus et malesuada fames ac turpis egestas.",
                                                                    creditsList.width - gridManager.scrollSliderWidth,
                                                                    creditsTextStyle) + gridManager.screenUnit);

        // The offset returned by the scroll view is stored so that scrollbar interaction and drag
        // share one value.
        creditsListPosition = GUI.BeginScrollView(creditsList, creditsListPosition, creditsListView, false, false);
        // Drawn into the whole content rectangle, whose width already excludes the slider and
        // matches the width used for measuring; each \n starts a new paragraph.
        GUI.Label(creditsListView, "Lorem ipsum dolor sit amet, consectetur adipiscing elit. Nam quis condimentum felis. In et tellus non ante pellentesque ornare. Praesent leo diam, dignissim nec lorem vehicula, bibendum tristique libero. Quisque viverra risus interdum ipsum interdum, et viverra odio suscipit. Cras consectetur aliquet consequat. Aliquam vitae risus commodo, consequat ipsum ac, vestibulum nulla. Morbi lacinia, nisl vel vehicula interdum, ante leo tincidunt nibh, et dapibus massa massa nec purus. Praesent iaculis orci ut ornare pellentesque. Proin et elit porta, vehicula orci id, eleifend elit. Curabitur turpis tellus, congue in dui sed, placerat sodales orci. Sed quis ultricies mauris. Suspendisse et eleifend diam, sit amet feugiat massa. Morbi hendrerit, eros in ultricies convallis, diam dui auctor nisi, nec imperdiet ligula dolor nec neque. Pellentesque ornare hendrerit aliquet. Morbi in lacus eget dolor auctor pharetra ut nec nulla. Proin eget lorem nulla. \nNullam iaculis rhoncus metus, in sagittis magna accumsan sit amet. Cras dolor neque, semper ut consectetur sit amet, blandit eget neque. Vivamus vel justo mattis, semper sapien nec, accumsan lacus. Donec ultrices metus in interdum venenatis. Praesent tempor erat massa, ut porta arcu vehicula sodales. In eget risus felis. Mauris at nunc sit amet tellus tempus tempor. Vestibulum sit amet euismod turpis. Maecenas neque turpis, fermentum eget bibendum scelerisque, tincidunt suscipit justo. Morbi a massa vel leo pulvinar lacinia. Sed et dui odio. Curabitur sagittis massa et semper interdum. Aenean a fringilla tellus. Nunc id eros eu enim faucibus placerat. Integer adipiscing hendrerit magna vel adipiscing. Ut facilisis nibh sed tellus molestie, eget accumsan nibh fermentum.\nSed a quam erat. Phasellus eu elit erat. Morbi fermentum bibendum mi, et ornare augue. Curabitur ut eros turpis. Vestibulum congue leo consectetur imperdiet volutpat. Aliquam ullamcorper eu turpis vel laoreet. Vestibulum sollicitudin ac arcu sit amet faucibus. Fusce ut neque nibh. Etiam dignissim rhoncus lacus, sit amet tincidunt orci laoreet eget. Maecenas pharetra euismod felis, eget suscipit ligula euismod euismod. Suspendisse potenti.\nDonec blandit adipiscing arcu nec egestas. Morbi sagittis velit quis euismod placerat. Aenean dignissim tellus id turpis laoreet varius. Sed purus eros, ullamcorper id sem fermentum, auctor tempor mi. In hac habitasse platea dictumst. Pellentesque sodales, dolor a sagittis blandit, nisi lorem facilisis lectus, in laoreet mi mi quis ligula. Aliquam placerat varius risus, quis hendrerit risus ultricies id. Sed vel nulla orci. Etiam luctus dui sem. Sed fringilla in ante venenatis fermentum. Suspendisse in eros ultricies ante tincidunt tristique eu vitae neque. \nPraesent eget tincidunt nibh. Donec mattis eros sed ante blandit, eu mollis erat vulputate. Vestibulum tristique, dui ac posuere dictum, augue lacus placerat tellus, et porttitor nulla mauris ut mauris. Praesent condimentum mollis diam, ac bibendum dui. Ut accumsan viverra ipsum, eu congue nibh convallis vel. Duis ac tempus metus, gravida gravida quam. Sed posuere sem at nunc facilisis, quis bibendum dolor convallis. Proin a accumsan elit. Phasellus vestibulum ullamcorper nisl. Pellentesque sit amet tristique arcu, sed fermentum massa. Donec consectetur viverra arcu nec sodales. Pellentesque habitant morbi tristique senectus et netus et malesuada fames ac turpis egestas.", creditsTextStyle);

        GUI.EndScrollView();

        // Back sets the main menu state directly.
        if (GUI.Button(backButton, string.Empty, userInterface.backToMainMenuButtonContent))
            userInterface.SetUIState(UIState.MainMenu);

        userInterface.UpdateInterface();
    }
}
