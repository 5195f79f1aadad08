/*
 * Checks the menus and saving around play: pause settings, continuing from the menu, gift offers
 * under each sdkSwitch, ads, saving on quit and on Escape, the inspector fields and the language
 * list. Tests that need a save to carry into the next run call Game.Start with keepSave, because
 * the default start deletes PlayerPrefs. Boards are compared as text built by Cells, so two boards
 * match only when every cell has the same colour. Offers react to the static
 * GameActivity.sdkSwitch and paid flags, which Game.Start resets each time.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 10 to 17: pause, continue, gifts, ads, saving, the inspector, language and exit.</summary>
public class MenuAndSaveTests
{
    /// <summary>
    /// Orders cubes by row × 10 + column, which is unique on a 10-wide board, and writes each as
    /// "row,column:colour". Two boards therefore give the same string whatever order the list holds
    /// them in.
    /// </summary>
    private static string Cells()
    {
        return string.Join(" ", Board.Cubes.OrderBy(c => c.row * 10 + c.column).Select(c => c.row + "," + c.column + ":" + c.color));
    }

    [Fact]
    public void PauseSwitchesSoundAndMusicAndCloses()
    {
        var gameManager = Game.NewGame();
        GameScene.Click("MainGamePanel", "Pause");
        Assert.Equal(("fxon", "musicon"), (Game.Item("PausePopup", "sound"), Game.Item("PausePopup", "music")));
        // Each ChangeSetting click flips one setting. Sound off sets the click source's volume to
        // 0, and music off mutes the background music.
        GameScene.Click("PausePopup", "ChangeSetting", "sound");
        GameScene.Click("PausePopup", "ChangeSetting", "music");
        Assert.Equal(("fxoff", "musicoff"), (Game.Item("PausePopup", "sound"), Game.Item("PausePopup", "music")));
        Assert.False(gameManager.GetGameData().sound);
        Assert.Equal(0f, GameObject.Find("ui_click").GetComponent<AudioSource>().volume);
        Assert.True(AudioManager.bgm.mute);

        // Closing the pause popup removes it and play resumes.
        GameScene.Click("PausePopup", "Close");
        PlayerLoop.Run(0.1f);
        Assert.Null(GameObject.Find("PausePopup"));
        Assert.True(GameManager.isGaming);
    }

    [Fact]
    public void ContinueResumesASavedBoardFreeOrRestartsAFailedLevelForTenDiamonds()
    {
        var gameManager = Game.NewGame();
        // A move plus a shuffle give a board no fresh deal would match, so equal Cells after
        // loading prove the saved board was restored. The shuffle is paid by the item, so diamonds
        // stay at 0.
        var move = Board.FindMove().Value;
        GameScene.Tap(move.row, move.column);
        Game.WaitForTaps();
        gameManager.GetGameData().item3Count = 1;
        GameScene.Click("MainGamePanel", "UseItem3");
        Game.WaitForTaps();
        string cells = Cells();
        int score = gameManager.GetGameStatus().currentScore;
        GameScene.Click("MainGamePanel", "Pause");
        GameScene.Click("PausePopup", "BackToMenu");
        PlayerLoop.Run(0.1f);
        // A level left unfinished shows the continue button but not the reborn mark.
        Assert.Equal("shown", Game.Item("MainMenuPanel", "btn_loadgame"));
        Assert.Null(Game.Item("MainMenuPanel", "reborn"));
        GameScene.Click("GiftPopup", "Close");
        GameScene.Click("MainMenuPanel", "LoadGame");
        Game.WaitForTaps();
        PlayerLoop.Run(0.1f);
        Assert.Equal(cells, Cells());
        // Continuing a saved board is free: the level, the score and the 0 diamonds all carry
        // over.
        Assert.Equal((1, score, 0), (gameManager.GetGameStatus().currentLevel, gameManager.GetGameStatus().currentScore, gameManager.GetGameData().diamond));

        gameManager = Game.NewGame();
        Board.ClearTheLastPair();
        PlayerLoop.Run(3f);
        GameScene.Click("GameOverPopup", "BackToMenu");
        PlayerLoop.Run(0.1f);
        // A failed level marks continue as a reborn. With 9 diamonds it opens the offer and stays
        // on the menu. With 10 it spends them all and restarts level 1 with 100 cubes.
        Assert.Equal("shown", Game.Item("MainMenuPanel", "reborn"));
        GameScene.Click("GiftPopup", "Close");
        gameManager.GetGameData().diamond = 9;
        GameScene.Click("MainMenuPanel", "LoadGame");
        Assert.Equal("shown", Game.Item("GiftPopup", "gift2"));
        Assert.Null(GameObject.Find("MainGamePanel"));
        GameScene.Click("GiftPopup", "Close");
        gameManager.GetGameData().diamond = 10;
        GameScene.Click("MainMenuPanel", "LoadGame");
        Game.WaitForTaps();
        Assert.Equal((1, 0, 100), (gameManager.GetGameStatus().currentLevel, gameManager.GetGameData().diamond, Board.Cubes.Count));
    }

    [Fact]
    public void OffersStepThroughTheirNoticesAndTheUnpaidStoreGivesNothing()
    {
        // With sdkSwitch 1, the first Purchase swaps the first notice for the second and shows an
        // exit button. The second Purchase closes the popup, and because the purchase is unpaid no
        // item arrives.
        var gameManager = Game.Start();
        GameScene.Click("GiftPopup", "Purchase");
        Assert.Equal((null, "shown", "shown"), (Game.Item("GiftPopup", "notice1"), Game.Item("GiftPopup", "notice2"), Game.Item("GiftPopup", "exitbtn1")));
        GameScene.Click("GiftPopup", "Purchase");
        PlayerLoop.Run(0.1f);
        Assert.Null(GameObject.Find("GiftPopup"));
        Assert.Equal(0, gameManager.GetGameData().item1Count);

        // With sdkSwitch 0 the offer steps through notice 3 to notice 4, then from gift 5 to gift
        // 3. The third Purchase closes it with no diamonds given.
        gameManager = Game.Start(sdkSwitch: 0);
        GameScene.Click("GiftPopup", "Purchase");
        Assert.Equal((null, "shown"), (Game.Item("GiftPopup", "notice3"), Game.Item("GiftPopup", "notice4")));
        GameScene.Click("GiftPopup", "Purchase");
        Assert.Equal((null, "shown", "shown"), (Game.Item("GiftPopup", "gift5"), Game.Item("GiftPopup", "gift3"), Game.Item("GiftPopup", "exitbtn1")));
        GameScene.Click("GiftPopup", "Purchase");
        PlayerLoop.Run(0.1f);
        Assert.Null(GameObject.Find("GiftPopup"));
        Assert.Equal(0, gameManager.GetGameData().diamond);

        Game.Start(sdkSwitch: 2);
        // The price item's value is a Color, compared in its string form because Game.Item returns
        // text.
        Assert.Equal(new Color(0.745098054f, 0.745098054f, 0.745098054f).ToString(), Game.Item("GiftPopup", "price1"));
    }

    [Fact]
    public void APaidPurchaseGivesTheRewardAndAClosedOfferComesBack()
    {
        var gameManager = Game.Start();
        // Once a purchase counts as paid, the two Purchase clicks grant 10 of each item.
        GameActivity.paid = true;
        GameScene.Click("GiftPopup", "Purchase");
        GameScene.Click("GiftPopup", "Purchase");
        PlayerLoop.Run(0.1f);
        Assert.Null(GameObject.Find("GiftPopup"));
        var data = gameManager.GetGameData();
        Assert.Equal((10, 10, 10), (data.item1Count, data.item2Count, data.item3Count));

        // The closed offer stays away for 29 seconds and is back by 30.1 seconds.
        PlayerLoop.Run(29f);
        Assert.Null(GameObject.Find("GiftPopup"));
        PlayerLoop.Run(1.1f);
        Assert.Equal("shown", Game.Item("GiftPopup", "gift2"));
    }

    [Fact]
    public void TheMenuAdGivesOneOfEachItemThePauseAdNothing()
    {
        // Console output is captured to read the activity calls. The finally block restores it
        // even when an assertion fails.
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            var gameManager = Game.Start();
            GameScene.Click("GiftPopup", "Close");
            GameScene.Click("MainMenuPanel", "PlayAD");
            var data = gameManager.GetGameData();
            Assert.Equal((1, 1, 1), (data.item1Count, data.item2Count, data.item3Count));
            GameScene.Click("MainMenuPanel", "NewGame");
            GameScene.Click("MainGamePanel", "Pause");
            // The menu ad grants one of each item, while the ad on the pause popup leaves the
            // counts alone.
            GameScene.Click("PausePopup", "PlayAD");
            Assert.Equal((1, 1, 1), (data.item1Count, data.item2Count, data.item3Count));
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("activity: InitAD", output.ToString());
        Assert.Contains("activity: PlayBannerAD", output.ToString());
    }

    [Fact]
    public void QuittingSavesAndTheNextStartReadsItBackUnlessClearDataIsSet()
    {
        var gameManager = Game.NewGame();
        gameManager.GetGameData().diamond = 7;
        gameManager.GetGameData().sound = false;
        string cells = Cells();
        // Quitting must write the save, because the next start keeps PlayerPrefs and reads it
        // back.
        PlayerLoop.Quit();

        gameManager = Game.Start(keepSave: true);
        // The saved 7 diamonds show in the diamond font, the continue button appears, the sound
        // setting is kept and the board loads cell for cell.
        Assert.Equal(("3_7", "shown"), (Game.Item("MainMenuPanel", "diamond"), Game.Item("MainMenuPanel", "btn_loadgame")));
        Assert.False(gameManager.GetGameData().sound);
        GameScene.Click("GiftPopup", "Close");
        GameScene.Click("MainMenuPanel", "LoadGame");
        Game.WaitForTaps();
        Assert.Equal(cells, Cells());

        // clearData set by the inspector, which runs before the first frame, discards the save: 0
        // diamonds and no continue button.
        gameManager = Game.Start(keepSave: true, inspector: g => g.clearData = true);
        Assert.Equal(("3_0", null), (Game.Item("MainMenuPanel", "diamond"), Game.Item("MainMenuPanel", "btn_loadgame")));
    }

    [Fact]
    public void TheInspectorSetsTheStartLevelAndTheColourCounts()
    {
        // testLevel, set before the first frame, fixes the level that a new game starts at.
        var gameManager = Game.NewGame(inspector: g => g.testLevel = 5);
        Assert.Equal(5, gameManager.GetGameStatus().currentLevel);

        var counts = new[] { 40, 30, 10, 10, 10 };
        gameManager = Game.NewGame(inspector: g =>
        {
            g.testData = true;
            // The counts add up to 100, one per cell, and each field gets its own copy of the
            // expected array.
            g.cubeColorList = counts.ToArray();
            g.originalCubeColorList = counts.ToArray();
        });
        Assert.Equal(counts, Enumerable.Range(1, 5).Select(colour => Board.Cubes.Count(c => c.color == colour)));
    }

    [Fact]
    public void ChoosingALanguageSetsItAndTheListFollows()
    {
        Game.Start();
        var list = GameObject.Find("LanguagePopup").GetComponent<UIPopupList>();
        // The popup lists exactly the known languages. Choosing one sets both the language and the
        // list's value.
        Assert.Equal(Localization.knownLanguages, list.items);
        GameScene.Choose("LanguagePopup", "Chinese");
        Assert.Equal(("Chinese", "Chinese"), (Localization.language, list.value));
    }

    [Fact]
    public void EscapeAsksTheActivityToExitAndTheGameIsSaved()
    {
        Game.NewGame();
        // Escape sets the quit flag, and the next start that keeps the save finds level 1 with a
        // stored board of 100 cubes.
        PlayerLoop.PressKey(KeyCode.Escape);
        Assert.True(PlayerLoop.quit);

        var gameManager = Game.Start(keepSave: true);
        Assert.Equal((1, 100), (gameManager.GetGameData().lastLevel, gameManager.GetGameData().lastData.Count));
    }
}
