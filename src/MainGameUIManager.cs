/*
 * Runs the in-game HUD: target score, level, score, diamonds and item counts. Score and diamond
 * changes arrive through GameStatus events, which are subscribed in Init and removed in OnDestroy.
 * All three item buttons share one guard sequence: do nothing while cubes move or after game over,
 * cancel item 1 or 2 if it is already armed, and open the gift popup when the item count is 0 and
 * diamonds are under 5. Items 1 and 2 only arm a mode in GameManager flags. The cost is one item,
 * or else 5 diamonds, and it is charged later in SwitchItem1Popup or SelectColor. Item 3 is
 * charged at once and starts CubeManager.Random.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// UI管理类
/// </summary>
public class MainGameUIManager : UIManagerBase
{
    /// <summary>
    /// Replayed from the start whenever the target display is shown or refreshed.
    /// </summary>
    public TweenScale targetTS;
    public TweenScale scoreTS;
    /// <summary>
    /// The four colours offered by the item-2 picker, in slot order. It is rebuilt for each picked
    /// cube with that cube's own colour removed.
    /// </summary>
    private List<int> colors = new List<int>
    {
        1, 2, 3, 4, 5
    };
    /// <summary>
    /// Entry i animates the button of item i+1; DisableItemUsingEffect snaps it back.
    /// </summary>
    public TweenPosition[] itemsTP;
    public TweenScale[] itemsTS;

    #region Prefab定位

    /// <summary>
    /// 主界面静态定位
    /// </summary>
    public static MainGameUIManager ShowMainGameUI()
    {
        var go = NGUITools.AddChild(GameManager.UIRoot,
            Resources.Load<GameObject>(PathTools.GetPathByGamePrefabType((GameUI_Prefab_Type_Enum.Game_Prefab_Type_MainGameUI))));
        go.name = "MainGamePanel";
        var target = go.GetComponent<MainGameUIManager>();
        target.Init();
        return target;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    protected override void Init()
    {
        InitUI();
        // The events are static, so these handlers must be removed in OnDestroy or they keep
        // pointing at a destroyed panel.
        GameStatus.UpdateScoreEvent += UpdateScore;
        GameStatus.UpdateDiamondEvent += UpdateDiamond;
        PurchaseManager.PlayBannerAD();
        base.Init();
    }

    #endregion

    #region View逻辑

    /// <summary>
    /// 初始化UI
    /// </summary>
    private void InitUI()
    {
        this["target"].Set(Tools.ParseTargetScoreNumberToBitmap(GameManager.Instance.GetGameStatus().targetScore));
        this["level"].Set(Tools.ParseLevelNumberToBitmap(GameManager.Instance.GetGameStatus().currentLevel));
        // Current values are pushed once here; later changes come through the subscribed events.
        UpdateScore(GameManager.Instance.GetGameStatus().currentScore);
        UpdateDiamond(GameManager.Instance.GetGameData().diamond);
        UpdateItemCount();
        targetTS.PlayForward();
    }

    private void UpdateScore(int score)
    {
        this["score"].Set(Tools.ParseScoreNumberToBitmap(score));
    }

    private void UpdateDiamond(int diamond)
    {
        this["diamond"].Set(Tools.ParseDiamondNumberToBitmap(diamond));
    }

    public void UseItem1()
    {
        GameManager.Instance.GetAudioManager().PlayAudio(Audio_Type_Enum.Audio_Type_UIClick);
        if (GameManager.cubeIsMoving || GameManager.gameOver)
        {
            return;
        }
        if (GameManager.isUsingItem1)
        {
            CloseItem1Popup();
            return;
        }
        if (GameManager.isUsingItem2)
        {
            CloseItem2Popup();
            return;
        }
        // Gift only when both sources are gone. For example, 0 items and 7 diamonds still arms the
        // item, and 5 diamonds are charged on use.
        if (GameManager.Instance.GetGameData().item1Count <= 0 && GameManager.Instance.GetGameData().diamond < 5)
        {
            OpenGift();
            return;
        }
        // Nothing is spent yet; the charge happens when the cube action is confirmed.
        GameManager.isUsingItem1 = true;
        itemsTP[0].ResetToBeginning();
        itemsTP[0].PlayForward();
        itemsTS[0].ResetToBeginning();
        itemsTS[0].PlayForward();
        this["item1using"].target.gameObject.SetActive(true);
    }

    /// <summary>
    /// A false state only hides the popup. With true, the first tap on a cube records it and places
    /// the popup. A second tap on the same cube charges and bombs it.
    /// </summary>
    public void SwitchItem1Popup(bool state, Cube cube = null)
    {
        this["item1popup"].target.gameObject.SetActive(state);
        if (state)
        {
            if (GameManager.usingItem1Cube != cube)
            {
                GameManager.usingItem1Cube = cube;
                // Positions the popup at the cube's local position shifted by (-315, -411, 0).
                this["item1pos"].Set(cube.transform.localPosition + new Vector3(0 - 300 - 15, 0 - 400 - 11));
            }
            else
            {
                // Items are consumed first; diamonds are spent only when none remain.
                if (GameManager.Instance.GetGameData().item1Count > 0)
                {
                    GameManager.Instance.GetGameData().item1Count--;
                    UpdateItemCount();
                }
                else
                {
                    GameManager.Instance.GetGameStatus().UseDiamond(5);
                }
                GameManager.Instance.GetCubeManager().Bomb(GameManager.usingItem1Cube);
            }
        }
    }

    public void CloseItem1Popup()
    {
        // Clears the armed state and hides the popup, so the next item tap starts fresh.
        GameManager.usingItem1Cube = null;
        GameManager.isUsingItem1 = false;
        this["item1popup"].target.gameObject.SetActive(false);
        DisableItemUsingEffect(1);
    }

    public void UseItem2()
    {
        GameManager.Instance.GetAudioManager().PlayAudio(Audio_Type_Enum.Audio_Type_UIClick);
        if (GameManager.cubeIsMoving || GameManager.gameOver)
        {
            return;
        }
        if (GameManager.isUsingItem1)
        {
            CloseItem1Popup();
            return;
        }
        if (GameManager.isUsingItem2)
        {
            CloseItem2Popup();
            return;
        }
        if (GameManager.Instance.GetGameData().item2Count <= 0 && GameManager.Instance.GetGameData().diamond < 5)
        {
            OpenGift();
            return;
        }
        GameManager.isUsingItem2 = true;
        itemsTP[1].ResetToBeginning();
        itemsTP[1].PlayForward();
        itemsTS[1].ResetToBeginning();
        itemsTS[1].PlayForward();
        this["item2using"].target.gameObject.SetActive(true);
    }

    public void SwitchItem2Popup(bool state, Cube cube = null)
    {
        this["item2popup"].target.gameObject.SetActive(state);
        if (state)
        {
            if (GameManager.usingItem2Cube != cube)
            {
                GameManager.usingItem2Cube = cube;
                // Keeps the picker near the board edges. Columns below 2 shift right by 70 per
                // missing column, so column 0 gives +140. Columns above 7 shift left, so column 9
                // gives -140. The selection marker itself stays on the cube.
                if (cube.column < 2)
                {
                    this["colorselectpos"].Set(cube.transform.localPosition + new Vector3(0 - 300 - 15, 0 - 400 - 11) + Vector3.right * 70 * (2 - cube.column));
                }
                else if (cube.column > 7)
                {
                    this["colorselectpos"].Set(cube.transform.localPosition + new Vector3(0 - 300 - 15, 0 - 400 - 11) - Vector3.right * 70 * (cube.column - 7));
                }
                else
                {
                    this["colorselectpos"].Set(cube.transform.localPosition + new Vector3(0 - 300 - 15, 0 - 400 - 11));
                }
                this["selectcubepos"].Set(cube.transform.localPosition + new Vector3(0 - 300 - 15, 0 - 400 - 11));
                // For example, cube colour 3 yields [1, 2, 4, 5], so slots 1 to 4 show "cube1",
                // "cube2", "cube4" and "cube5".
                colors = new List<int>
                {
                    1, 2, 3, 4, 5
                };
                colors.Remove(cube.color);
                for (int i = 1; i <= 4; i++)
                {
                    this["cube" + i + "color"].Set("cube" + colors[i - 1]);
                }
            }
        }
    }

    public void SelectColor(string index)
    {
        // The index argument is the picker slot as text, "1" to "4", and maps to colors[index-1].
        // The charge follows the same rule as item 1.
        if (GameManager.Instance.GetGameData().item2Count > 0)
        {
            GameManager.Instance.GetGameData().item2Count--;
            UpdateItemCount();
        }
        else
        {
            GameManager.Instance.GetGameStatus().UseDiamond(5);
        }
        var ef = GameManager.Instance.GetUISpawnPool().Spawn("Effect_SwitchColor");
        // The effect starts at the slot's local position plus the picker's local position and is
        // built with the target cube and the chosen colour.
        ef.GetComponent<Effect_SwitchColor>().Build(this["cube" + index + "color"].target.transform.localPosition + this["colorselectpos"].target.transform.localPosition,
            GameManager.usingItem2Cube, colors[int.Parse(index) - 1]);
        // Runs on this component, so Unity stops the coroutine if this panel is destroyed or
        // deactivated.
        StartCoroutine(GameManager.Instance.GetCubeManager().SwitchColor(colors[int.Parse(index) - 1]));
    }

    public void CloseItem2Popup()
    {
        GameManager.usingItem2Cube = null;
        GameManager.isUsingItem2 = false;
        this["item2popup"].target.gameObject.SetActive(false);
        DisableItemUsingEffect(2);
    }

    public void UseItem3()
    {
        GameManager.Instance.GetAudioManager().PlayAudio(Audio_Type_Enum.Audio_Type_UIClick);
        if (GameManager.cubeIsMoving || GameManager.gameOver)
        {
            return;
        }
        if (GameManager.isUsingItem1)
        {
            CloseItem1Popup();
            return;
        }
        if (GameManager.isUsingItem2)
        {
            CloseItem2Popup();
            return;
        }
        if (GameManager.Instance.GetGameData().item3Count <= 0 && GameManager.Instance.GetGameData().diamond < 5)
        {
            OpenGift();
            return;
        }
        // Unlike items 1 and 2, there is no armed state; the charge and the effect happen
        // immediately.
        if (GameManager.Instance.GetGameData().item3Count > 0)
        {
            GameManager.Instance.GetGameData().item3Count--;
            UpdateItemCount();
        }
        else
        {
            GameManager.Instance.GetGameStatus().UseDiamond(5);
        }
        StartCoroutine(GameManager.Instance.GetCubeManager().Random());
        itemsTP[2].ResetToBeginning();
        itemsTP[2].PlayForward();
        itemsTS[2].ResetToBeginning();
        itemsTS[2].PlayForward();
        this["item3using"].target.gameObject.SetActive(true);
    }

    public void DisableItemUsingEffect(int index)
    {
        // The index is 1-based; for example, 2 resets itemsTP[1], itemsTS[1] and "item2using". The
        // tweens are disabled, then position and scale are set back to the start pose.
        itemsTP[index - 1].enabled = false;
        itemsTS[index - 1].enabled = false;
        itemsTP[index - 1].transform.localPosition = itemsTP[index - 1].from;
        itemsTP[index - 1].transform.localScale = Vector3.one;
        this["item" + index + "using"].target.gameObject.SetActive(false);
    }

    public void UpdateItemCount()
    {
        // For each item, either the count badge (count above 0) or the price (count 0 or less) is
        // shown, never both.
        this["item1count"].target.gameObject.SetActive(GameManager.Instance.GetGameData().item1Count > 0);
        this["item1num"].Set("x" + GameManager.Instance.GetGameData().item1Count);
        this["item1price"].target.gameObject.SetActive(GameManager.Instance.GetGameData().item1Count <= 0);
        this["item2count"].target.gameObject.SetActive(GameManager.Instance.GetGameData().item2Count > 0);
        this["item2num"].Set("x" + GameManager.Instance.GetGameData().item2Count);
        this["item2price"].target.gameObject.SetActive(GameManager.Instance.GetGameData().item2Count <= 0);
        this["item3count"].target.gameObject.SetActive(GameManager.Instance.GetGameData().item3Count > 0);
        this["item3num"].Set("x" + GameManager.Instance.GetGameData().item3Count);
        this["item3price"].target.gameObject.SetActive(GameManager.Instance.GetGameData().item3Count <= 0);
    }

    /// <summary>
    /// 暂停
    /// </summary>
    public void Pause()
    {
        GameManager.Instance.GetAudioManager().PlayAudio(Audio_Type_Enum.Audio_Type_UIClick);
        PausePopup.ShowPausePopup();
    }

    /// <summary>
    /// 界面刷新
    /// </summary>
    public void UpdateUI()
    {
        // Rereads target, level and score from GameStatus and replays the target tween from the
        // beginning.
        this["target"].Set(Tools.ParseTargetScoreNumberToBitmap(GameManager.Instance.GetGameStatus().targetScore));
        this["level"].Set(Tools.ParseLevelNumberToBitmap(GameManager.Instance.GetGameStatus().currentLevel));
        this["score"].Set(Tools.ParseScoreNumberToBitmap(GameManager.Instance.GetGameStatus().currentScore));
        targetTS.ResetToBeginning();
        targetTS.PlayForward();
    }

    public void ScoreScale()
    {
        scoreTS.ResetToBeginning();
        scoreTS.PlayForward();
        // Pulses the score display and spawns an effect 560 units above it.
        var ef = GameManager.Instance.GetUISpawnPool().Spawn("Effect_AddScore");
        ef.localPosition = scoreTS.transform.localPosition + Vector3.up * 560f;
    }

    #endregion

    public void OpenGift()
    {
        // The switch is refreshed before choosing the layout: sdkswitch 0 shows gift 3, and any
        // other value shows gift 2.
        PurchaseManager.GetSDKSwitch();
        GiftPopup.ShowGiftPopup(PurchaseManager.sdkswitch == 0 ? 3 : 2, delegate
        {
            GameManager.Instance.GetAudioManager().PlayAudio(Audio_Type_Enum.Audio_Type_UIWindow);
            // On purchase: 200 diamonds and 10 each of items 1 and 3. Counters are refreshed here;
            // the diamond display updates through the event.
            GameManager.Instance.GetGameStatus().ReceiveDiamond(200);
            GameManager.Instance.GetGameData().item1Count += 10;
            GameManager.Instance.GetGameData().item3Count += 10;
            UpdateItemCount();
        });
    }

    private void OnDestroy()
    {
        GameStatus.UpdateScoreEvent -= UpdateScore;
        GameStatus.UpdateDiamondEvent -= UpdateDiamond;
    }
}
