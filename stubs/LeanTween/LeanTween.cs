// Stand-in for the LeanTween tween library, written from the calls the scripts make. A hidden
// runner object, kept across scene loads, advances every tween each frame: values, moves, scales and
// colours reach their target in their time (linearly; the ease settings are accepted and not
// applied), onUpdate runs each step and onComplete at the end. Tweens of destroyed objects end.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LTDescr
{
    static int _nextId;

    /// <summary>
    /// Ids here come from one counter starting at 1, unlike LeanTween, whose unique ids also carry
    /// a reuse counter in the upper bits.
    /// </summary>
    public int id { get; } = ++_nextId;
    internal GameObject target;
    internal bool hasTarget;
    internal float time, passed;
    internal Func<float, object> apply;
    internal Action<float> onUpdateFloat;
    internal Action<Color> onUpdateColor;
    internal Action onComplete;

    public LTDescr setOnUpdate(Action<float> onUpdate) { onUpdateFloat = onUpdate; return this; }
    public LTDescr setOnUpdate(Action<Color> onUpdate) { onUpdateColor = onUpdate; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setEaseInOutBack() { return this; }
    public LTDescr setEaseOutExpo() { return this; }
    public LTDescr setEaseInOutSine() { return this; }
    public LTDescr setEaseInElastic() { return this; }

    /// <summary>Advances by dt; true when the tween has ended.</summary>
    internal bool Step(float dt)
    {
        if (hasTarget && !target) return true;
        passed += dt;
        float t = time <= 0 ? 1 : Mathf.Clamp01(passed / time);
        object value = apply?.Invoke(t);
        if (value is float f) onUpdateFloat?.Invoke(f);
        if (value is Color c) onUpdateColor?.Invoke(c);
        if (t < 1) return false;
        onComplete?.Invoke();
        return true;
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> _tweens = new List<LTDescr>();
    static GameObject _runner;

    class Runner : MonoBehaviour
    {
        void Update()
        {
            foreach (var tween in _tweens.ToList())
                if (_tweens.Contains(tween) && tween.Step(Time.deltaTime)) _tweens.Remove(tween);
        }
    }

    internal static void Clear() { _tweens.Clear(); }

    static LTDescr Add(GameObject target, float time, Func<float, object> apply)
    {
        if (!_runner)
        {
            _runner = new GameObject("~LeanTween");
            _runner.AddComponent<Runner>();
            UnityEngine.Object.DontDestroyOnLoad(_runner);
        }
        var tween = new LTDescr { target = target, hasTarget = target != null, time = time, apply = apply };
        _tweens.Add(tween);
        return tween;
    }

    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        return Add(gameObject, time, t => Mathf.Lerp(from, to, t));
    }

    public static LTDescr value(GameObject gameObject, Color from, Color to, float time)
    {
        return Add(gameObject, time, t => Color.Lerp(from, to, t));
    }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        return value(gameObject, from, to, time).setOnUpdate(callOnUpdate);
    }

    public static LTDescr value(GameObject gameObject, Action<Color> callOnUpdate, Color from, Color to, float time)
    {
        return value(gameObject, from, to, time).setOnUpdate(callOnUpdate);
    }

    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        return Add(null, delayTime, null).setOnComplete(callback);
    }

    static LTDescr Move(GameObject gameObject, Vector3 to, float time, bool local, bool x = true, bool y = true, bool z = true)
    {
        Transform tr = gameObject.transform;
        Vector3 from = local ? tr.localPosition : tr.position;
        return Add(gameObject, time, t =>
        {
            Vector3 now = local ? tr.localPosition : tr.position, at = Vector3.Lerp(from, to, t);
            at = new Vector3(x ? at.x : now.x, y ? at.y : now.y, z ? at.z : now.z);
            if (local) tr.localPosition = at; else tr.position = at;
            return null;
        });
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time) { return Move(gameObject, to, time, false); }
    /// <summary>A RectTransform moves its anchored position.</summary>
    public static LTDescr move(RectTransform rectTrans, Vector3 to, float time) { return Move(rectTrans.gameObject, to, time, true); }
    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time) { return Move(gameObject, to, time, true); }
    public static LTDescr moveLocalX(GameObject gameObject, float to, float time) { return Move(gameObject, new Vector3(to, 0, 0), time, true, true, false, false); }
    public static LTDescr moveLocalY(GameObject gameObject, float to, float time) { return Move(gameObject, new Vector3(0, to, 0), time, true, false, true, false); }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform tr = gameObject.transform;
        Vector3 from = tr.localScale;
        return Add(gameObject, time, t => { tr.localScale = Vector3.Lerp(from, to, t); return null; });
    }

    /// <summary>Colours the object's sprite renderer.</summary>
    public static LTDescr color(GameObject gameObject, Color to, float time)
    {
        var renderer = gameObject.GetComponent<SpriteRenderer>();
        Color from = renderer ? renderer.color : to;
        return Add(gameObject, time, t => { if (renderer) renderer.color = Color.Lerp(from, to, t); return null; });
    }

    public static void cancel(GameObject gameObject)
    {
        _tweens.RemoveAll(tw => tw.target == (object)gameObject);
    }

    public static void cancel(RectTransform rectTransform) { cancel(rectTransform.gameObject); }

    /// <summary>
    /// This stub ignores gameObject and matches on the id alone, while LeanTween also checks that
    /// the tween belongs to that object.
    /// </summary>
    public static void cancel(GameObject gameObject, int uniqueId, bool callOnComplete = false)
    {
        foreach (var tween in _tweens.Where(tw => tw.id == uniqueId).ToList())
        {
            _tweens.Remove(tween);
            if (callOnComplete) tween.onComplete?.Invoke();
        }
    }

    public static bool isTweening(int uniqueId) { return _tweens.Any(tw => tw.id == uniqueId); }
    public static bool isTweening(GameObject gameObject) { return _tweens.Any(tw => tw.target == (object)gameObject); }
}
