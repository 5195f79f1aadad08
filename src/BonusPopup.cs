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
        // Scored in the order of removal: sorted like CubeManager.Normal, the last one first.
        List<Cube> removed = new List<Cube>(cubes);
        removed.Sort(new CubeComparer());
        int score = 0;
        for (int i = 0; i < removed.Count; i++)
        {
            score += Tools.CalcScore(removed.Count - 1 - i, removed[i].color == 5);
        }
        this["count"].Set(cubes.Count.ToString());
        this["score"].Set(Tools.ParseScoreNumberToBitmap(score));
        this["bomb"].target.gameObject.SetActive(bomb);
    }
    #endregion
}
