/*
 * Lets the user pick a bracket size and start a tournament, then moves to the tournament tree
 * menu. The combo box is built in UpdateWindowSizeChanged, so that must run after Start and before
 * the first OnGUI.
 */
using System.Collections.Generic;
using UnityEngine;

public class TournamentSelectMenu : Singleton<TournamentSelectMenu>
{
	private Rect titleLabel, backButton, startTournament;
	private ComboBox<TournamentType> tournamentsCombo;
	private GridManager gridManager;
	private Interface userInterface;

	public void UpdateWindowSizeChanged(ScreenOrientation screenOrientation)
	{
		titleLabel = gridManager.CalculateRect(10, 3, 0, 2.5f, HorizontalAlignment.Center, VerticalAlignment.Top);
		backButton = gridManager.CalculateRect(2, 2, -3f, -2f, HorizontalAlignment.Center, VerticalAlignment.Bottom);
		startTournament = gridManager.CalculateRect(4, 2, 3f, -2f, HorizontalAlignment.Center, VerticalAlignment.Bottom);

		// Only 8, 16 and 32 players are offered, though TournamentType also defines 4 and 64.
		tournamentsCombo = new ComboBox<TournamentType>(gridManager.CalculateRect(4, 2), new List<TournamentType>()
		{
			TournamentType.Players_8,
			TournamentType.Players_16,
			TournamentType.Players_32
		});
	}

	private void Start()
	{
		gridManager = GridManager.Instance;
		userInterface = Interface.Instance;
	}

	private void OnGUI()
	{
		userInterface.DrawMenuTemplate();
		GUI.Label(titleLabel, "_select tournament", userInterface.titleStyle);

		tournamentsCombo.Update();

		if (GUI.Button(startTournament, "_Start tournament"))
		{
			Game.Instance.tournament.StartTournament(0, 100, tournamentsCombo.GetSelectedItemData());
			// Status is refreshed right after starting so the tree menu opens on the current
			// state.
			Game.Instance.tournament.UpdateStatus();

			userInterface.SetUIState(UIState.TournamentTreeMenu);
		}

		if (GUI.Button(backButton, string.Empty, userInterface.backToMainMenuButtonContent))
			userInterface.SetUIState(UIState.MainMenu);

		userInterface.UpdateInterface();
	}
}
