/*
 * Shows a settings screen whose sliders and toggles write changes into the game's settings object
 * and push each change to the assist arrow, ball numbers, detail level or audio. Start allocates
 * the rect arrays, UpdateWindowSizeChanged fills them and must run after Start, and OnGUI reads
 * them. Settings are saved only when the back button is pressed.
 */
using UnityEngine;

public class SettingsMenu : Singleton<SettingsMenu>
{
	private Rect titleLabel, backButton;
	private GridManager gridManager;
	private Interface userInterface;
	private Rect[] settingsLabels, settingsControls;

	public void UpdateWindowSizeChanged(ScreenOrientation screenOrientation)
	{
		titleLabel = gridManager.CalculateRect(10, 3, 0, 2.5f, HorizontalAlignment.Center, VerticalAlignment.Top);
		backButton = gridManager.CalculateRect(2, 2, 0, -2f, HorizontalAlignment.Center, VerticalAlignment.Bottom);

		// Rows are two grid units apart starting at -4, so with i = 3 the label and control sit at
		// offset 2. OnGUI indexes 0 to 4, so maxSettings must be at least 5.
		for (int i = 0; i < Constants.PlayerData.Settings.maxSettings; i++)
		{
			settingsLabels[i] = gridManager.CalculateRect(6, 3, -4, -4 + i * 2, HorizontalAlignment.Center, VerticalAlignment.Center);
			settingsControls[i] = gridManager.CalculateRect(8, 1, 3, -4 + i * 2, HorizontalAlignment.Center, VerticalAlignment.Center);
		}

		// The two toggles replace their wide control rects with narrow ones at the same heights as
		// rows 1 and 2 (-2 and 0).
		settingsControls[1] = gridManager.CalculateRect(2, 1, 0, -2, HorizontalAlignment.Center, VerticalAlignment.Center);
		settingsControls[2] = gridManager.CalculateRect(2, 1, 0, 0, HorizontalAlignment.Center, VerticalAlignment.Center);
	}

	void Start()
	{
		gridManager = GridManager.Instance;
		userInterface = Interface.Instance;

		settingsLabels = new Rect[Constants.PlayerData.Settings.maxSettings];
		settingsControls = new Rect[Constants.PlayerData.Settings.maxSettings];
	}

	void OnGUI()
	{
		userInterface.DrawMenuTemplate();
		GUI.Label(titleLabel, "Settings", userInterface.titleStyle);

		GameSettings gameSettings = Game.Instance.gameSettings;

		GUI.Label(settingsLabels[0], "Assist arrow");
		float newValue;
		// Each widget returns its current value every frame; only when that differs is the setting
		// stored and the subsystem told, so nothing is called on idle frames.
		if ((newValue = GUI.HorizontalSlider(settingsControls[0], gameSettings.assistArrow, 0f, 1.5f)) != gameSettings.assistArrow)
		{
			gameSettings.assistArrow = newValue;
			AssistArrow.Instance.SetLenght(gameSettings.assistArrow);
		};

		GUI.Label(settingsLabels[1], "Ball numbers");
		bool newToggle;
		if ((newToggle = GUI.Toggle(settingsControls[1], gameSettings.ballNumbers, string.Empty)) != gameSettings.ballNumbers)
		{
			gameSettings.ballNumbers = newToggle;
			BallNumber.SetBallNumbersEnabled(gameSettings.ballNumbers);
		};

		GUI.Label(settingsLabels[2], "High details");
		if ((newToggle = GUI.Toggle(settingsControls[2], gameSettings.highDetails, string.Empty)) != gameSettings.highDetails)
		{
			gameSettings.highDetails = newToggle;
			DetailsManager.Instance.SetHighDetailsEnabled(gameSettings.highDetails);
		};

		GUI.Label(settingsLabels[3], "Sounds volume");
		if ((newValue = GUI.HorizontalSlider(settingsControls[3], gameSettings.soundsVolume, 0f, 1f)) != gameSettings.soundsVolume)
		{
			gameSettings.soundsVolume = newValue;
			Audio.Instance.soundVolume = gameSettings.soundsVolume;
		};

		GUI.Label(settingsLabels[4], "Music volume");
		if ((newValue = GUI.HorizontalSlider(settingsControls[4], gameSettings.musicVolume, 0f, 1f)) != gameSettings.musicVolume)
		{
			gameSettings.musicVolume = newValue;
			Audio.Instance.SetMusicVolume(gameSettings.musicVolume);
			// Music counts as on only above 0.05, so very low volumes show it as off.
			userInterface.musicOnToggle = gameSettings.musicVolume > 0.05f;
		};

		if (GUI.Button(backButton, string.Empty, userInterface.backToMainMenuButtonContent))
		{
			Game.Instance.SaveGameSettings();
			userInterface.BackButton();
		}

		userInterface.UpdateInterface();
	}
}
