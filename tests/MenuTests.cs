/*
 * Drives the menu screens with simulated clicks, key presses and on-screen keyboard presses, then
 * checks the UI state, the selected profile's data and the GUI records in Engine.drawn, filtered
 * by kind, style, text or texture. The helpers at the top wrap the common gestures. Open clicks a
 * control and lets half a second of game time pass. FocusRow and Rename chain the two-tap row
 * selection with the keyboard. Several tests rely on the starting profiles, whose first slot is
 * named "You" with no money.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// A property, so each read asks the profiles again and sees the current selection, even after
    /// a reset replaces the profile object.
    /// </summary>
    static PlayerData selected => game.playerProfiles.GetSelectedProfile();

    void Open(string textOrStyle)
    {
        scene.ClickOn(textOrStyle);
        // The half second of frames lets the new screen draw before later queries read
        // Engine.drawn.
        scene.Run(0.5f);
    }

    /// <summary>
    /// Clicks at fraction fx across the rect and halfway down it. For a rect at x 100 with width
    /// 200, fx 0.25 clicks at x 150, as the slider clicks below do.
    /// </summary>
    void ClickIn(Rect r, float fx = 0.5f) => scene.Click(r.x + r.width * fx, r.y + r.height / 2f);

    void Escape()
    {
        scene.Key(KeyCode.Escape);
        scene.Run(0.5f);
    }

    /// <summary>
    /// LINQ Last returns the most recent matching record and throws if none matched, so a missing
    /// control fails the test at once.
    /// </summary>
    static GUIRecord Last(System.Func<GUIRecord, bool> match) => Engine.drawn.Last(match);

    /// <summary>
    /// Both row styles are taken so the selected row keeps its place. The tests treat the index
    /// into this array as the profile slot id.
    /// </summary>
    static GUIRecord[] ProfileRows() =>
        Engine.drawn.Where(r => r.kind == "box" && (r.style == "profileStyle" || r.style == "selectedProfileStyle")).ToArray();

    /// <summary>
    /// First throws unless a Text named "Text" is active, so this is valid only while the keyboard
    /// is open.
    /// </summary>
    static Text KeyboardText => Scene.ActiveUI<Text>().First(t => t.name == "Text");

    // On the profiles screen: a tap selects the row, a tap on the selected row shows its buttons.
    void FocusRow(int row)
    {
        // Rows are looked up fresh because a tap changes the selected row's style and so its
        // record.
        Rect r = ProfileRows()[row].rect;
        if (game.playerProfiles.GetSelectedProfileId() != row)
            ClickIn(r);
        ClickIn(r);
    }

    void Rename(int row, string name)
    {
        FocusRow(row);
        scene.ClickOn("editProfileStyle");
        // Clears the text the keyboard opens with, one Backspace at a time, until the Text is
        // empty.
        while (KeyboardText.text.Length > 0)
            scene.Press("Backspace");
        foreach (char c in name)
            Assert.True(scene.Press(c.ToString()));
        Assert.True(scene.Press("Apply"));
    }

    [Fact]
    public void TappingAProfileSelectsItAndItsNewNameFromTheKeyboardShowsOnTheMainMenu()
    {
        Open("buttonProfile");
        // The record is kept from before the taps; its rect is reused after the row's style
        // changes.
        GUIRecord row = ProfileRows()[2];

        ClickIn(row.rect);
        Assert.Equal(2, game.playerProfiles.GetSelectedProfileId());
        Assert.Equal("selectedProfileStyle", ProfileRows()[2].style);
        // The first tap only selects the row; the row's buttons appear on the second tap.
        Assert.Null(Scene.Find("editProfileStyle"));

        ClickIn(row.rect);
        // The buttons start at the row's right edge and together span three row heights. For a row
        // ending at x 600 with height 50, delete ends at 750.
        Assert.Equal(row.rect.xMax, Scene.Find("newProfileStyle").rect.x);
        Assert.Equal(row.rect.xMax + 3 * row.rect.height, Scene.Find("deleteProfileStyle").rect.xMax);
        scene.ClickOn("editProfileStyle");
        foreach (string key in new[] { "B", "O", "B" })
            Assert.True(scene.Press(key));
        Assert.True(scene.Press("Apply"));
        Open("backToMainMenuButtonContent");

        Assert.Equal("BOB", Scene.Find("playerNameStyle").text);
        // Only the tapped slot 2 was renamed; slot 0 keeps its starting name.
        Assert.Equal("You", game.playerProfiles.GetPlayerProfile(0).playerName);
    }

    [Fact]
    public void AnEmptiedNameCannotBeAppliedAndBackKeepsTheOldName()
    {
        Open("buttonProfile");
        FocusRow(0);
        scene.ClickOn("editProfileStyle");
        // Kept so that its interactable flag can be read while the text changes.
        Button apply = Scene.ActiveUI<Button>().First(b => b.name == "Apply");

        scene.Press("A");
        scene.Press("B");
        scene.Press("Backspace");
        // After A, B and one Backspace, "A" is left, so Apply is still enabled.
        Assert.True(apply.interactable);
        scene.Press("Backspace");
        Assert.Equal("", KeyboardText.text);
        Assert.False(scene.Press("Apply"));
        // Back closes the keyboard without applying, so the old name must survive.
        Assert.True(scene.Press("Back"));
        Open("backToMainMenuButtonContent");

        Assert.Equal("You", selected.playerName);
        Assert.Equal("You", Scene.Find("playerNameStyle").text);
    }

    [Fact]
    public void ResettingAProfileAsksFirstNoKeepsItAndYesMakesItFresh()
    {
        Open("buttonProfile");
        Rename(0, "ANN");
        // Set directly on the profile so that a reset has money, a level and an achievement to
        // clear.
        selected.money = 500;
        selected.highLevel = 2;
        selected.achievements.Add(Constants.Achievements.AchievementId.Achievement3);

        FocusRow(0);
        scene.ClickOn("deleteProfileStyle");
        Assert.Equal("Warning!", Scene.Find("window").text);
        scene.ClickOn("noButton");
        Assert.Equal(("ANN", 500), (selected.playerName, selected.money));
        // After No, the row label still reads the renamed name.
        Assert.Equal("ANN", ProfileRows()[0].text);

        FocusRow(0);
        scene.ClickOn("deleteProfileStyle");
        scene.ClickOn("yesButton");
        Assert.True(scene.Press("Back"));   // straight into the keyboard for a new name

        // Read from slot 0 again, because a reset may leave selected pointing at a new object.
        PlayerData fresh = game.playerProfiles.GetPlayerProfile(0);
        Assert.Equal(("You", 0, 0), (fresh.playerName, fresh.money, fresh.highLevel));
        Assert.Empty(fresh.achievements);
        Assert.Equal("You", ProfileRows()[0].text);
    }

    [Fact]
    public void AnAbandonedEditDoesNotFollowIntoALaterRenameOfAnotherSlot()
    {
        Open("buttonProfile");
        // Each rename below must land in its own slot, whatever edit target a cancelled reset or
        // an escaped keyboard left behind.
        Rename(0, "ANN");

        // No to the reset question.
        FocusRow(0);
        scene.ClickOn("deleteProfileStyle");
        scene.ClickOn("noButton");
        Rename(1, "BEN");
        Assert.Equal("ANN", game.playerProfiles.GetPlayerProfile(0).playerName);

        // The back key while typing.
        FocusRow(2);
        scene.ClickOn("editProfileStyle");
        Escape();
        // Escape on the keyboard returned to the main menu, so the profile screen is opened again.
        Open("buttonProfile");
        Rename(3, "CID");
        // Slot 2 was only opened for editing and keeps "You".
        Assert.Equal(new[] { "ANN", "BEN", "You", "CID" }, Enumerable.Range(0, 4).Select(i => game.playerProfiles.GetPlayerProfile(i).playerName));
    }

    [Fact]
    public void SettingsApplyAtOnceAreSavedOnBackAndComeBackAfterARestart()
    {
        Open("buttonSettings");
        GUIRecord[] sliders = Engine.drawn.Where(r => r.kind == "slider").ToArray();
        GUIRecord[] toggles = Engine.drawn.Where(r => r.kind == "toggle").ToArray();

        // The arrow slider runs from 0 to 1.5, so a click a quarter across gives 0.25 × 1.5 =
        // 0.375, the scale checked below.
        ClickIn(sliders[0].rect, 0.25f);   // assist arrow 0 .. 1.5
        ClickIn(toggles[0].rect);          // ball numbers on
        ClickIn(toggles[1].rect);          // high details off
        ClickIn(sliders[1].rect, 0.5f);    // sounds
        ClickIn(sliders[2].rect, 0.25f);   // music
        // One more short run so that the last slider change reaches the objects.
        scene.Run(0.1f);

        void AssertApplied()
        {
            Assert.Equal(0.375f, AssistArrow.Instance.transform.localScale.x, 3);
            // Skip(1) leaves out ball 0, the cue ball, which has no number to show.
            Assert.All(game.ballObjects.Skip(1), b => Assert.True(b.transform.Find(Constants.Tags.ballNumber).gameObject.activeSelf));
            Assert.False(game.gameSettings.highDetails);
            Assert.Equal(0.5f, Audio.Instance.soundVolume, 3);
            Assert.Equal(0.25f, scene.gameObject.GetComponent<AudioSource>().volume, 3);
        }
        AssertApplied();
        // Changes take effect at once, but nothing is written to PlayerPrefs while the screen is
        // open.
        Assert.False(PlayerPrefs.HasKey("MusicVolume"));

        Open("backToMainMenuButtonContent");
        Assert.Equal(UIState.MainMenu, uiState);
        Assert.Equal(0.25f, PlayerPrefs.GetFloat("MusicVolume"), 3);
        Assert.Equal(0.375f, PlayerPrefs.GetFloat("assistArrow"), 3);

        // After a restart the values come back from PlayerPrefs, so the same checks must pass
        // again.
        Restart();
        AssertApplied();
    }

    [Fact]
    public void AchievementsShowTheProfilesUnlockedOnesFullAndTheRestGreyed()
    {
        // Added before the screen opens, so the screen builds its list with it unlocked.
        selected.achievements.Add(Constants.Achievements.AchievementId.AchiDidSomethingFancy);
        Open("buttonAchievements");

        GUIRecord unlockedIcon = Last(r => r.texture == "p2zielony");
        Assert.True(Scene.Find("Achi did something fancy").enabled);
        Assert.True(unlockedIcon.enabled);
        // The unlocked icon is drawn at full alpha, the locked one below at 0.5 and disabled.
        Assert.Equal(1f, unlockedIcon.color.a);

        GUIRecord lockedIcon = Last(r => r.texture == "p1zielony");
        Assert.False(Scene.Find("AchiWonThreeGamesInARow").enabled);
        Assert.False(lockedIcon.enabled);
        Assert.Equal(0.5f, lockedIcon.color.a);
    }

    [Fact]
    public void CreditsTextScrollsInItsListAndBackReturnsToTheMainMenu()
    {
        Open("buttonCredits");
        GUIRecord text = Last(r => r.kind == "label" && r.text.StartsWith("Lorem ipsum"));
        Assert.EndsWith("egestas.", text.text);
        Assert.Equal("creditsTextStyle", text.style);
        // The label is taller than the screen, so it can only be read by scrolling.
        Assert.True(text.rect.height > Screen.height);

        float x = text.rect.x + 100, y = text.rect.y;
        // A drag from y+300 up to y+100 moves the text up 200 pixels, one to one, so its new top
        // is y − 200.
        scene.Down(x, y + 300);
        scene.Move(x, y + 100);
        scene.Up();
        // Looked up again by text because each frame draws new records.
        Assert.Equal(y - 200, Last(r => r.text == text.text).rect.y);

        Open("backToMainMenuButtonContent");
        Assert.Equal(UIState.MainMenu, uiState);
    }

    [Fact]
    public void BuyingCashAsksFirstAndOnlyYesAddsThePacksMoney()
    {
        Open("buttonCash");
        // The pack is found by the start of its label, its money formatted as FormatMoney formats
        // it.
        Rect pack = Last(r => r.kind == "button" && r.text != null && r.text.StartsWith("$ 3,000 - ")).rect;

        ClickIn(pack);
        Assert.True(Interface.Instance.messageBox.IsVisible());
        scene.ClickOn("noButton");
        Assert.False(Interface.Instance.messageBox.IsVisible());
        // No closes the box and leaves the money untouched.
        Assert.Equal(0, selected.money);

        ClickIn(pack);
        scene.ClickOn("yesButton");
        Assert.Equal(3000, selected.money);
        scene.ClickOn("yesButton");   // the congratulations box has one button
        Assert.False(Interface.Instance.messageBox.IsVisible());

        Open("backToMainMenuButtonContent");
        // The main menu shows the money grouped, without the dollar sign.
        Assert.Equal("3,000", Scene.Find("cashStyle").text);
    }

    [Fact]
    public void RankingListsScoresHighToLowAndScrollsToTheSelectedProfilesHighlightedRow()
    {
        selected.money = 500;                                   // under every other score but the empty profiles' 0
        Open("buttonRanking");
        // An extra second lets the list scroll to the selected profile's row.
        scene.Run(1f);

        // Drops the "$ " prefix and parses the grouped number: "$ 1,234" gives 1234.
        int Money(GUIRecord r) => int.Parse(r.text.Substring(2), NumberStyles.AllowThousands, CultureInfo.InvariantCulture);
        GUIRecord[] rows = Engine.drawn.Where(r => r.style == "playerStyle" || r.style == "otherStyle").ToArray();
        GUIRecord[] boxes = Engine.drawn.Where(r => r.style == "scoreStyle").ToArray();
        // Rows are in drawing order, so the first is the topmost in view.
        Assert.Equal("playerStyle", rows[0].style);            // its row is the first one in view
        Assert.Equal(1, rows.Count(r => r.style == "playerStyle"));
        Assert.Equal("$ 500", boxes[0].text);
        // Rows other than the player's are drawn at 0.75 alpha.
        Assert.All(rows.Skip(1), r => Assert.Equal(0.75f, r.color.a));

        // Dragged back up, the higher scores above it come into view, still in order.
        Rect row = rows[0].rect;
        // Dragging down 300 pixels scrolls the list back toward its top.
        scene.Down(row.x + 100, row.y + 10);
        scene.Move(row.x + 100, row.y + 310);
        scene.Up();
        int[] money = Engine.drawn.Where(r => r.style == "scoreStyle").Select(Money).ToArray();
        Assert.True(money.Length > 4 && money.First() >= 1000);
        // The sequence must equal its own descending sort, so it is ordered high to low.
        Assert.Equal(money.OrderByDescending(m => m), money);
        Assert.Contains(500, money);
    }

    [Fact]
    public void OnlyLevelsUpToTheProfilesHighLevelStartAGame()
    {
        // With highLevel 1, London and Edinburgh are playable and Cardiff is drawn as a disabled
        // box.
        selected.highLevel = 1;
        Open("buttonQuick");
        Assert.True(Scene.Find("London").enabled && Scene.Find("Edinburgh").enabled);
        GUIRecord cardiff = Scene.Find("Cardiff");
        Assert.Equal(("box", false), (cardiff.kind, cardiff.enabled));

        Open("Cardiff");
        Assert.Equal(UIState.LevelMenu, uiState);
        // A click on the locked level neither changes the screen nor loads a scene.
        Assert.Null(Application.loadedLevelName);

        Open("Edinburgh");
        Assert.Equal(UIState.GameMenu, uiState);
        Assert.Equal(Constants.Levels.LevelId.Scotland_Edinburgh, game.currentLevel);
        // The playable level switches to the game and loads its scene.
        Assert.Equal("ScotlandEdinburgh", Application.loadedLevelName);
    }

    [Fact]
    public void TournamentOfThePickedSizeIsPlayedRoundByRoundAndQuittingAsksFirst()
    {
        Tournament t = game.tournament;
        // Goes straight to the size picker instead of clicking through the menus.
        Interface.Instance.SetUIState(UIState.TournamentSelectMenu);
        scene.Run(0.5f);
        scene.ClickOn("Players_8");
        // The later pick wins: 16 players make 8 first-round matches.
        scene.ClickOn("Players_16");
        Open("_Start tournament");
        Assert.Equal(UIState.TournamentTreeMenu, uiState);
        // Play stays disabled until a round has been drawn.
        Assert.False(Scene.Find("_Play nexy match").enabled);

        scene.ClickOn("_next round");
        Assert.Equal(8, t.tournamentMatches.Count);

        // The box names the match; No gives it to the second player, Yes to the first.
        TournamentMatch first = t.tournamentMatches[t.tournamentMatchPosition];
        Assert.True(first.secondPlayer.isUserControlled);
        scene.ClickOn("_Play nexy match");
        Assert.NotNull(Scene.Find(first.firstPlayer.playerId + " vs " + first.secondPlayer.playerId));
        scene.ClickOn("noButton");
        // After No, the first player is out and the second stays in with rank 2.
        Assert.Equal((false, true, 2), (first.firstPlayer.active, first.secondPlayer.active, first.secondPlayer.rank));

        scene.ClickOn("_next round");
        // Eight winners make 4 matches in the next round.
        Assert.Equal(4, t.tournamentMatches.Count);
        TournamentMatch second = t.tournamentMatches[t.tournamentMatchPosition];
        scene.ClickOn("_Play nexy match");
        scene.ClickOn("yesButton");
        Assert.Equal((true, false, 3), (second.firstPlayer.active, second.secondPlayer.active, second.firstPlayer.rank));

        Open("backToMainMenuButtonContent");
        // No to the quit question keeps the tree.
        Open("noButton");
        Assert.Equal(UIState.TournamentTreeMenu, uiState);
        Open("backToMainMenuButtonContent");
        Open("yesButton");
        Assert.Equal(UIState.MainMenu, uiState);
        // Yes leaves the tournament, so no round is ready afterwards.
        Assert.False(t.IsNextRoundReady());
    }

    [Fact]
    public void BackKeyLeavesEachMenuScreenWhereItBelongs()
    {
        // Each main-menu screen must return to the main menu on Escape.
        foreach (string button in new[] { "buttonSettings", "buttonCash", "buttonRanking", "buttonProfile", "buttonAchievements", "buttonCredits", "buttonQuick" })
        {
            Open(button);
            Assert.NotEqual(UIState.MainMenu, uiState);
            Escape();
            Assert.Equal(UIState.MainMenu, uiState);
        }

        // Cash goes back to the level list it was opened from.
        Open("buttonQuick");
        Open("buttonCash");
        Escape();
        Assert.Equal(UIState.LevelMenu, uiState);

        // From the tree, Escape steps back to the size picker and then to the level list.
        Interface.Instance.SetUIState(UIState.TournamentTreeMenu);
        scene.Run(0.5f);
        Escape();
        Assert.Equal(UIState.TournamentSelectMenu, uiState);
        Escape();
        Assert.Equal(UIState.LevelMenu, uiState);
    }

    [Fact]
    public void AspectedTextureIsTheTexturesCentreAtTheScreensAspect()
    {
        // Each pixel holds its own column and row.
        static Texture2D Pattern(int w, int h)
        {
            // Each pixel is a Color whose red and green hold its column and row; Color keeps
            // values above 1.
            Texture2D t = new Texture2D(w, h);
            t.SetPixels(Enumerable.Range(0, w * h).Select(i => new Color(i % w, i / w, 0)).ToArray());
            return t;
        }

        // 1280x720 is 16:9: a square texture keeps its middle rows, a wide one its middle columns.
        Texture2D square = (Texture2D)Pattern(100, 100).getAspected();
        // 100 × 720 / 1280 = 56.25 rows, cut to 56. (100 − 56) / 2 = 22 rows are dropped below, so
        // the rows run 22 to 77.
        Assert.Equal((100, 56), (square.width, square.height));
        Color[] p = square.GetPixels(0, 0, 100, 56);
        Assert.Equal((new Color(0, 22, 0), new Color(99, 77, 0)), (p[0], p[p.Length - 1]));

        Texture2D wide = (Texture2D)Pattern(400, 100).getAspected();
        // 100 × 1280 / 720 = 177.8 columns, cut to 177. (400 − 177) / 2 = 111.5, so the columns
        // run 111 to 287.
        Assert.Equal((177, 100), (wide.width, wide.height));
        p = wide.GetPixels(0, 0, 177, 100);
        Assert.Equal((new Color(111, 0, 0), new Color(287, 99, 0)), (p[0], p[p.Length - 1]));
    }

    [Fact]
    public void MoneyIsShownWithThousandsGroupingAndZeroAsZero()
    {
        Assert.Equal("$ 0", Constants.Monetization.FormatMoney(0));
        // The false argument drops the "$ " prefix.
        Assert.Equal("0", Constants.Monetization.FormatMoney(0, false));
        Assert.Equal("$ 999", Constants.Monetization.FormatMoney(999));
        Assert.Equal("$ 1,234,567", Constants.Monetization.FormatMoney(1234567));
        Assert.Equal("1,000", Constants.Monetization.FormatMoney(1000, false));
    }

    [Fact]
    public void AnOpenMessageBoxTakesNoClicksOrTapsBehindIt()
    {
        Open("buttonCash");
        GUIRecord[] packs = Engine.drawn.Where(r => r.style == "styleButton").ToArray();
        // Opens the confirmation for the first pack; the clicks below land behind the box.
        ClickIn(packs[0].rect);
        Open("backToMainMenuButtonContent");
        ClickIn(packs[1].rect);
        Assert.Equal(UIState.CashMenu, uiState);
        // The box still asks about the first pack, 1000 for 0.99, so neither click behind it got
        // through.
        Assert.EndsWith(Constants.Monetization.FormatMoney(1000) + " for " + Constants.Monetization.FormatPrice(0.99M), Last(r => r.kind == "box").text);
        Open("noButton");
        Assert.Equal(0, selected.money);

        // The profile rows read their taps themselves; the reset question holds them too.
        Open("backToMainMenuButtonContent");
        Open("buttonProfile");
        FocusRow(0);
        scene.ClickOn("deleteProfileStyle");
        // Row 7 is tapped while the reset question is open; the selection must stay on slot 0.
        ClickIn(ProfileRows()[7].rect);
        Assert.Equal(0, game.playerProfiles.GetSelectedProfileId());
    }
}
