/*
 * Runs the pause popup. It shows the sound and music toggles from GameData, flips them on request
 * and asks the AudioManager to reapply volumes. BackToMenu saves, leaves play and rebuilds the
 * main menu.
 */
using UnityEngine;

/// <summary>
/// 暂停
/// </summary>
public class PausePopup : UIManagerBase
{
    #region Prefab定位

    /// <summary>
    /// 暂停界面静态定位
    /// </summary>
    public static GameObject ShowPausePopup()
    {
        var go = NGUITools.AddChild(GameManager.UIRoot,
            Resources.Load<GameObject>(PathTools.GetPathByPopupType((Popup_Prefab_Type_Enum.Popup_Prefab_Type_PausePopup))));
        go.name = "PausePopup";
        var target = go.GetComponent<PausePopup>();
        target.Init();
        return go;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    protected override void Init()
    {
        InitUI();
        base.Init();
    }
    #endregion

    #region View逻辑

    /// <summary>
    /// 初始化UI
    /// </summary>
    private void InitUI()
    {
        this["sound"].Set(GameManager.Instance.GetGameData().sound ? "fxon" : "fxoff");
        this["music"].Set(GameManager.Instance.GetGameData().music ? "musicon" : "musicoff");
    }

    /// <summary>
    /// The type is "sound" or "music"; any other string only plays the click.
    /// </summary>
    public void ChangeSetting(string type)
    {
        GameManager.Instance.GetAudioManager().PlayAudio(Audio_Type_Enum.Audio_Type_UIClick);
        switch (type)
        {
            case "sound":
                // The flag is flipped first so that the label and the volume update read the new
                // value.
                GameManager.Instance.GetGameData().sound = !GameManager.Instance.GetGameData().sound;
                this["sound"].Set(GameManager.Instance.GetGameData().sound ? "fxon" : "fxoff");
                GameManager.Instance.GetAudioManager().UpdateAudiosVolume();
                break;
            case "music":
                GameManager.Instance.GetGameData().music = !GameManager.Instance.GetGameData().music;
                this["music"].Set(GameManager.Instance.GetGameData().music ? "musicon" : "musicoff");
                GameManager.Instance.GetAudioManager().UpdateBGMVolume();
                break;
        }
    }

    public void BackToMenu()
    {
        GameManager.Instance.GetAudioManager().PlayAudio(Audio_Type_Enum.Audio_Type_UIClick);
        // Both save calls run before isGaming is cleared and the popup is closed. Then
        // GameManager.BackToMenu runs and a new menu panel is created.
        GameManager.Instance.SaveLevelData();
        GameManager.Instance.Save();
        GameManager.isGaming = false;
        Close();
        GameManager.Instance.BackToMenu();
        MainMenuUIManager.ShowMainMenuUI();
    }

    public override void Close()
    {
        GameManager.Instance.GetAudioManager().PlayAudio(Audio_Type_Enum.Audio_Type_UIClick);
        base.Close();
    }

    public void PlayAD()
    {
        // Plays an ad with no success or failure callback.
        PurchaseManager.PlayAD(null, null);
    }
    #endregion
}
