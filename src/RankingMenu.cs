/*
 * Draws a scrollable leaderboard of names and money, highlights the selected profile and eases the
 * view to its row. GridManager and Interface are fetched in Start and must be set before
 * UpdateWindowSizeChanged computes the rects and row height. FillScoresList then builds and sorts
 * the shared list and starts the auto-scroll. Update adds pointer drags to the scroll offset,
 * LateUpdate lets a running auto-scroll override it, and OnGUI draws the rows from the list and
 * offset.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankingMenu : Singleton<RankingMenu>
{
	public GUIStyle playerStyle, otherStyle, scoreStyle;

	#region Private variables
	private Vector2 rankingListPosition = Vector2.zero;
	private Rect titleLabel, backButton, rankingList, rankingListView;
	private Animation autoScrollToPlayer = new Animation();
	private List<KeyValuePair<string, int>> playerScoresList = new List<KeyValuePair<string, int>>();
	private float positionHeight;
	private int playerPositionOnTheList;
	private GridManager gridManager;
	private Interface userInterface;
	#endregion

	public void UpdateWindowSizeChanged(ScreenOrientation screenOrientation)
	{
		titleLabel = gridManager.CalculateRect(10, 3, 0, 2.5f, HorizontalAlignment.Center, VerticalAlignment.Top);
		backButton = gridManager.CalculateRect(2, 2, 0, -2f, HorizontalAlignment.Center, VerticalAlignment.Bottom);
		rankingList = gridManager.CalculateRect(gridManager.CalculateHorizontalFill(2f,2f), gridManager.CalculateVerticalFill(4f,5f), 0, 0,
			HorizontalAlignment.Center, VerticalAlignment.Center);
		// One row is two screen units tall; FillScoresList uses it for the scroll target, so
		// calling that first gives a target of 0.
		positionHeight = gridManager.screenUnit * 2;
	}
		
	public void FillScoresList()
	{
		playerScoresList.Clear();

		for (int i = 0; i < 64; i++)
		{
			playerScoresList.Add(new KeyValuePair<string, int>("TestName", Random.Range(1000, 10000)));
		}

		for (int i = 0; i < Constants.PlayerData.maxPlayerProfiles; i++)
		{
			PlayerData player = Game.Instance.playerProfiles.GetPlayerProfile(i);
			playerScoresList.Add(new KeyValuePair<string, int>(player.playerName, player.money));
		}

		// Comparing the second against the first sorts scores from highest to lowest.
		playerScoresList.Sort((first, second) => second.Value.CompareTo(first.Value));

		// Takes the first entry whose name matches the selected profile, so with duplicate names
		// the higher score wins; -1 means no row is highlighted and no scroll starts. Example:
		// index 5 with rows 40 px tall scrolls to 200.
		playerPositionOnTheList = playerScoresList.FindIndex(item => item.Key == Game.Instance.playerProfiles.GetSelectedProfile().playerName);
		// Stopped first so an earlier scroll does not keep running when the player is no longer
		// found.
		autoScrollToPlayer.Stop();
		if (playerPositionOnTheList != -1)
			autoScrollToPlayer.Start(1f, playerPositionOnTheList * positionHeight, 1, LoopPass.Once, Interpolation.Smoothstep);
	}

	private void Update()
	{
		if (Controller.Instance.pointerHold && rankingList.Contains(userInterface.GetScreenPointerPosition()))
			rankingListPosition.y += Controller.Instance.pointerDelta.y * 1f;
	}

	private void Start()
	{
		gridManager = GridManager.Instance;
		userInterface = Interface.Instance;
	}
	
	private void LateUpdate()
	{
		// Runs after Update, so while the scroll is active it overrides drag input every frame.
		if (autoScrollToPlayer.IsActive())
		{
			autoScrollToPlayer.Update(Time.deltaTime);
			rankingListPosition.y = autoScrollToPlayer.GetTransform();
		}
	}

	private void OnGUI()
	{
		userInterface.DrawMenuTemplate();
		GUI.Label(titleLabel, "Ranking", userInterface.titleStyle);

		float contentHeight;
		// Content is at least as tall as the visible area; for example, 70 rows of 40 px give
		// 2800.
		if (playerScoresList.Count * positionHeight > rankingList.height)
			contentHeight = playerScoresList.Count * positionHeight;
		else
			contentHeight = rankingList.height;
		rankingListView = new Rect(0, 0, rankingList.width - gridManager.scrollSliderWidth, contentHeight);
		rankingListPosition = GUI.BeginScrollView(rankingList, rankingListPosition, rankingListView, false, false);

		float yposition = 0;
		for (int index = 0; index < playerScoresList.Count; index++)
		{
			var score = playerScoresList[index];
			if (index == playerPositionOnTheList)
			{
				// The name gets the row width minus a score box three row-heights wide on the
				// right.
				GUI.Label(new Rect(0, yposition, rankingListView.width - 3 * positionHeight, positionHeight), score.Key, playerStyle);
				GUI.Box(new Rect(rankingListView.width - 3 * positionHeight, yposition, 3 * positionHeight, positionHeight), Constants.Monetization.FormatMoney(score.Value, true), scoreStyle);
			}
			else
			{
				// Other rows are dimmed and made semi-transparent; the color is reset to white so
				// controls drawn after the loop are not tinted.
				GUI.color = new Color(0.75f, 0.75f, 0.75f, 0.75f);
				GUI.Label(new Rect(0, yposition, rankingListView.width - 3 * positionHeight, positionHeight), score.Key, otherStyle);
				GUI.Box(new Rect(rankingListView.width - 3 * positionHeight, yposition, 3 * positionHeight, positionHeight), Constants.Monetization.FormatMoney(score.Value, true), scoreStyle);
				GUI.color = Color.white;
			}

			yposition += positionHeight;
		}
		GUI.EndScrollView();

		if (GUI.Button(backButton, string.Empty, userInterface.backToMainMenuButtonContent))
			userInterface.SetUIState(UIState.MainMenu);

		userInterface.UpdateInterface();
	}
}
