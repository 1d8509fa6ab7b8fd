/*
 * Draws a scrollable list of the levels in Constants.Levels.levelsData and starts the one the
 * player picks. Rows whose position is at or below the selected profile's highLevel can be
 * clicked; later rows are drawn disabled. UpdateWindowSizeChanged lays out the rects, and Update
 * scrolls the list while the pointer is held and dragged inside it, using the pointer position
 * that Interface cached during OnGUI.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelMenu : Singleton<LevelMenu> {
	
	// GUISkins
	public GUIStyle styleLevel;
	public GUIStyle styleDifficult;
	
	// text
	Rect titleLabel;
	
	// buttons
	Rect backButton;
	Rect levelsList;
	Rect levelsListView;
	Rect cashButton;
	
	/// <summary>
	/// The height of one row, four screen units; it is also the side of the square flag drawn at
	/// the row's left.
	/// </summary>
	float positionHeight;
	
	private GridManager gridManager;
    private Interface userInterface;
	
	private Vector2 levelsListPosition = Vector2.zero;

    public void UpdateWindowSizeChanged(ScreenOrientation screenOrientation) {
        titleLabel = gridManager.CalculateRect(10, 3, 0f, 2.5f, HorizontalAlignment.Center, VerticalAlignment.Top);
        backButton = gridManager.CalculateRect(2, 2, 0, -2, HorizontalAlignment.Center, VerticalAlignment.Bottom);
        levelsList = gridManager.CalculateRect(gridManager.CalculateHorizontalFill(2, 2), gridManager.CalculateVerticalFill(4, 5), 0f, 0f, HorizontalAlignment.Center, VerticalAlignment.Center);
        cashButton = gridManager.CalculateRect(2, 2, -2, 2, HorizontalAlignment.Right, VerticalAlignment.Top);
        positionHeight = gridManager.screenUnit * 4;

        float viewHeight;
        // The content height is the larger of all the rows and the visible area. For example, 10
        // rows of 40 px give 400, which scrolls inside a 300 px view; 5 rows give 200, so the 300
        // px view height is used. The width leaves room for the scroll slider.
        if (Constants.Levels.levelsData.Count * positionHeight > levelsList.height)
            viewHeight = Constants.Levels.levelsData.Count * positionHeight;
        else
            viewHeight = levelsList.height;

        levelsListView = new Rect(0, 0, levelsList.width - gridManager.scrollSliderWidth, viewHeight);
    }
	
	void Start () {
		gridManager = Singleton<GridManager>.Instance;
		userInterface = Singleton<Interface>.Instance;
	}

	void Update()
	{
		if (Singleton<Controller>.Instance.pointerHold && levelsList.Contains(userInterface.GetScreenPointerPosition()))
		{
			// The pointer's vertical movement is added directly to the scroll offset while the
			// pointer is held over the list.
			levelsListPosition.y += Singleton<Controller>.Instance.pointerDelta.y * 1f;
		}
	}

	void OnGUI () {
		
		userInterface.DrawMenuTemplate ();
		
		GUI.Label(titleLabel, "Select level", userInterface.titleStyle);
		
		if(GUI.Button(cashButton, string.Empty, Singleton<MainMenu>.Instance.buttonCash)){
			// cash menu
			userInterface.SetUIState(UIState.CashMenu);
		}
		
		levelsListPosition = GUI.BeginScrollView(levelsList, levelsListPosition, levelsListView, false, false);
		
		float levelPos = 0;
		int levelId = 0;
		foreach (KeyValuePair<Constants.Levels.LevelId, LevelData> pair in Constants.Levels.levelsData)
		{
			// Unlocking goes by the row's position in dictionary iteration order, counted by
			// levelId, not by the key. For example, a highLevel of 2 unlocks the first three rows.
			bool unlocked = (levelId <= Singleton<Game>.Instance.playerProfiles.GetSelectedProfile().highLevel);
			
			if(!unlocked) {
				// GUI.enabled false greys out the locked row's boxes, and it is restored right
				// after them.
				GUI.enabled = false;

				GUI.DrawTexture(new Rect(0, levelPos, positionHeight, positionHeight), pair.Value.flagIcon);
				GUI.Box(new Rect(positionHeight, levelPos+3*positionHeight/4, levelsListView.width-positionHeight, positionHeight/4), 
				        		System.Enum.GetName(typeof(Constants.Levels.DifficultyLevel), pair.Value.difficultyLevel), styleDifficult);
				GUI.Box(new Rect(positionHeight, levelPos, levelsListView.width-positionHeight, 3*positionHeight/4), pair.Value.cityName, styleLevel);

				GUI.enabled = true;
			} else {
				GUI.DrawTexture(new Rect(0, levelPos, positionHeight, positionHeight), pair.Value.flagIcon);
				GUI.Box(new Rect(positionHeight, levelPos+3*positionHeight/4, levelsListView.width-positionHeight, positionHeight/4), 
				        System.Enum.GetName(typeof(Constants.Levels.DifficultyLevel), pair.Value.difficultyLevel), styleDifficult);
				if(GUI.Button(new Rect(positionHeight, levelPos, levelsListView.width-positionHeight, 3*positionHeight/4), pair.Value.cityName, styleLevel))
				{
					Application.LoadLevel(pair.Value.sceneFileName);
					Singleton<Game>.Instance.currentLevel = pair.Key;
					Singleton<DetailsManager>.Instance.SetHighDetailsEnabled(Singleton<Game>.Instance.gameSettings.highDetails);

					// The game mode set on the main menu decides the next step: tournament opens
					// tournament select, and any other mode starts a new game at once.
					if(Singleton<Game>.Instance.gameMode == GameMode.Tournament){
						userInterface.SetUIState(UIState.TournamentSelectMenu);
					} else {
						userInterface.SetUIState(UIState.GameMenu);
						Singleton<Game>.Instance.StartNewGame();
					}
				}
			}
			levelPos += positionHeight;
			levelId++;
		}
		
		GUI.EndScrollView();
		
		if(GUI.Button(backButton, string.Empty, userInterface.backToMainMenuButtonContent)) {
			// main menu
			userInterface.SetUIState(UIState.MainMenu);
		}
		
		// Drawn last so the message box and fade cover the list.
		userInterface.UpdateInterface ();
	}
}
