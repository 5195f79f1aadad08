// Stand-in for NGUI's tweens, not NGUI itself: each really moves its value from `from` to `to`
// over `duration` after `delay`, along its animation curve, once (then onFinished) or ping-pong.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    /// <summary>
    /// NGUI also has a Loop style; this stub has only Once and PingPong.
    /// </summary>
    public enum Style
    {
        Once,
        PingPong
    }

    public Style style = Style.Once;
    public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
    public float delay;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private bool mStarted;
    private float mStartTime;
    private float mFactor;
    private float mDirection = 1f;

    public void AddOnFinished(EventDelegate.Callback callback)
    {
        EventDelegate.Add(onFinished, callback);
    }

    /// <summary>Back to the start value; the delay counts again from the next frame it plays.</summary>
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = 0f;
        mDirection = 1f;
        Sample(0f);
    }

    public void PlayForward()
    {
        mDirection = 1f;
        enabled = true;
    }

    private void Update()
    {
        if (!mStarted)
        {
            mStarted = true;
            mStartTime = Time.time + delay;
        }
        if (Time.time < mStartTime)
        {
            return;
        }
        mFactor += mDirection * (duration > 0f ? Time.deltaTime / duration : 1f);
        if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
        {
            mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
            mDirection = -mDirection;
        }
        if (style == Style.Once && mFactor >= 1f)
        {
            mFactor = 1f;
            Sample(1f);
            enabled = false;
            EventDelegate.Execute(onFinished);
            return;
        }
        Sample(mFactor);
    }

    private void Sample(float factor)
    {
        OnUpdate(animationCurve.Evaluate(factor));
    }

    protected abstract void OnUpdate(float value);

    /// <summary>Adds or reuses the tween on the object and plays it once, from the start.</summary>
    public static T Begin<T>(GameObject go, float duration, float delay) where T : UITweener
    {
        // NGUI's Begin also resets animationCurve to its default and clears onFinished; this stub
        // keeps the curve and the listeners already on the tween.
        T tween = go.GetComponent<T>() ?? go.AddComponent<T>();
        tween.style = Style.Once;
        tween.duration = duration;
        tween.delay = delay;
        tween.ResetToBeginning();
        tween.enabled = true;
        return tween;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float value)
    {
        transform.localPosition = from * (1f - value) + to * value;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float value)
    {
        transform.localScale = from * (1f - value) + to * value;
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float value)
    {
        GetComponent<UIWidget>().alpha = from * (1f - value) + to * value;
    }
}
