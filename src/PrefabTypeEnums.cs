/// <summary>
/// 主菜单Prefab类型
/// </summary>
public enum MenuUI_Prefab_Type_Enum
{
    UI_Prefab_Type_MainMenuUI
}

/// <summary>
/// 游戏界面Prefab类型
/// </summary>
public enum GameUI_Prefab_Type_Enum
{
    Game_Prefab_Type_MainGameUI
}

/// <summary>
/// 弹窗Prefab类型
/// </summary>
public enum Popup_Prefab_Type_Enum
{
    /// <summary>
    /// Each of these three keys a prefab path through PathTools.GetPathByPopupType, where
    /// GameScene.Build stores the popup prefabs.
    /// </summary>
    Popup_Prefab_Type_PausePopup,
    Popup_Prefab_Type_GameOverPopup,
    Popup_Prefab_Type_GiftPopup
}

/// <summary>
/// 音效类型
/// </summary>
public enum Audio_Type_Enum
{
    /// <summary>
    /// These twelve run in the same order as the clip names in GameScene's audioNames, from bgm to
    /// ui_defeat.
    /// </summary>
    Audio_Type_Bgm,
    Audio_Type_Item1,
    Audio_Type_Item2,
    Audio_Type_Item3,
    Audio_Type_Clear1,
    Audio_Type_Clear2,
    Audio_Type_Clear3,
    Audio_Type_UIClick,
    Audio_Type_UIWindow,
    Audio_Type_UIStart,
    Audio_Type_UIVictory,
    Audio_Type_UIDefeat
}
