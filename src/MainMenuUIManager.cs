/*
 * Builds the main menu, which shows the diamond total (kept current through UpdateDiamond), a
 * continue button when lastLevel is not 0, and the last level. Every build opens a gift popup: on
 * the first build it uses index 1 or 5, depending on sdkswitch, and on later builds it goes
 * through OpenGift with index 3 or 2. NewGame and LoadGame start play through
 * GameManager.StartGame(true/false) and then close the menu. LoadGame costs 10 diamonds when no
 * saved lastData exists.
 */
using UnityEngine;

/// <summary>
/// 主菜单
/// </summary>
public class MainMenuUIManager : UIManagerBase
{
    #region Prefab定位

    /// <summary>
    /// 主菜单静态定位
    /// </summary>
    public static GameObject ShowMainMenuUI()
    {
        var go = NGUITools.AddChild(GameManager.UIRoot, Resources.Load<GameObject>(
            PathTools.GetPathByUIType((MenuUI_Prefab_Type_Enum.UI_Prefab_Type_MainMenuUI))));
        go.name = "MainMenuPanel";
        var target = go.GetComponent<MainMenuUIManager>();
        target.Init();
        return go;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    protected override void Init()
    {
        InitUI();
        GameStatus.UpdateDiamondEvent += UpdateDiamond;
        base.Init();
    }
    #endregion

    #region View逻辑

    /// <summary>
    /// 初始化UI
    /// </summary>
    private void InitUI()
    {
        UpdateDiamond(GameManager.Instance.GetGameData().diamond);
        this["btn_loadgame"].target.gameObject.SetActive(GameManager.Instance.GetGameData().lastLevel != 0);
        // "reborn" is shown exactly when there is no saved board data, which is the case where
        // LoadGame charges 10 diamonds.
        this["reborn"].target.gameObject.SetActive(GameManager.Instance.GetGameData().lastData == null || GameManager.Instance.GetGameData().lastData.Count == 0);
        this["btngrid"].Set(true);
        this["lastlevel"].Set(Tools.ParseLevelNumberToBitmap(GameManager.Instance.GetGameData().lastLevel));
        // The static flag is cleared at once, so only the first menu build gets layout 1 or 5.
        if (GameManager.firstOpen)
        {
            GameManager.firstOpen = false;
            PurchaseManager.GetSDKSwitch();
            // A nonzero switch uses gift 1, which adds 10 of every item. A zero switch uses gift
            // 5, which grants 200 diamonds plus 10 each of items 1 and 3.
            if (PurchaseManager.sdkswitch != 0)
            {
                GiftPopup.ShowGiftPopup(1, delegate
                {
                    GameManager.Instance.GetAudioManager().PlayAudio(Audio_Type_Enum.Audio_Type_UIWindow);
                    GameManager.Instance.GetGameData().item1Count += 10;
                    GameManager.Instance.GetGameData().item2Count += 10;
                    GameManager.Instance.GetGameData().item3Count += 10;
                });
            }
            else
            {
                GiftPopup.ShowGiftPopup(5, delegate
                {
                    GameManager.Instance.GetAudioManager().PlayAudio(Audio_Type_Enum.Audio_Type_UIWindow);
                    GameManager.Instance.GetGameStatus().ReceiveDiamond(200);
                    GameManager.Instance.GetGameData().item1Count += 10;
                    GameManager.Instance.GetGameData().item3Count += 10;
                });
            }
        }
        else
        {
            OpenGift();
        }
    }

    /// <summary>
    /// 刷新钻石
    /// </summary>
    /// <param name="diamond"></param>
    private void UpdateDiamond(int diamond)
    {
        this["diamond"].Set(Tools.ParseDiamondNumberToBitmap(diamond));
    }

    /// <summary>
    /// 新游戏
    /// </summary>
    public void NewGame()
    {
        GameManager.Instance.GetAudioManager().PlayAudio(Audio_Type_Enum.Audio_Type_UIStart);
        GameManager.Instance.StartGame(true);
        Close();
    }

    /// <summary>
    /// 继续上次游戏
    /// </summary>
    public void LoadGame()
    {
        // Continuing without saved data costs 10 diamonds. For example, 12 diamonds leaves 2 and
        // starts; 8 diamonds opens the gift popup instead.
        if (GameManager.Instance.GetGameData().lastData == null || GameManager.Instance.GetGameData().lastData.Count == 0)
        {
            if (GameManager.Instance.GetGameData().diamond >= 10)
            {
                GameManager.Instance.GetAudioManager().PlayAudio(Audio_Type_Enum.Audio_Type_UIStart);
                GameManager.Instance.GetGameStatus().UseDiamond(10);
                GameManager.Instance.StartGame(false);
                Close();
            }
            else
            {
                OpenGift();
            }
        }
        else
        {
            GameManager.Instance.GetAudioManager().PlayAudio(Audio_Type_Enum.Audio_Type_UIStart);
            GameManager.Instance.StartGame(false);
            Close();
        }
    }
    /// <summary>
    /// Same choice and reward as the in-game OpenGift, without the item counter refresh, since this
    /// panel shows no counters.
    /// </summary>
    public void OpenGift()
    {
        PurchaseManager.GetSDKSwitch();
        GiftPopup.ShowGiftPopup(PurchaseManager.sdkswitch == 0 ? 3 : 2, delegate
        {
            GameManager.Instance.GetAudioManager().PlayAudio(Audio_Type_Enum.Audio_Type_UIWindow);
            GameManager.Instance.GetGameStatus().ReceiveDiamond(200);
            GameManager.Instance.GetGameData().item1Count += 10;
            GameManager.Instance.GetGameData().item3Count += 10;
        });
    }

    public void PlayAD()
    {
        // A successful ad grants one of each item; no failure callback is passed.
        PurchaseManager.PlayAD(delegate
        {
            GameManager.Instance.GetGameData().item1Count++;
            GameManager.Instance.GetGameData().item2Count++;
            GameManager.Instance.GetGameData().item3Count++;
        }, null);
    }

    #endregion

    private void OnDestroy()
    {
        GameStatus.UpdateDiamondEvent -= UpdateDiamond;
    }
}
