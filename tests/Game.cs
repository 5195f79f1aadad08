using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Starts the game as the example does: the scene stand-in, then frames of the player loop.
/// </summary>
public static class Game
{
    static Game()
    {
        Environment.SetEnvironmentVariable("GAME_PREFS", Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId + ".prefs"));
    }

    /// <summary>
    /// A new run: the game's statics as at program start, the activity's switch set, the save
    /// wiped unless kept, the inspector set, then the first frames.
    /// </summary>
    public static GameManager Start(int sdkSwitch = 1, bool keepSave = false, Action<GameManager> inspector = null)
    {
        GameManager.firstOpen = true;
        GameManager.giftPopupIsOpen = false;
        GameManager.giftPopupTimer = 0;
        GameManager.isGaming = GameManager.gameOver = GameManager.cubeIsMoving = false;
        GameActivity.sdkSwitch = sdkSwitch;
        GameActivity.paid = false;
        GameScene.Build();
        if (!keepSave)
        {
            PlayerPrefs.DeleteAll();
        }
        var gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        inspector?.Invoke(gameManager);
        PlayerLoop.Run(0.5f);
        return gameManager;
    }

    /// <summary>Closes the welcome gift, starts a new game and waits until the last cube lands.</summary>
    public static GameManager NewGame(int sdkSwitch = 1, Action<GameManager> inspector = null)
    {
        var gameManager = Start(sdkSwitch, false, inspector);
        GameScene.Click("GiftPopup", "Close");
        GameScene.Click("MainMenuPanel", "NewGame");
        WaitForTaps();
        return gameManager;
    }

    /// <summary>What the panel's item shows: its value, "shown", or null while hidden.</summary>
    public static string Item(string panel, string key)
    {
        var item = GameObject.Find(panel).GetComponent<UIManagerBase>()[key];
        return item.target.gameObject.activeInHierarchy ? (item.name == null ? "shown" : item.Get().ToString()) : null;
    }

    /// <summary>Runs frames until taps are open again (at most 20 s).</summary>
    public static void WaitForTaps()
    {
        PlayerLoop.Run(0.3f);
        for (int i = 0; i < 1000 && GameManager.cubeIsMoving; i++)
        {
            PlayerLoop.Frame();
        }
        Assert.False(GameManager.cubeIsMoving);
        Assert.Empty(PlayerLoop.errors);
    }
}

/// <summary>The board as the player sees it.</summary>
public static class Board
{
    public static System.Collections.Generic.List<Cube> Cubes
    {
        get { return GameManager.Instance.GetCubeManager().AllCubeList; }
    }

    public static Cube At(int row, int column)
    {
        return Cubes.Find(c => c.row == row && c.column == column);
    }

    /// <summary>Gives every cube the colour that the pattern gives its cell, as item 2 does.</summary>
    public static void Paint(Func<int, int, int> colour)
    {
        foreach (var cube in Cubes)
        {
            cube.SwitchColor(colour(cube.row, cube.column));
        }
    }

    /// <summary>
    /// Paints a full board so that no two side by side share a colour but the pair at the top left,
    /// and clears that pair: no move is left, so the game is over.
    /// </summary>
    public static void ClearTheLastPair()
    {
        Paint((row, column) => row == 9 && column < 2 ? 3 : 1 + (row + 2 * column) % 5);
        GameScene.Tap(9, 0);
        PlayerLoop.Run(1.2f);
        Assert.True(GameManager.gameOver);
    }

    /// <summary>A cell whose cube has a neighbour of its colour, or null.</summary>
    public static (int row, int column)? FindMove()
    {
        foreach (var cube in Cubes)
        {
            if (Cubes.Exists(c => c.color == cube.color && Math.Abs(c.row - cube.row) + Math.Abs(c.column - cube.column) == 1))
            {
                return (cube.row, cube.column);
            }
        }
        return null;
    }
}
