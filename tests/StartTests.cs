/*
 * Checks the state reached at launch, and that Escape on the main menu quits and writes the
 * settings and profiles to the preferences file.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void IntroEndsInTheMainMenuWithItsButtonsAndMusic()
    {
        Assert.Equal(UIState.MainMenu, uiState);
        Assert.NotNull(Scene.Find("buttonQuick"));
        Assert.NotNull(Scene.Find("You"));
        Assert.Contains("[audio] play mainMenuClip volume 0.40", log);
    }

    [Fact]
    public void EscapeOnTheMainMenuQuitsAndSavesSettingsAndProfiles()
    {
        scene.Key(KeyCode.Escape);

        Assert.True(Engine.quit);
        // The file is read after quitting, so both keys must have been written by then.
        string saved = File.ReadAllText(prefsPath);
        Assert.Contains("MusicVolume", saved);
        Assert.Contains(Constants.GameStorage.playerProfilesData, saved);
    }
}
