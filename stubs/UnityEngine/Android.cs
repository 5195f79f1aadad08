// Stand-in for Unity's Android bridge (UnityEngine.AndroidJavaClass / AndroidJavaObject) and for the
// game's Android activity behind UnityPlayer.currentActivity, which is not rebuilt: it writes each
// call it gets on a line of its own and answers as a phone without a store account would.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public void Call(string methodName, params object[] args)
        {
            Call<object>(methodName, args);
        }

        public virtual T Call<T>(string methodName, params object[] args)
        {
            throw new NotSupportedException("No Java object here: " + methodName);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        private readonly string className;

        public AndroidJavaClass(string className)
        {
            this.className = className;
        }

        public T GetStatic<T>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
            {
                return (T)(object)new GameActivity();
            }
            throw new NotSupportedException("No Java field here: " + className + "." + fieldName);
        }
    }

    /// <summary>
    /// The game's activity. Pay answers unpaid (OnPurchaseFailed) unless a test has set paid; the ad
    /// reports watched (OnADClick); Exit quits.
    /// </summary>
    public sealed class GameActivity : AndroidJavaObject
    {
        public static int sdkSwitch = 1;
        public static bool paid;

        public override T Call<T>(string methodName, params object[] args)
        {
            Console.WriteLine("activity: " + methodName + (args.Length > 0 ? " " + string.Join(" ", args) : ""));
            object result = null;
            switch (methodName)
            {
                case "GetSDKSwitch":
                    result = sdkSwitch;
                    break;
                case "Pay":
                    GameObject.Find("GameManager").SendMessage(paid ? "OnPurchaseConfirm" : "OnPurchaseFailed");
                    break;
                case "PlayAD":
                    GameObject.Find("GameManager").SendMessage("OnADClick");
                    break;
                case "Exit":
                    PlayerLoop.AskQuit();
                    break;
            }
            return (T)result;
        }
    }
}
