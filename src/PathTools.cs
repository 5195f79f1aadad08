/*
 * Maps UI, game and popup prefab enum values to paths built from the static folder prefixes. Each
 * lookup logs through MyDebug.Log and returns an empty string for any value it has no case for.
 */
using Common;
using UnityEngine;

public class PathTools
{
    /// <summary>
    /// The prefixes are public static fields, so changing one changes every path built afterwards.
    /// </summary>
    public static string MainMneuUIPrefabPath = "UIPrefabs/MainMenu/";
    public static string MainGameUIPrefabPath = "UIPrefabs/MainGame/";

    public static string MainGamePrefabPath = "GamePrefabs/";

    public static string PopupUIPrefabPath = "UIPrefabs/Popup/";

    public static string GetPathByUIType(MenuUI_Prefab_Type_Enum uiType)
    {
        string path = string.Empty;

        switch (uiType)
        {
            case MenuUI_Prefab_Type_Enum.UI_Prefab_Type_MainMenuUI: path = MainMneuUIPrefabPath + "MainMenuPanel"; break;
            default: MyDebug.Log(uiType.ToString() + " Path is Null!"); break;
        }

        return path;
    }

    /// <summary>
    /// Only the main game panel is mapped, giving "UIPrefabs/MainGame/MainGamePanel".
    /// </summary>
    public static string GetPathByGamePrefabType(GameUI_Prefab_Type_Enum gamePrefabType)
    {
        string path = string.Empty;

        switch (gamePrefabType)
        {
            case GameUI_Prefab_Type_Enum.Game_Prefab_Type_MainGameUI: path = MainGameUIPrefabPath + "MainGamePanel"; break;
            default: MyDebug.Log(gamePrefabType.ToString() + " Path is Null!"); break;
        }

        return path;
    }

    /// <summary>
    /// Maps the pause, game over and gift popups under "UIPrefabs/Popup/".
    /// </summary>
    public static string GetPathByPopupType(Popup_Prefab_Type_Enum popupType)
    {
        string path = string.Empty;

        switch (popupType)
        {
            case Popup_Prefab_Type_Enum.Popup_Prefab_Type_PausePopup: path = PopupUIPrefabPath + "PausePopup"; break;
            case Popup_Prefab_Type_Enum.Popup_Prefab_Type_GameOverPopup: path = PopupUIPrefabPath + "GameOverPopup"; break;
            case Popup_Prefab_Type_Enum.Popup_Prefab_Type_GiftPopup: path = PopupUIPrefabPath + "GiftPopup"; break;
            default: MyDebug.Log(popupType.ToString() + " Path is Null!"); break;
        }

        return path;
    }
}
