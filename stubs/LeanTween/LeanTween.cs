// Stand-in for the LeanTween plug-in (not its code): tweens of values, scales and local x positions
// and delayed calls, run frame by frame by a hidden updater object ("~LeanTween", kept across scene
// loads) on scaled time, or unscaled time with setUseEstimatedTime(true). A tween whose GameObject
// is destroyed is dropped; one whose callback throws is logged and dropped.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static LeanTweenUpdater updater;
    static int lastId;

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time) =>
        Add(gameObject, time, () => f => callOnUpdate(f == 1 ? to : from + (to - from) * f));

    public static LTDescr value(GameObject gameObject, Action<Vector3> callOnUpdate, Vector3 from, Vector3 to, float time) =>
        Add(gameObject, time, () => f => callOnUpdate(f == 1 ? to : from + (to - from) * f));

    public static LTDescr value(GameObject gameObject, Action<Color> callOnUpdate, Color from, Color to, float time) =>
        Add(gameObject, time, () => f => callOnUpdate(f == 1 ? to : Color.LerpUnclamped(from, to, f)));

    /// <summary>Scales from the scale the object has when the tween starts (after its delay).</summary>
    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () =>
        {
            Vector3 from = t.localScale;
            return f => t.localScale = f == 1 ? to : from + (to - from) * f;
        });
    }

    public static LTDescr scale(RectTransform rectTransform, Vector3 to, float time) => scale(rectTransform.gameObject, to, time);

    public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () =>
        {
            float from = t.localPosition.x;
            return f => t.localPosition = new Vector3(f == 1 ? to : from + (to - from) * f, t.localPosition.y, t.localPosition.z);
        });
    }

    /// <summary>Calls callback after delay seconds; with setRepeat(n), n times, delay apart.</summary>
    public static LTDescr delayedCall(float delay, Action callback)
    {
        var tween = Add(null, delay, null);
        tween.onLeg = callback;
        return tween;
    }

    public static LTSeq sequence() => new LTSeq();

    /// <summary>Drops the tween without calling its onComplete.</summary>
    public static void cancel(int id)
    {
        var tween = descr(id);
        if (tween != null) tween.done = true;
    }

    public static LTDescr descr(int id) => tweens.FirstOrDefault(t => t.id == id && !t.done);

    /// <summary>Freezes every tween existing now; tweens made later run.</summary>
    public static void pauseAll()
    {
        foreach (var tween in tweens) tween.paused = true;
    }

    static LTDescr Add(GameObject target, float time, Func<Action<float>> begin)
    {
        if (updater == null)
        {
            var go = new GameObject("~LeanTween");
            UnityEngine.Object.DontDestroyOnLoad(go);
            updater = go.AddComponent<LeanTweenUpdater>();
        }
        var tween = new LTDescr(++lastId, target, time, begin);
        tweens.Add(tween);
        return tween;
    }

    /// <summary>One frame for every tween; tweens made during it start with the next frame.</summary>
    internal static void UpdateAll()
    {
        foreach (var tween in tweens.ToList())
        {
            if (tween.done) continue;
            if (tween.hasTarget && tween.target == null)
            {
                tween.done = true;
                continue;
            }
            if (tween.paused) continue;
            try { tween.Advance(tween.unscaled ? Time.unscaledDeltaTime : Time.deltaTime); }
            catch (Exception e)
            {
                tween.done = true;
                Debug.LogException(e);
            }
        }
        tweens.RemoveAll(t => t.done);
    }

    internal static void Reset()
    {
        tweens.Clear();
        updater = null;
        lastId = 0;
    }
}

internal sealed class LeanTweenUpdater : MonoBehaviour
{
    void Update() => LeanTween.UpdateAll();
}

public class LTDescr
{
    public int id { get; }
    internal readonly GameObject target;
    internal readonly bool hasTarget;
    readonly float time;
    readonly Func<Action<float>> begin;
    Action<float> apply;
    Func<float, float> ease = t => t;
    Action onComplete;
    internal Action onLeg;
    internal LTDescr after;
    internal bool unscaled, paused, done;
    float delay, passed, left;
    int legs = 1, leg, endFrame;
    bool pingPong, started;

    internal LTDescr(int id, GameObject target, float time, Func<Action<float>> begin)
    {
        this.id = id;
        this.target = target;
        hasTarget = !ReferenceEquals(target, null);
        this.time = time;
        this.begin = begin;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    public LTDescr setUseEstimatedTime(bool useEstimatedTime)
    {
        unscaled = useEstimatedTime;
        return this;
    }

    /// <summary>n legs from start to end, each starting over.</summary>
    public LTDescr setRepeat(int repeat)
    {
        legs = repeat;
        pingPong = false;
        return this;
    }

    /// <summary>n one-way legs: 2 is there and back.</summary>
    public LTDescr setLoopPingPong(int loops)
    {
        legs = loops;
        pingPong = true;
        return this;
    }

    // Back: pulls under the start first; in-out uses it at both ends, so it overshoots a little at each.
    public LTDescr setEaseInOutBack() => Ease(t => t < 0.5f ? Back(2 * t) / 2 : 1 - Back(2 - 2 * t) / 2);

    // Spring: overshoots the end and settles on it in a damped swing.
    public LTDescr setEaseSpring() => Ease(t => 1 - MathF.Cos(t * MathF.PI * 2.5f) * (1 - t) * (1 - t));

    // In-bounce: hops off the start a few times, growing, before reaching the end.
    public LTDescr setEaseInBounce() => Ease(t => MathF.Abs(MathF.Cos((1 - t) * MathF.PI * 3.5f)) * t * t);

    static float Back(float t) => t * t * (2.7f * t - 1.7f);

    LTDescr Ease(Func<float, float> ease)
    {
        this.ease = ease;
        return this;
    }

    /// <summary>Delay, then legs of time seconds; the time left over at a leg's end goes on to the next.</summary>
    internal void Advance(float dt)
    {
        if (after != null)
        {
            if (!after.done) return;
            dt = after.left + (after.endFrame == Time.frameCount ? 0 : dt);   // starts where the one before ended
            after = null;
        }
        passed += dt;
        if (passed < delay) return;
        if (!started)
        {
            started = true;
            apply = begin?.Invoke();
        }
        while (true)
        {
            float t = passed - delay;
            bool back = pingPong && leg % 2 == 1;
            if (t < time)
            {
                float f = ease(t / time);
                apply?.Invoke(back ? 1 - f : f);
                return;
            }
            apply?.Invoke(back ? 0 : 1);
            onLeg?.Invoke();
            if (done) return;
            if (++leg >= legs)
            {
                done = true;
                left = t - time;
                endFrame = Time.frameCount;
                onComplete?.Invoke();
                return;
            }
            passed = t - time;
            delay = 0;
        }
    }
}

/// <summary>Each appended tween or action starts when everything appended before it has ended.</summary>
public class LTSeq
{
    LTDescr last;

    public LTSeq append(LTDescr tween)
    {
        tween.after = last;
        last = tween;
        return this;
    }

    public LTSeq append(Action callback) => append(LeanTween.delayedCall(0, callback));
}
