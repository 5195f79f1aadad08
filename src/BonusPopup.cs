using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 消除奖励
/// </summary>
public class BonusPopup : UIManagerBase
{
    #region Prefab定位

    /// <summary>
    /// Spawned from the pool like WinPopup; AutoRelase returns it.
    /// </summary>
    public static void ShowBonusPopup(bool bomb, List<Cube> cubes)
    {
        var go = GameManager.Instance.GetUISpawnPool().Spawn("BonusPopup");
        go.name = "BonusPopup";
        go.GetComponent<BonusPopup>().Build(bomb, cubes);
    }
    #endregion

    #region View逻辑

    /// <summary>
    /// Shows how many cubes go and the points they bring, and the bomb mark for item 1.
    /// </summary>
    private void Build(bool bomb, List<Cube> cubes)
    {
        int score = 0;
        for (int i = 0; i < cubes.Count; i++)
        {
            score += Tools.CalcScore(i, cubes[i].color == 5);
        }
        this["count"].Set(cubes.Count.ToString());
        this["score"].Set(Tools.ParseScoreNumberToBitmap(score));
        this["bomb"].target.gameObject.SetActive(bomb);
    }
    #endregion
}
