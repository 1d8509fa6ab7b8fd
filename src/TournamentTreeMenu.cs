/*
 * Shows the running tournament with buttons to play the user's next match, advance to the next
 * round, or quit. Each button is live only when the tournament reports it ready; otherwise a
 * disabled box with the same label is drawn. Match results and quitting go through yes/no dialogs,
 * and each change to the tournament is followed by UpdateStatus.
 */
using System;
using UnityEngine;

public class TournamentTreeMenu : Singleton<TournamentTreeMenu> 
{
	#region Private variables
	private Rect titleLabel, backButton, playNextMatchButton, nextRoundButton;
	private Rect tournamentTreeList, tournamentsTreeListView;
	private GridManager gridManager;
	private Interface userInterface;
	private Vector2 tournamentTreeListPosition = Vector2.zero;
	private Tournament tournament;
	#endregion

	public void UpdateWindowSizeChanged(ScreenOrientation screenOrientation)
	{
		titleLabel = gridManager.CalculateRect(10, 3, 0, 2.5f, HorizontalAlignment.Center, VerticalAlignment.Top);
		// Back, next round and play match sit on the bottom row at offsets -8, 0 and 8.
		backButton = gridManager.CalculateRect(2, 2, -8f, -2f, HorizontalAlignment.Center, VerticalAlignment.Bottom);
		nextRoundButton = gridManager.CalculateRect(5, 2, 0f, -2f, HorizontalAlignment.Center, VerticalAlignment.Bottom);
		playNextMatchButton = gridManager.CalculateRect(5, 2, 8f, -2f, HorizontalAlignment.Center, VerticalAlignment.Bottom);

		tournamentTreeList = gridManager.CalculateRect(gridManager.CalculateHorizontalFill(2f, 2f), gridManager.CalculateVerticalFill(4f, 5f), 0, 0,
													         HorizontalAlignment.Center, VerticalAlignment.Center);

		tournamentsTreeListView = new Rect(0, 0, tournamentTreeList.width - gridManager.scrollSliderWidth, 5 * gridManager.screenUnit);
	}

	private void Start()
	{
		gridManager = GridManager.Instance;
		userInterface = Interface.Instance;
		// Cached once in Start, so a later reassignment of Game.Instance.tournament would not be
		// seen through this field.
		tournament = Game.Instance.tournament;
	}
		
	private void Update()
	{
		if (Controller.Instance.pointerHold && tournamentTreeList.Contains(userInterface.GetScreenPointerPosition()))
			tournamentTreeListPosition.y += Controller.Instance.pointerDelta.y * 1f;
	}

	private void OnGUI()
	{
		userInterface.DrawMenuTemplate();
		GUI.Label(titleLabel, "_tournament tree", userInterface.titleStyle);

		tournamentTreeListPosition = GUI.BeginScrollView(tournamentTreeList, tournamentTreeListPosition, tournamentsTreeListView, false, false);
		GUI.EndScrollView();

		if (tournament.IsUserMatchReady())
		{
			if (GUI.Button(playNextMatchButton, "_Play nexy match"))
			{
				// The dialog shows both player ids; the yes answer records true for the match and
				// the no answer records false.
				userInterface.ShowMessageYesNo("_test", tournament.tournamentMatches[tournament.tournamentMatchPosition].firstPlayer.playerId + " vs " + tournament.tournamentMatches[tournament.tournamentMatchPosition].secondPlayer.playerId,
					() => 
					{
						// The match is looked up by tournamentMatchPosition when the answer
						// arrives, not when the button was pressed.
						tournament.UpdateMatchResult(tournament.tournamentMatches[tournament.tournamentMatchPosition], true);
						tournament.UpdateStatus();
					}, 
					() => 
					{
						tournament.UpdateMatchResult(tournament.tournamentMatches[tournament.tournamentMatchPosition], false);
						tournament.UpdateStatus();
					}
				);
			}
		}
		else
		{
			// GUI.enabled is turned back on right after so the following controls stay clickable.
			GUI.enabled = false;
			GUI.Box(playNextMatchButton, "_Play nexy match");
			GUI.enabled = true;
		}

		if (tournament.IsNextRoundReady())
		{
			if (GUI.Button(nextRoundButton, "_next round"))
			{
				tournament.StartNextRound();
				tournament.UpdateStatus();
			}
		}
		else
		{
			GUI.enabled = false;
			GUI.Box(nextRoundButton, "_next round");
			GUI.enabled = true;
		}

		if (GUI.Button(backButton, string.Empty, userInterface.backToMainMenuButtonContent))
		{
			// Only the confirming answer stops the tournament and returns to the main menu.
			userInterface.ShowMessageYesNo("_test", "_are you sure you want to quit tournament?\n all progress will be lost",
				() => 
				{
					Game.Instance.tournament.StopTournament();
					userInterface.SetUIState(UIState.MainMenu);
				},
				null);
		}

		userInterface.UpdateInterface();
	}
}
