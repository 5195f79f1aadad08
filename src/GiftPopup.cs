/*
 * Shows a gift purchase popup under the UI root, with a layout that depends on giftIndex.
 * ShowGiftPopup stores the index and the purchase callback before Init, because InitUI activates
 * the "gift"+giftIndex child and its buttons. Purchase first steps through notice panels: one
 * extra tap for index 1, and two for index 5, where the second tap switches to layout 3. Only then
 * does it call PurchaseManager.Purchase. Opening sets GameManager.giftPopupIsOpen and resets
 * giftPopupTimer to 0; Close clears the flag and stores Time.time in the timer.
 */
using System;
using UnityEngine;
/// <summary>
/// 礼物界
/// </summary>
public class GiftPopup : UIManagerBase
{
    private int giftIndex;
    private Action onPurchase;
    private bool notice1;
    /// <summary>
    /// Counts taps already spent on the index-5 notices. At 0 the next tap shows notice4; at 1 it
    /// switches to layout 3. After that giftIndex is 3, so further taps go to the purchase branch.
    /// </summary>
    private int notice5;
    /// <summary>
    /// Tint for the price and exit button when PurchaseManager.sdkswitch equals 2; any other value
    /// uses white.
    /// </summary>
    private Color greyColor = new Color(0.745098054f, 0.745098054f, 0.745098054f);

    #region Prefab定位

    /// <summary>
    /// 礼物界面静态定位
    /// </summary>
    public static void ShowGiftPopup(int index, Action _onPurchase)
    {
        var go = NGUITools.AddChild(GameManager.UIRoot,
            Resources.Load<GameObject>(PathTools.GetPathByPopupType((Popup_Prefab_Type_Enum.Popup_Prefab_Type_GiftPopup))));
        go.name = "GiftPopup";
        var target = go.GetComponent<GiftPopup>();
        // Both fields must be set before Init, since InitUI builds its lookup keys from giftIndex
        // and a missing key throws in the indexer.
        target.giftIndex = index;
        target.onPurchase = _onPurchase;
        target.Init();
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

    private void InitUI()
    {
        GameManager.Instance.GetAudioManager().PlayAudio(Audio_Type_Enum.Audio_Type_UIWindow);
        GameManager.giftPopupIsOpen = true;
        GameManager.giftPopupTimer = 0f;
        // For example, giftIndex 2 activates "gift2". An index with no branch below, such as 5,
        // gets only this child.
        this["gift" + giftIndex].target.gameObject.SetActive(true);
        if (giftIndex == 1)
        {
            notice1 = true;
            this["price1"].Set(PurchaseManager.sdkswitch == 2 ? greyColor : Color.white);
            this["exitbtn1color"].Set(PurchaseManager.sdkswitch == 2 ? greyColor : Color.white);
        }
        else if (giftIndex == 2)
        {
            this["exitbtn1"].target.gameObject.SetActive(true);
            this["price2"].Set(PurchaseManager.sdkswitch == 2 ? greyColor : Color.white);
            this["exitbtn1color"].Set(PurchaseManager.sdkswitch == 2 ? greyColor : Color.white);
        }
        else if (giftIndex == 3)
        {
            this["exitbtn1"].target.gameObject.SetActive(true);
            this["exitbtn1color"].Set(Color.white);
        }
        else if (giftIndex == 4)
        {
            this["exitbtn2"].target.gameObject.SetActive(true);
            this["exitbtn2color"].Set(Color.white);
        }
    }

    public void Purchase()
    {
        GameManager.Instance.GetAudioManager().PlayAudio(Audio_Type_Enum.Audio_Type_UIClick);
        // Index 1 takes one extra tap. The first tap swaps notice1 for notice2 and reveals
        // exitbtn1; the next tap reaches the purchase branch.
        if (giftIndex == 1 && notice1)
        {
            notice1 = false;
            this["notice1"].target.gameObject.SetActive(false);
            this["notice2"].target.gameObject.SetActive(true);
            this["exitbtn1"].target.gameObject.SetActive(true);
        }
        else if (giftIndex == 5 && notice5 < 2)
        {
            if (notice5 == 0)
            {
                this["notice3"].target.gameObject.SetActive(false);
                this["notice4"].target.gameObject.SetActive(true);
            }
            else
            {
                this["gift" + giftIndex].target.gameObject.SetActive(false);
                this["notice4"].target.gameObject.SetActive(false);
                // From here the popup behaves as layout 3, so the next tap purchases product 3.
                giftIndex = 3;
                this["gift" + giftIndex].target.gameObject.SetActive(true);
                this["exitbtn1"].target.gameObject.SetActive(true);
                this["exitbtn1color"].Set(Color.white);
            }
            notice5++;
        }
        else
        {
            // Success runs onPurchase and then closes; failure only closes.
            PurchaseManager.Purchase(giftIndex, () => { onPurchase(); Close(); }, () => { Close(); });
        }
    }

    public override void Close()
    {
        GameManager.Instance.GetAudioManager().PlayAudio(Audio_Type_Enum.Audio_Type_UIClick);
        GameManager.giftPopupIsOpen = false;
        GameManager.giftPopupTimer = Time.time;
        base.Close();
    }
    #endregion
}
