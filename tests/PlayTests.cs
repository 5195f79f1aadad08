/*
 * Covers the start menu and the core play loop: dealing a level, clearing a group, the idle hint
 * and the win popup. Boards are repainted with Board.Paint into patterns whose possible moves are
 * known in advance, so the result of each tap can be predicted.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 1 to 5: the start, a new game, clearing groups, the hint and the win popup.</summary>
public class PlayTests
{
    [Fact]
    public void StartShowsTheMenuTheWelcomeGiftAndPlaysTheMusic()
    {
        Game.Start();
        // A fresh save shows 0 diamonds, last level 0 and no continue button. Under sdkSwitch 1
        // the welcome offer is gift 1, and under 0 it is gift 5.
        Assert.Equal("3_0", Game.Item("MainMenuPanel", "diamond"));
        Assert.Equal("2_0", Game.Item("MainMenuPanel", "lastlevel"));
        Assert.Null(Game.Item("MainMenuPanel", "btn_loadgame"));
        Assert.Equal("shown", Game.Item("GiftPopup", "gift1"));
        Assert.True(AudioManager.bgm.isPlaying);
        Assert.Equal("bgm", AudioManager.bgm.clip.name);

        Game.Start(sdkSwitch: 0);
        Assert.Null(Game.Item("GiftPopup", "gift1"));
        Assert.Equal("shown", Game.Item("GiftPopup", "gift5"));
    }

    [Fact]
    public void NewGameDropsInTheLevelsColoursAndOpensTapsWhenTheLastCubeLands()
    {
        var gameManager = Game.Start();
        GameScene.Click("GiftPopup", "Close");
        GameScene.Click("MainMenuPanel", "NewGame");
        PlayerLoop.Run(0.5f);
        // Half a second after New Game the cubes are still dropping, so taps are not yet open.
        Assert.True(GameManager.cubeIsMoving);
        Game.WaitForTaps();

        var status = gameManager.GetGameStatus();
        Assert.Equal((1, 1000, 0), (status.currentLevel, status.targetScore, status.currentScore));
        // The 1000 target in the target font, written as "4_" before each digit.
        Assert.Equal("4_14_04_04_0", Game.Item("MainGamePanel", "target"));
        Assert.Equal(100, Board.Cubes.Count);
        for (int colour = 1; colour <= 5; colour++)
        {
            Assert.Equal(gameManager.originalCubeColorList[colour - 1], Board.Cubes.Count(c => c.color == colour));
        }
        PlayerLoop.Run(0.1f);
        Assert.All(Board.Cubes, c => Assert.Equal(new Vector3(70 * c.column, 70 * c.row), c.transform.localPosition));
    }

    [Fact]
    public void AGroupGoesForItsScoreAndTheBoardFallsAndClosesUp()
    {
        // Column 1 holds colours 1 to 4 and never 5, so the column 0 group stays exactly 10.
        var gameManager = Game.NewGame();
        // Column 0 all of colour 5, the rest with no two alike side by side: a group of 10.
        Board.Paint((row, column) => column == 0 ? 5 : 1 + (row + 2 * column) % 4);
        // A cube with no same-coloured neighbour is not cleared and adds nothing to the score.
        GameScene.Tap(0, 5);
        PlayerLoop.Run(1f);
        Assert.Equal((100, 0), (Board.Cubes.Count, gameManager.GetGameStatus().currentScore));

        GameScene.Tap(3, 0);
        PlayerLoop.Run(0.1f);
        Assert.Equal("10", Game.Item("BonusPopup", "count"));
        Assert.NotNull(GameObject.Find("Effect_Lightning"));
        Game.WaitForTaps();
        PlayerLoop.Run(1.5f);

        // Ten removals score 5 × 10 × 10, doubled, which matches the doubled form Tools.CalcScore
        // gives: 1000.
        Assert.Equal(2 * 5 * 10 * 10, gameManager.GetGameStatus().currentScore);
        Assert.Equal(90, Board.Cubes.Count);
        // No gaps remain: every cube above row 0 has one below it, and the emptied column 0 is
        // closed up, leaving columns 0 to 8.
        Assert.All(Board.Cubes, c => Assert.True(c.row == 0 || Board.At(c.row - 1, c.column) != null));
        Assert.Equal(Enumerable.Range(0, 9), Board.Cubes.Select(c => c.column).Distinct().OrderBy(c => c));
        Assert.All(Board.Cubes, c => Assert.Equal(new Vector3(70 * c.column, 70 * c.row), c.transform.localPosition));
    }

    [Fact]
    public void AfterFourIdleSecondsTheLargestGroupPulsesUntilTheNextMove()
    {
        Game.NewGame();
        // Row 0 holds a run of three colour-5 cubes and row 9 a colour-4 pair. Everything else is
        // striped so it has no match, which makes the run of three the largest group.
        Board.Paint((row, column) => row == 0 && column < 3 ? 5 : row == 9 && column < 2 ? 4 : 1 + (row + 2 * column) % 4);
        PlayerLoop.Run(4.1f);
        var pulsing = Board.Cubes.Where(c => c.cubeBg.GetComponent<TweenScale>() is TweenScale ts && ts.enabled).ToList();
        Assert.Equal(new[] { 0, 1, 2 }, pulsing.Select(c => c.column).OrderBy(c => c));
        Assert.All(pulsing, c => Assert.Equal(UITweener.Style.PingPong, c.cubeBg.GetComponent<TweenScale>().style));

        // Any move stops the hint and removes the scale tweens.
        GameScene.Tap(9, 0);
        PlayerLoop.Run(0.1f);
        Assert.All(pulsing, c => Assert.True(c.cubeBg.GetComponent<TweenScale>() == null));
    }

    [Fact]
    public void TheWinPopupShowsOnceALevelWhenTheTargetIsMet()
    {
        var gameManager = Game.NewGame();
        // 990 stays below the 1000 target. The next 10 reach it and open the popup, and further
        // points open no second one.
        gameManager.GetGameStatus().AddScore(990);
        Assert.Null(GameObject.Find("WinPopup"));
        gameManager.GetGameStatus().AddScore(10);
        var winPopup = GameObject.Find("WinPopup");
        Assert.NotNull(winPopup);
        gameManager.GetGameStatus().AddScore(10);
        PlayerLoop.Run(0.5f);
        Assert.Single(GameObject.Find("UISpawnPool").transform.GetComponentsInChildren<WinPopup>());
    }
}
