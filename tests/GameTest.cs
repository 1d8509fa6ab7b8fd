using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The game keeps its objects in static singletons, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the program as the README does (the scene of example/, settings in a file of the test's own) and runs the intro.
public abstract class GameTest : IDisposable
{
    protected readonly string prefsPath = Path.Combine(Path.GetTempPath(), "eightball-" + Guid.NewGuid().ToString("N") + ".txt");
    protected readonly List<string> log = new List<string>();
    protected Scene scene;

    protected GameTest()
    {
        Start();
    }

    protected void Start()
    {
        PlayerPrefs.path = prefsPath;
        scene = Scene.Build();
        Engine.log = log.Add;
        scene.Run(Scene.introLenght + 0.5f);
    }

    // Quits as the program does, then starts it again over the same saved file.
    protected void Restart()
    {
        Application.Quit();
        Start();
    }

    public void Dispose()
    {
        File.Delete(prefsPath);
    }

    protected static Game game => Game.Instance;

    protected static UIState uiState => Interface.Instance.uiState;

    // From the main menu through quick shot to London; another mode is set before the level is picked.
    protected void StartGame(GameMode mode = GameMode.Quickshot)
    {
        scene.ClickOn("buttonQuick");
        game.gameMode = mode;
        scene.Run(0.5f);
        scene.ClickOn("London");
        scene.Run(0.5f);
    }

    // Leaves only the given balls on the table, at the given (x, z).
    protected static void Place(params (int id, float x, float z)[] balls)
    {
        foreach (Ball b in game.balls)
        {
            b.isActive = false;
            b.isVisible = false;
        }
        foreach (var (id, x, z) in balls)
        {
            game.balls[id].isActive = true;
            game.balls[id].isVisible = true;
            game.balls[id].position = new Vector3(x, Constants.Table.Positions.height, z);
        }
    }

    // Frames until no ball moves and no shot is on its way, then one more for the rules.
    protected void RunUntilRest(float limit = 60f)
    {
        scene.Run(0.1f);
        for (float t = 0; t < limit && (game.balls.Any(b => b.isVisible && b.IsMoving()) || Cue.Instance.cueShotAnimation.IsActive()); t += Time.deltaTime)
            Engine.RunFrame();
        scene.Run(0.1f);
    }

    // Holds the shot square for the given seconds, lets go and waits until the balls stop.
    protected void Shoot(float holdSeconds)
    {
        Rect square = GridManager.Instance.shotButton;
        scene.Down(square.x + square.width / 2f, square.y + square.height / 2f);
        scene.Run(holdSeconds);
        scene.Up();
    }
}
