/*
 * Draws a scrollable list with one row for each entry in Constants.Achievements.achievementData,
 * showing its icon, name, description and points. Rows for achievements the selected player
 * profile has not unlocked are drawn disabled, with a half-transparent icon.
 * UpdateWindowSizeChanged computes every rectangle and the row height from the GridManager, so it
 * has to run after Start has fetched the managers. Update scrolls by pointer drag, LateUpdate
 * overrides the offset while autoScrollToPlayer is active, and OnGUI draws with the resulting
 * offset.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the display data for one achievement; the icon is loaded once, in the constructor, from
/// Resources under Constants.Achievements.iconsPath plus the file name, and it is null if no
/// Texture is found there.
/// </summary>
public class AchievementData
{
    public AchievementData(string name, string description, int points, string iconFileName)
    {
        this.name = name;
        this.description = description;
        this.points = points;
        icon = Resources.Load(Constants.Achievements.iconsPath + iconFileName, typeof(Texture)) as Texture;
    }

    public string name;
    public string description;
    public int points;
    public Texture icon;
}

public class AchievementsMenu : Singleton<AchievementsMenu>
{
    public GUIStyle styleName;
    public GUIStyle styleDesc;

    /// <summary>
    /// All four rectangles stay zero-sized until UpdateWindowSizeChanged runs.
    /// </summary>
    private Rect achievementsList, achievementsListView, titleLabel, backButton;
    /// <summary>
    /// One scroll offset shared by drag input in Update, the animation in LateUpdate and the scroll
    /// view in OnGUI.
    /// </summary>
    private Vector2 achievementsListPosition = Vector2.zero;

    /// <summary>
    /// Height of one row, which is also used as the icon side and the width of the points box.
    /// </summary>
    private float positionHeight;

    /// <summary>
    /// While active, drives achievementsListPosition.y in LateUpdate, replacing whatever drag
    /// offset Update applied that frame.
    /// </summary>
    private Animation autoScrollToPlayer = new Animation();

    // managers
    private GridManager gridManager;
    private Interface userInterface;

    public void UpdateWindowSizeChanged(ScreenOrientation screenOrientation)
    {
        titleLabel = gridManager.CalculateRect(10f, 3f, 0f, 2.5f, HorizontalAlignment.Center, VerticalAlignment.Top);
        backButton = gridManager.CalculateRect(2f, 2f, 0f, -2f, HorizontalAlignment.Center, VerticalAlignment.Bottom);

        achievementsList = gridManager.CalculateRect(gridManager.CalculateHorizontalFill(2f, 2f),
                                                     gridManager.CalculateVerticalFill(4f, 5f), 0f, 0f,
                                                     HorizontalAlignment.Center, VerticalAlignment.Center);
        // Rows are four screen units tall, twice as tall as the rows in the cash menu.
        positionHeight = gridManager.screenUnit * 4;

        float scrollHeight;
        // The content is the full stack of rows but never shorter than the visible area; e.g. 10
        // achievements at 40 pixels give 400, and with a 500-pixel list the content stays 500, so
        // there is nothing to scroll.
        if (Constants.Achievements.achievementData.Count * positionHeight > achievementsList.height)
            scrollHeight = Constants.Achievements.achievementData.Count * positionHeight;
        else
            scrollHeight = achievementsList.height;
        // The width leaves room for the vertical slider so that row content is not drawn
        // underneath it.
        achievementsListView = new Rect(0f, 0f, achievementsList.width - gridManager.scrollSliderWidth, scrollHeight);
    }

    private void Start()
    {
        gridManager = Singleton<GridManager>.Instance;
        userInterface = Singleton<Interface>.Instance;
    }

    private void Update()
    {
        // Drag only counts while the pointer is inside the list rectangle, and the y delta is
        // added unscaled to the offset.
        if (Singleton<Controller>.Instance.pointerHold &&
            achievementsList.Contains(userInterface.GetScreenPointerPosition())) //swipe rule
        {
            achievementsListPosition.y += Singleton<Controller>.Instance.pointerDelta.y * 1f;
        }
    }

    private void LateUpdate()
    {
        // LateUpdate runs after Update, so an active animation wins over the drag applied this
        // frame.
        if (autoScrollToPlayer.IsActive())
        {
            autoScrollToPlayer.Update(Time.deltaTime);
            achievementsListPosition.y = autoScrollToPlayer.GetTransform();
        }
    }

    private void OnGUI()
    {
        // menu graphic part
        userInterface.DrawMenuTemplate();

        GUI.Label(titleLabel, "Achievements", userInterface.titleStyle);

        // The returned offset is written back so that scrollbar interaction updates the same field
        // that drag and animation change.
        achievementsListPosition = GUI.BeginScrollView(achievementsList, achievementsListPosition, achievementsListView,
                                                       false, false);
        // Running y of the next row in scroll-view coordinates, advanced by one row height per
        // entry in dictionary enumeration order.
        float position = 0f;
        foreach (KeyValuePair<Constants.Achievements.AchievementId, AchievementData> achievementsData in
            Constants.Achievements.achievementData)
        {
            // The unlock state is looked up for every row on each OnGUI call, against the selected
            // profile's achievements.
            bool achievementUnlocked =
                Singleton<Game>.Instance.playerProfiles.GetSelectedProfile().achievements.Contains(achievementsData.Key);
            if (achievementUnlocked)
            {
                GUI.DrawTexture(new Rect(0f, position, positionHeight, positionHeight), achievementsData.Value.icon);
                // The name takes the top quarter of the middle column and the description the
                // lower three quarters; e.g. with a 40-pixel row the name is 10 tall and the
                // description is 30 tall, starting at position+10.
                GUI.Box(new Rect(positionHeight, position, achievementsListView.width - 2f * positionHeight,
                                 positionHeight / 4f), achievementsData.Value.name, styleName);
                GUI.Box(
                    new Rect(positionHeight, position + (positionHeight / 4f),
                             achievementsListView.width - 2f * positionHeight, 3f * positionHeight / 4f),
                    achievementsData.Value.description, styleDesc);
                GUI.Box(new Rect(achievementsListView.width - positionHeight, position, positionHeight, positionHeight),
                        achievementsData.Value.points.ToString());
            }
            else
            {
                // Locked rows are greyed by disabling GUI; the half alpha is reset to white before
                // the boxes, so only the icon fades.
                GUI.enabled = false;
                GUI.color = new Color(1f, 1f, 1f, 0.5f);
                GUI.DrawTexture(new Rect(0f, position, positionHeight, positionHeight), achievementsData.Value.icon);
                GUI.color = Color.white;
                GUI.Box(new Rect(positionHeight, position, achievementsListView.width - 2f * positionHeight,
                                 positionHeight / 4f), achievementsData.Value.name, styleName);
                GUI.Box(
                    new Rect(positionHeight, position + (positionHeight / 4f),
                             achievementsListView.width - 2f * positionHeight, 3f * positionHeight / 4f),
                    achievementsData.Value.description, styleDesc);
                GUI.Box(new Rect(achievementsListView.width - positionHeight, position, positionHeight, positionHeight),
                        achievementsData.Value.points.ToString());
                // Re-enabling GUI keeps the following rows and the back button interactive.
                GUI.enabled = true;
            }
            position += positionHeight;
        }
        GUI.EndScrollView();

        // Back sets the main menu state directly.
        if (GUI.Button(backButton, string.Empty, userInterface.backToMainMenuButtonContent))
            userInterface.SetUIState(UIState.MainMenu);

        userInterface.UpdateInterface();
    }
}
