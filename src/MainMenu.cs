/*
 * Draws the main menu: buttons placed on the screen grid that each switch Interface to another UI
 * state, plus the selected profile's name and money. UpdateWindowSizeChanged sets the rects and
 * font sizes from GridManager, so it needs the references cached in Start. Continue works only
 * when the selected profile has a saved state. Tournament and multiplayer are always drawn in
 * their disabled styles and their clicks are ignored, and the social icons are plain boxes rather
 * than buttons. UpdateInterface is called last so the overlays draw above everything.
 */
using UnityEngine;

public class MainMenu : Singleton<MainMenu>
{
	Rect profilesButton;
	Rect settingsButton;
	Rect achievementsButton;
	Rect creditsButton;
	
	Rect facebookIcon;
	Rect twitterIcon;
	Rect gameCenterIcon;
	
	Rect continueLastGameButton;
	Rect quickShotButton;
	Rect tournamentButton;
	Rect multiplayerButton;
	Rect rankingButton;

	Rect playerNameLabel;
	Rect playerMoneyLabel;
	
	Rect cashButton;
	
	public Texture cashIcon;
	
	public GUIStyle cashStyle;
	public GUIStyle playerNameStyle;
	public GUIStyle buttonContinue;
	public GUIStyle buttonContinueDis;
	public GUIStyle buttonQuick;
	public GUIStyle buttonTournament;
	public GUIStyle buttonTournamentDis;
	public GUIStyle buttonMultiplayer;
	public GUIStyle buttonMultiplayerDis;
	public GUIStyle buttonRanking;
	
	public GUIStyle buttonFB;
	public GUIStyle buttonTW;
	public GUIStyle buttonGC;

	public GUIStyle buttonProfile;
	public GUIStyle buttonSettings;
	public GUIStyle buttonAchievements;
	public GUIStyle buttonCredits;
	
	/// <summary>
	/// LevelMenu also uses this style for its own cash button.
	/// </summary>
	public GUIStyle buttonCash;
	
	
	private GridManager gridManager;
	private Interface userInterface;
	private Game game;

	public void UpdateWindowSizeChanged(ScreenOrientation screenOrientation) {
		// Profiles and settings sit 2 and 5 units in from the bottom-left; achievements and
		// credits mirror them at -5 and -2 from the bottom-right.
		profilesButton = gridManager.CalculateRect(2, 2, 2, -2, HorizontalAlignment.Left, VerticalAlignment.Bottom);
		settingsButton = gridManager.CalculateRect(2, 2, 5, -2, HorizontalAlignment.Left, VerticalAlignment.Bottom);
		
		achievementsButton = gridManager.CalculateRect(2, 2, -5, -2, HorizontalAlignment.Right, VerticalAlignment.Bottom);
		creditsButton = gridManager.CalculateRect(2, 2, -2, -2, HorizontalAlignment.Right, VerticalAlignment.Bottom);
		
		cashButton = gridManager.CalculateRect(2, 2, -2, 2, HorizontalAlignment.Right, VerticalAlignment.Top);
		
		facebookIcon = gridManager.CalculateRect(1, 1, -2, 2, HorizontalAlignment.Center, VerticalAlignment.Top);
		twitterIcon = gridManager.CalculateRect(1, 1, 0, 2, HorizontalAlignment.Center, VerticalAlignment.Top);
		gameCenterIcon = gridManager.CalculateRect(1, 1, 2, 2, HorizontalAlignment.Center, VerticalAlignment.Top);

		playerNameLabel = gridManager.CalculateRect(10, 2, 6, 2, HorizontalAlignment.Left,VerticalAlignment.Top);
		playerMoneyLabel = gridManager.CalculateRect(10, 1, 6, 3, HorizontalAlignment.Left,VerticalAlignment.Top);
		
		playerNameStyle.fontSize = gridManager.CalculateFontSize(1);
		cashStyle.fontSize = gridManager.CalculateFontSize(0.75f);
		
		// The five main buttons form a column of 12x3 rects, 7 units from the left, at vertical
		// offsets from -5 to 5 in steps of 2.5 around the center.
		continueLastGameButton = gridManager.CalculateRect(12, 3, 7, -5, HorizontalAlignment.Left,VerticalAlignment.Center);
		quickShotButton = gridManager.CalculateRect(12, 3, 7, -2.5f, HorizontalAlignment.Left,VerticalAlignment.Center);
		tournamentButton = gridManager.CalculateRect(12, 3, 7, 0, HorizontalAlignment.Left,VerticalAlignment.Center);
		multiplayerButton = gridManager.CalculateRect(12, 3, 7, 2.5f, HorizontalAlignment.Left, VerticalAlignment.Center);
		rankingButton = gridManager.CalculateRect(12, 3, 7, 5, HorizontalAlignment.Left, VerticalAlignment.Center);
	}

