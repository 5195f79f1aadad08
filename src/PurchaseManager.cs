/*
 * Forwards ad, payment and SDK-switch requests to the current Android activity through
 * UnityPlayer.currentActivity, calling Java methods by name. Purchase and PlayAD store their
 * callbacks in static fields. The instance methods OnPurchaseConfirm, OnPurchaseFailed, OnADClick
 * and OnADCancel later run the stored callback if one is set. Because the fields are shared, a new
 * request replaces any earlier pending callbacks.
 */
using UnityEngine;

public class PurchaseManager : MonoBehaviour
{
    /// <summary>
    /// Stays 0 until GetSDKSwitch copies the activity's value; GameManager offers the gift popup
    /// only when it is nonzero.
    /// </summary>
    public static int sdkswitch = 0;

    /// <summary>
    /// Last requested purchase id, also passed to the activity's Pay method.
    /// </summary>
    public static int purchaseId = 0;

    public static System.Action onPurchase = null;
    public static System.Action onFailed = null;

    public static System.Action onPlay = null;
    public static System.Action onCancel = null;

    public static void GetSDKSwitch()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // Overwrites sdkswitch with the activity's return value.
                sdkswitch = jo.Call<int>("GetSDKSwitch");
            }
        }
    }

    /// <summary>
    /// Callbacks are stored before the Pay call, so they are in place whenever a confirm or fail
    /// handler runs.
    /// </summary>
    public static void Purchase(int _purchaseId, System.Action _onPurchase = null, System.Action _onFailed = null)
    {
        purchaseId = _purchaseId;
        onPurchase = _onPurchase;
        onFailed = _onFailed;

        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("Pay", purchaseId);
            }
        }
    }

    public void OnPurchaseConfirm()
    {
        if (onPurchase != null)
        {
            onPurchase();
        }
    }

    public void OnPurchaseFailed()
    {
        if (onFailed != null)
        {
            onFailed();
        }
    }

    public static void InitAD()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("InitAD");
            }
        }
    }

    /// <summary>
    /// Either callback may be null; the matching handler then does nothing.
    /// </summary>
    public static void PlayAD(System.Action _onPlay = null, System.Action _onCancel = null)
    {
        onPlay = _onPlay;
        onCancel = _onCancel;

        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("PlayAD");
            }
        }
    }

    public void OnADClick()
    {
        if (onPlay != null)
        {
            onPlay();
        }
    }

    public void OnADCancel()
    {
        if (onCancel != null)
        {
            onCancel();
        }
    }

    public static void PlayBannerAD()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("PlayBannerAD");
            }
        }
    }
}
