/*
 * Takes the win popup from the UI spawn pool instead of instantiating it. Build restarts every
 * UITweener under "root", so a reused instance animates again.
 */
using UnityEngine;

/// <summary>
/// 输赢界面
/// </summary>
public class WinPopup : UIManagerBase
{
    #region Prefab定位

    /// <summary>
    /// 输赢界面静态方法
    /// </summary>
    /// <returns></returns>
    public static Transform ShowWinPopup()
    {
        var go = GameManager.Instance.GetUISpawnPool().Spawn("WinPopup");
        go.name = "WinPopup";
        var popup = go.GetComponent<WinPopup>();
        popup.Build();
        return go;
    }
    #endregion

    #region View逻辑

    /// <summary>
    /// 建立UI
    /// </summary>
    private void Build()
    {
        var twList = this["root"].target.GetComponentsInChildren<UITweener>();
        foreach (var tw in twList)
        {
            // Resetting before playing makes each tween start over.
            tw.ResetToBeginning();
            tw.PlayForward();
        }
    }
    #endregion
}