	// Use this for initialization
	void Start () {
		gridManager = Singleton<GridManager>.Instance;
		userInterface = Singleton<Interface>.Instance;
		game = Singleton<Game>.Instance;
	}

	void OnGUI () {
		
		userInterface.DrawMenuTemplate();
		
		// buttons
		
		if(GUI.Button(profilesButton, string.Empty, buttonProfile)) {
			// profiles menu
			userInterface.SetUIState(UIState.ProfilesMenu);
		}
		
		if(GUI.Button(settingsButton, string.Empty, buttonSettings)){
			// settings menu
			userInterface.SetUIState(UIState.SettingsMenu);
		}
		
		if(GUI.Button(achievementsButton, string.Empty, buttonAchievements)){
			// achievements menu
			userInterface.SetUIState(UIState.AchievementsMenu);
		}
		
		if(GUI.Button(creditsButton, string.Empty, buttonCredits)){
			// credits menu
			userInterface.SetUIState(UIState.CreditsMenu);
		}
		
		if(GUI.Button(cashButton, string.Empty, buttonCash)){
			// cash menu
			userInterface.SetUIState(UIState.CashMenu);
		}
		
		// facebook
		GUI.Box(facebookIcon, string.Empty, buttonFB);
		// twitter
		GUI.Box(twitterIcon, string.Empty, buttonTW);
		// gamecenter
		GUI.Box(gameCenterIcon, string.Empty, buttonGC);

		// Without a saved state the continue slot is drawn in its disabled style and the click
		// result is ignored.
		if(game.playerProfiles.GetSelectedProfile().savedState == null) {
			GUI.Button(continueLastGameButton, string.Empty, buttonContinueDis);
		}else{
			if(GUI.Button(continueLastGameButton, string.Empty, buttonContinue)) {
				// The saved game is restored before the game menu is activated on the next Update.
				game.ContinueLastGame();
				userInterface.SetUIState(UIState.GameMenu);
			}
		}
		
		// quick shot
		GUI.enabled = true;

		if(GUI.Button(quickShotButton, string.Empty, buttonQuick)) {
			// LevelMenu reads this mode when a level is chosen, to decide between starting a game
			// and opening tournament select.
			game.gameMode = GameMode.Quickshot;
			userInterface.SetUIState(UIState.LevelMenu);
		}

		// tournament
		GUI.Button(tournamentButton, string.Empty, buttonTournamentDis);
		
		// multiplayer
		GUI.Button(multiplayerButton, string.Empty, buttonMultiplayerDis);		
		
		// ranking
		if(GUI.Button(rankingButton, string.Empty, buttonRanking)) {
			userInterface.SetUIState(UIState.RankingMenu);
		}
		
		
		// text
		GUI.Label(playerNameLabel, game.playerProfiles.GetSelectedProfile().playerName, playerNameStyle);
		// The money text and the cash icon share one GUIContent, so they are drawn together in
		// cashStyle.
		GUI.Label(playerMoneyLabel, new GUIContent(Constants.Monetization.FormatMoney(game.playerProfiles.GetSelectedProfile().money, false), cashIcon), cashStyle);
		
		userInterface.UpdateInterface();
	}
}
