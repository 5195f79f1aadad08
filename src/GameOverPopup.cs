using UnityEngine;

/// <summary>
/// 游戏结束
/// </summary>
public class GameOverPopup : UIManagerBase
{
    #region Prefab定位

    /// <summary>
    /// 游戏结束界面静态定位
    /// </summary>
    public static GameOverPopup ShowGameOverPopup()
    {
        var go = NGUITools.AddChild(GameManager.UIRoot,
            Resources.Load<GameObject>(PathTools.GetPathByPopupType((Popup_Prefab_Type_Enum.Popup_Prefab_Type_GameOverPopup))));
        go.name = "GameOverPopup";
        var target = go.GetComponent<GameOverPopup>();
        target.Init();
        return target;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    protected override void Init()
    {
        UpdateReward();
        base.Init();
    }
    #endregion

    #region View逻辑

    private void UpdateReward()
    {
        this["reward"].Set(Tools.ParseScoreNumberToBitmap(GameManager.Instance.GetGameStatus().gameOverReward));
    }

    /// <summary>
    /// Called for each of the first ten cubes cleared at game over: the reward falls by 380, never
    /// below 0.
    /// </summary>
    public void UpdateRewardScore()
    {
        GameStatus gameStatus = GameManager.Instance.GetGameStatus();
        gameStatus.gameOverReward = System.Math.Max(gameStatus.gameOverReward - 380, 0);
        UpdateReward();
    }

    /// <summary>
    /// Moves the reward into the score and zeroes it, so that Settle counts it once. Reaching the
    /// target saves the progress to the next level.
    /// </summary>
    public void AddRewardScore()
    {
        GameStatus gameStatus = GameManager.Instance.GetGameStatus();
        gameStatus.AddScore(gameStatus.gameOverReward);
        gameStatus.gameOverReward = 0;
        if (gameStatus.currentScore >= gameStatus.targetScore)
        {
            GameManager.Instance.SaveNextLevelData();
            GameManager.Instance.Save();
        }
    }

    /// <summary>
    /// The level is failed: the failure view shows and the level is saved to be played again.
    /// </summary>
    public void GameOver()
    {
        this["failed"].target.gameObject.SetActive(true);
        GameManager.Instance.SaveHighestLevelData();
        GameManager.Instance.Save();
    }

    /// <summary>
    /// Replays the level for 10 diamonds; with fewer, the offer opens.
    /// </summary>
    public void Reborn()
    {
        if (GameManager.Instance.GetGameData().diamond >= 10)
        {
            GameManager.Instance.GetGameStatus().UseDiamond(10);
            GameManager.Instance.Reborn();
        }
        else
        {
            GameManager.Instance.GetMainGameUIManager().OpenGift();
        }
    }

    public void Restart()
    {
        Close();
        GameManager.Instance.Restart();
    }

    public void BackToMenu()
    {
        Close();
        GameManager.Instance.BackToMenu();
        MainMenuUIManager.ShowMainMenuUI();
    }

    public override void Close()
    {
        GameManager.Instance.GetAudioManager().PlayAudio(Audio_Type_Enum.Audio_Type_UIClick);
        base.Close();
    }
    #endregion
}
