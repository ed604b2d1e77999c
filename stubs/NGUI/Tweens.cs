// Stand-in for NGUI's tweens: an enabled tween moves its value from `from` to `to` over `duration`
// seconds of unscaled time, then disables itself.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    /// <summary>
    /// NGUI's Method also has EaseInOut, BounceIn and BounceOut.
    /// </summary>
    public enum Method { Linear, EaseIn, EaseOut }

    public Method method = Method.Linear;
    public float duration = 1f;
    float factor;
    bool forward = true;

    public void Play() { Play(true); }
    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }

    void Play(bool forward)
    {
        this.forward = forward;
        enabled = true;
    }

    public void ResetToBeginning()
    {
        factor = forward ? 0 : 1;
        Sample(factor);
    }

    protected abstract void Sample(float f);

    void Update()
    {
        // Plays once, moving by Time.frameTime each frame; NGUI's UITweener also has a delay, Loop
        // and PingPong styles, an animation curve and onFinished callbacks.
        factor += (forward ? 1 : -1) * (duration > 0 ? Time.frameTime / duration : 1);
        bool done = factor >= 1 || factor <= 0;
        factor = Mathf.Clamp01(factor);
        float f = factor;
        if (method == Method.EaseIn) f = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - f));
        else if (method == Method.EaseOut) f = Mathf.Sin(0.5f * Mathf.PI * f);
        Sample(f);
        if (done) enabled = false;
    }

    protected static Vector3 Lerp(Vector3 a, Vector3 b, float f) { return a * (1 - f) + b * f; }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    public void SetStartToCurrentValue() { from = transform.localPosition; }
    protected override void Sample(float f) { transform.localPosition = Lerp(from, to, f); }
}

public class TweenRotation : UITweener
{
    public Vector3 from, to;
    public void SetStartToCurrentValue() { from = transform.localEulerAngles; }
    protected override void Sample(float f) { transform.localRotation = Quaternion.Euler(Lerp(from, to, f)); }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;
    protected override void Sample(float f) { transform.localScale = Lerp(from, to, f); }
}

public class TweenColor : UITweener
{
    public Color from = Color.white, to = Color.white;
    protected override void Sample(float f)
    {
        UIWidget w = GetComponent<UIWidget>();
        if (w != null) w.color = Color.Lerp(from, to, f);
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1, to = 1;
    protected override void Sample(float f)
    {
        UIWidget w = GetComponent<UIWidget>();
        if (w != null) w.alpha = from + (to - from) * f;
    }
}
