/*
 * Drives whole games through Game.NewGame, the Board helpers and PlayerLoop frames to check what
 * happens when no move is left and what the three items do. Every test starts from Game.NewGame,
 * so the static flags and the save are reset between tests. Board.ClearTheLastPair ends a level on
 * demand, and AddScore is called beforehand to decide whether that level counts as passed. UI is
 * read through Game.Item, which returns null for a hidden item, "shown" for an unnamed visible one
 * and otherwise its value. Each PlayerLoop.Run length must cover the animations that the next
 * assertions depend on.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 6 to 9: game over and its settle, and the three items.</summary>
public class EndAndItemTests
{
    [Fact]
    public void WithNoMoveLeftTheRestGoesAndAPassedLevelSettlesIntoTheNext()
    {
        var gameManager = Game.NewGame();
        // The cleared pair brings the score from 980 to exactly 1000, which is the level 1 target,
        // so this run takes the passed branch. Level 2 later starts with that same 1000.
        gameManager.GetGameStatus().AddScore(980);
        Board.ClearTheLastPair();
        int reward = gameManager.GetGameStatus().gameOverReward;
        // The reward for the leftover cubes must be a whole multiple of 380 between 380 and 3420.
        Assert.InRange(reward, 380, 3800 - 380);
        Assert.Equal(0, reward % 380);
        Assert.Equal(Tools.ParseScoreNumberToBitmap(reward), Game.Item("GameOverPopup", "reward"));
        // A camera moved away from its rest position shows that the screen shake is running while
        // the popup opens.
        Assert.NotEqual(Vector3.zero, Camera.main.transform.localPosition);

        // After three seconds the shown reward has counted down to zero in the score font. A
        // firework plays, the failure mark stays hidden, and the save points at level 2 with no
        // stored board.
        PlayerLoop.Run(3f);
        Assert.Equal("1_0", Game.Item("GameOverPopup", "reward"));
        Assert.NotNull(GameObject.Find("Effect_Firework"));
        Assert.Null(Game.Item("GameOverPopup", "failed"));
        Assert.Equal(2, gameManager.GetGameData().lastLevel);
        Assert.Empty(gameManager.GetGameData().lastData);

        PlayerLoop.Run(4f);
        Game.WaitForTaps();
        // The corner cube sits at 70 × 9 = 630 on both axes, which proves the new board has landed
        // on its grid.
        Assert.Equal(new Vector3(630, 630), Board.At(9, 9).transform.localPosition);
        var status = gameManager.GetGameStatus();
        Assert.Equal((2, 3000, 1000), (status.currentLevel, status.targetScore, status.currentScore));
        Assert.Equal(100, Board.Cubes.Count);
        Assert.Null(GameObject.Find("GameOverPopup"));
    }

    [Fact]
    public void AFailedLevelOffersRebornRestartAndTheMenu()
    {
        var gameManager = Game.NewGame();
        // Here 100 plus the pair's 20 stays below the 1000 target, so the failed branch is taken
        // and the save keeps level 1 with no board.
        gameManager.GetGameStatus().AddScore(100);
        Board.ClearTheLastPair();
        PlayerLoop.Run(3f);
        Assert.Equal("shown", Game.Item("GameOverPopup", "failed"));
        Assert.Equal((1, 0), (gameManager.GetGameData().lastLevel, gameManager.GetGameData().lastData.Count));

        // Reborn with 9 diamonds only opens the gift offer. With 12 it goes ahead and charges 10,
        // leaving 2, then resets the score and deals 100 fresh cubes.
        gameManager.GetGameData().diamond = 9;
        GameScene.Click("GameOverPopup", "Reborn");
        Assert.Equal("shown", Game.Item("GiftPopup", "gift2"));
        GameScene.Click("GiftPopup", "Close");
        gameManager.GetGameData().diamond = 12;
        GameScene.Click("GameOverPopup", "Reborn");
        Game.WaitForTaps();
        Assert.Equal((2, 0, 100), (gameManager.GetGameData().diamond, gameManager.GetGameStatus().currentScore, Board.Cubes.Count));

        Board.ClearTheLastPair();
        PlayerLoop.Run(3f);
        // Restart returns to level 1 with a zero score and a full board.
        GameScene.Click("GameOverPopup", "Restart");
        Game.WaitForTaps();
        Assert.Equal((1, 0, 100), (gameManager.GetGameStatus().currentLevel, gameManager.GetGameStatus().currentScore, Board.Cubes.Count));

        Board.ClearTheLastPair();
        PlayerLoop.Run(3f);
        // Going back to the menu swaps the panels and empties the cube list.
        GameScene.Click("GameOverPopup", "BackToMenu");
        PlayerLoop.Run(0.1f);
        Assert.NotNull(GameObject.Find("MainMenuPanel"));
        Assert.Null(GameObject.Find("MainGamePanel"));
        Assert.Empty(Board.Cubes);
    }

    [Fact]
    public void TheBombClearsACubeAndItsNeighboursPaidByItemThenByDiamonds()
    {
        var gameManager = Game.NewGame();
        var data = gameManager.GetGameData();
        // With no bombs and no diamonds, the bomb button opens the gift offer and bomb mode stays
        // off.
        GameScene.Click("MainGamePanel", "UseItem1");
        Assert.Equal("shown", Game.Item("GiftPopup", "gift2"));
        Assert.False(GameManager.isUsingItem1);
        GameScene.Click("GiftPopup", "Close");

        data.item1Count = 1;
        // Diagonal stripes keep every pair of neighbours different, except the colour-3 pair at
        // the bottom left. Cell (4,4) gets colour 5 so the bomb's area is not a plain stripe.
        Board.Paint((row, column) => row == 4 && column == 4 ? 5 : row == 9 && column < 2 ? 3 : 1 + (row + column) % 4);
        int score = gameManager.GetGameStatus().currentScore;
        GameScene.Click("MainGamePanel", "UseItem1");
        Assert.Equal("shown", Game.Item("MainGamePanel", "item1using"));
        // The first tap only marks the target, placing item1pos at a fixed offset from the cube.
        // The second tap on the same cell sets the bomb off.
        GameScene.Tap(5, 5);
        Assert.Equal(Board.At(5, 5).transform.localPosition + new Vector3(-315, -411), GameObject.Find("item1pos").transform.localPosition);
        GameScene.Tap(5, 5);
        PlayerLoop.Run(0.1f);
        Assert.Equal("shown", Game.Item("BonusPopup", "bomb"));
        string popupScore = Game.Item("BonusPopup", "score");
        // A tap on the pair this early does not clear it. The count drops only by the nine cubes
        // around (5,5), from 100 to 91.
        GameScene.Tap(9, 0);
        Game.WaitForTaps();
        PlayerLoop.Run(1.5f);
        Assert.Equal((0, 91), (data.item1Count, Board.Cubes.Count));
        Assert.Equal(Tools.ParseScoreNumberToBitmap(gameManager.GetGameStatus().currentScore - score), popupScore);
        Assert.Null(Game.Item("MainGamePanel", "item1using"));

        // With no bomb left, the bomb costs 5 diamonds. At the corner (0,0) only four cells exist,
        // so 91 becomes 87.
        data.diamond = 5;
        GameScene.Click("MainGamePanel", "UseItem1");
        GameScene.Tap(0, 0);
        GameScene.Tap(0, 0);
        PlayerLoop.Run(2f);
        Assert.Equal((0, 87), (data.diamond, Board.Cubes.Count));

        data.item1Count = 1;
        GameScene.Click("MainGamePanel", "UseItem1");
        // Choosing the shuffle while the bomb is armed cancels bomb mode without spending the
        // bomb.
        GameScene.Click("MainGamePanel", "UseItem3");
        Assert.False(GameManager.isUsingItem1);
        Assert.Equal(1, data.item1Count);
        Assert.Null(Game.Item("MainGamePanel", "item1using"));
    }

    [Fact]
    public void TheColourSwitchOffersTheOtherFourColoursAndPaintsTheCube()
    {
        var gameManager = Game.NewGame();
        gameManager.GetGameData().item2Count = 1;
        var cube = Board.At(0, 0);
        // The four colours other than the cube's own, in ascending order; the popup must list them
        // as cube1 to cube4.
        var others = Enumerable.Range(1, 5).Where(c => c != cube.color).ToArray();
        GameScene.Click("MainGamePanel", "UseItem2");
        GameScene.Tap(0, 0);
        Assert.Equal(others.Select(c => "cube" + c), Enumerable.Range(1, 4).Select(i => Game.Item("MainGamePanel", "cube" + i + "color")));
        // Choice "2" is the second entry of the popup, so the cube takes others[1] and one colour
        // switch is spent.
        GameScene.Click("MainGamePanel", "SelectColor", "2");
        PlayerLoop.Run(0.6f);
        Assert.Equal(others[1], cube.color);
        Assert.Equal(0, gameManager.GetGameData().item2Count);
        Assert.Null(Game.Item("MainGamePanel", "item2popup"));
    }

    [Fact]
    public void TheShuffleKeepsTheShapeAndColoursAndLeavesAMove()
    {
        var gameManager = Game.NewGame();
        // Making one move first leaves gaps, so the shuffle is tested on a board that is not full.
        var move = Board.FindMove().Value;
        GameScene.Tap(move.row, move.column);
        Game.WaitForTaps();
        PlayerLoop.Run(1f);
        // The shape is the cube count per column and the colours are the count per colour.
        // Together they pin down everything a shuffle may not change.
        Func<string> shape = () => string.Join(",", Enumerable.Range(0, 10).Select(column => Board.Cubes.Count(c => c.column == column)));
        Func<string> colours = () => string.Join(",", Enumerable.Range(1, 5).Select(colour => Board.Cubes.Count(c => c.color == colour)));
        // With no shuffle item left, the shuffle costs all 5 diamonds.
        gameManager.GetGameData().diamond = 5;
        gameManager.GetGameData().item3Count = 0;
        string before = shape() + colours();

        GameScene.Click("MainGamePanel", "UseItem3");
        Game.WaitForTaps();
        Assert.Equal(before, shape() + colours());
        Assert.NotNull(Board.FindMove());
        Assert.Equal(0, gameManager.GetGameData().diamond);
        // After the shuffle, every cube has come to rest on its 70-unit grid cell.
        Assert.All(Board.Cubes, c => Assert.Equal(new Vector3(70 * c.column, 70 * c.row), c.transform.localPosition));
    }
}
