// Stand-in for LeanTween (DentedPixel): starts tweens and delayed calls and advances them once a frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LeanTween
{
    private static readonly List<LTDescr> _tweens = new List<LTDescr>();
    private static int _lastId;

    static LeanTween()
    {
        // Tweens advance on EngineLoop.FrameStarted in this stub and are dropped, with ids
        // restarting from 1, on EngineLoop.Reset. The library instead creates a hidden GameObject
        // whose LeanTween component advances them in its own Update.
        EngineLoop.FrameStarted += Update;
        EngineLoop.Reset += Clear;
    }

    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        LTDescr tween = Add(null, delayTime, () => null);
        tween.setOnComplete(callback);
        return tween;
    }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        return Add(gameObject, time, () => ratio => callOnUpdate(Lerp(from, to, ratio))).MarkCallback();
    }

    public static LTDescr value(GameObject gameObject, Action<Vector3> callOnUpdate, Vector3 from, Vector3 to, float time)
    {
        return Add(gameObject, time, () => ratio => callOnUpdate(Lerp(from, to, ratio))).MarkCallback();
    }

    public static LTDescr value(GameObject gameObject, Action<Color> callOnUpdate, Color from, Color to, float time)
    {
        return Add(gameObject, time, () => ratio => callOnUpdate(new Color(
            Lerp(from.r, to.r, ratio), Lerp(from.g, to.g, ratio), Lerp(from.b, to.b, ratio), Lerp(from.a, to.a, ratio)))).MarkCallback();
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        Transform transform = gameObject.transform;
        return Add(gameObject, time, () =>
        {
            Vector3 from = transform.localPosition;
            return ratio => transform.localPosition = Lerp(from, to, ratio);
        });
    }

    public static LTDescr moveLocalX(GameObject gameObject, float to, float time) => moveLocal(gameObject, to, time, true);

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time) => moveLocal(gameObject, to, time, false);

    /// <summary>Moves the local x (or y) position alone, leaving the other axes as they are during the tween.</summary>
    private static LTDescr moveLocal(GameObject gameObject, float to, float time, bool alongX)
    {
        Transform transform = gameObject.transform;
        return Add(gameObject, time, () =>
        {
            float from = alongX ? transform.localPosition.x : transform.localPosition.y;
            return ratio =>
            {
                Vector3 position = transform.localPosition;
                if (alongX) position.x = Lerp(from, to, ratio);
                else position.y = Lerp(from, to, ratio);
                transform.localPosition = position;
            };
        });
    }

    /// <summary>Turns the local z angle to the given angle, the short way round.</summary>
    public static LTDescr rotateZ(GameObject gameObject, float to, float time)
    {
        Transform transform = gameObject.transform;
        return Add(gameObject, time, () =>
        {
            float from = transform.localEulerAngles.z;
            float target = from + ((to - from) % 360f + 540f) % 360f - 180f;
            return ratio =>
            {
                Vector3 angles = transform.localEulerAngles;
                angles.z = Lerp(from, target, ratio);
                transform.localEulerAngles = angles;
            };
        });
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform transform = gameObject.transform;
        return Add(gameObject, time, () =>
        {
            Vector3 from = transform.localScale;
            return ratio => transform.localScale = Lerp(from, to, ratio);
        });
    }

    public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time)
    {
        return Add(canvasGroup, time, () =>
        {
            float from = canvasGroup.alpha;
            return ratio => canvasGroup.alpha = Lerp(from, to, ratio);
        });
    }

    /// <summary>Stops the tween with this id, without its completion callback.</summary>
    public static void cancel(int uniqueId)
    {
        foreach (LTDescr tween in _tweens)
        {
            if (tween.id == uniqueId)
            {
                tween.Removed = true;
            }
        }
    }

    /// <summary>Stops every tween, without their completion callbacks.</summary>
    public static void cancelAll()
    {
        foreach (LTDescr tween in _tweens)
        {
            tween.Removed = true;
        }
    }

    private static LTDescr Add(UnityEngine.Object target, float time, Func<Action<float>> begin)
    {
        var tween = new LTDescr(++_lastId, target, time, begin);
        _tweens.Add(tween);
        return tween;
    }

    private static void Update()
    {
        foreach (LTDescr tween in _tweens.ToArray())
        {
            if (!tween.Removed)
            {
                tween.Advance(Time.deltaTime);
            }
        }
        _tweens.RemoveAll(tween => tween.Removed);
    }

    private static void Clear()
    {
        _tweens.Clear();
        _lastId = 0;
    }

    private static float Lerp(float from, float to, float ratio) => from + (to - from) * ratio;

    private static Vector3 Lerp(Vector3 from, Vector3 to, float ratio) =>
        new Vector3(Lerp(from.x, to.x, ratio), Lerp(from.y, to.y, ratio), Lerp(from.z, to.z, ratio));
}
