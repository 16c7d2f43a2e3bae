/*
 * Runs small UI tweens and delays as coroutines on one scene instance, exposed through static
 * methods. Awake stores that instance in _active, so it must exist before any static animation
 * call. Each coroutine stops early if its Graphic is destroyed and calls its callback only if the
 * object still exists at the end. A call rejected by its speed or target check starts nothing and
 * never runs its callback, which matters when callbacks are chained.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    static UIManager _active;

    #region Statics

    public static Vector2 GetMoveDirection(Directions direction)
    {
        // Any other direction, including Forward and Back, gives zero, so moving in it does
        // nothing.
        if (direction == Directions.Left)
            return Vector2.left;
        else if (direction == Directions.Right)
            return Vector2.right;
        else if (direction == Directions.Up)
            return Vector2.up;
        else if (direction == Directions.Down)
            return Vector2.down;

        return Vector2.zero;
    }
    public static Vector3 GetTurnDirection(Directions direction)
    {
        // Returns a rotation axis: Left and Right turn about the Z axis, Up and Down about X, and
        // Forward and Back about Y.
        if (direction == Directions.Left)
            return Vector3.forward;
        else if (direction == Directions.Right)
            return Vector3.back;
        else if (direction == Directions.Up)
            return Vector3.right;
        else if (direction == Directions.Down)
            return Vector3.left;
        else if (direction == Directions.Forward)
            return Vector3.up;
        else if (direction == Directions.Back)
            return Vector3.down;

        return Vector3.zero;
    }
    public static float GetOpacity(Graphic obj)
    {
        // A CanvasGroup on the object takes priority, so its alpha covers all children; otherwise
        // the Graphic's own colour alpha is used.
        CanvasGroup cg = obj.GetComponent<CanvasGroup>();

        if (cg != null)
            return cg.alpha;
        else
            return obj.color.a;
    }
    public static void SetOpacity(Graphic obj, float alpha)
    {
        CanvasGroup cg = obj.GetComponent<CanvasGroup>();

        if (cg != null)
        {
            cg.alpha = alpha;
        }
        else
        {
            Color c = obj.color;
            c.a = alpha;
            obj.color = c;
        }
    }
    public static float GetScale(Graphic obj)
    {
        // Reads only x, while SetScale writes the same value to all three axes.
        return obj.transform.localScale.x;
    }
    public static void SetScale(Graphic obj, float scale)
    {
        obj.transform.localScale = new Vector3(scale, scale, scale);
    }

    #endregion
    #region Animations with Callback

    public static void Move(Graphic obj, float speed, Directions direction, float duration, System.Action callback)
    {
        // Zero speed or a non-positive duration starts nothing and skips the callback.
        if (speed != 0 && duration > 0)
        {
            _active.StartCoroutine(_active.DoMove(obj, speed, direction, duration, callback));
        }
    }
    public static void Move(Graphic obj, float speed, Vector2 start, Vector2 target, System.Action callback)
    {
        if (speed != 0)
        {
            _active.StartCoroutine(_active.DoMove(obj, speed, start, target, callback));
        }
    }
    public static void Turn(Graphic obj, float speed, Directions direction, float duration, System.Action callback)
    {
        if (speed != 0 && duration > 0)
        {
            _active.StartCoroutine(_active.DoTurn(obj, speed, direction, duration, callback));
        }
    }
    public static void Scale(Graphic obj, float speed, float targetScale, System.Action callback = null)
    {
        // Nothing is started, and no callback runs, when speed is not positive or the object is
        // already at targetScale.
        if (speed > 0 && targetScale != GetScale(obj))
        {
            _active.StartCoroutine(_active.DoScale(obj, speed, targetScale, callback));
        }
    }
    public static void Scale(Graphic obj, float speed, float startScale, float targetScale, System.Action callback)
    {
        // The start value is set first, so the equality check in Scale compares against it. If
        // start equals target, the callback is skipped.
        SetScale(obj, startScale);
        Scale(obj, speed, targetScale, callback);
    }
    public static void Fade(Graphic obj, float speed, float targetOpacity, System.Action callback = null)
    {
        if (speed > 0 && targetOpacity != GetOpacity(obj))
        {
            _active.StartCoroutine(_active.DoFade(obj, speed, targetOpacity, callback));
        }
    }
    public static void Fade(Graphic obj, float speed, float startOpacity, float targetOpacity, System.Action callback)
    {
        SetOpacity(obj, startOpacity);
        Fade(obj, speed, targetOpacity, callback);
    }

    #endregion
    #region Wait with Callback
    public static void Wait(Graphic obj, float duration, System.Action callback)
    {
        _active.StartCoroutine(_active.DoWait(obj, duration, callback));
    }
    public static void RandomWait(Graphic obj, float minTime, float maxTime, System.Action callback)
    {
        // Times are rounded to tenths, and Random.Range on ints excludes the maximum. A range of
        // 0.5 to 2.0 becomes 5 to 19, giving 0.5 to 1.9 seconds.
        int minTimeInt = Mathf.RoundToInt(minTime * 10);
        int maxTimeInt = Mathf.RoundToInt(maxTime * 10);
        float duration = Random.Range(minTimeInt, maxTimeInt) / 10f;
        _active.StartCoroutine(_active.DoWait(obj, duration, callback));
    }
    #endregion

    void Awake()
    {
        _active = this;
    }

    #region Coroutines

    IEnumerator DoMove(Graphic obj, float speed, Vector2 start, Vector2 target, System.Action callback)
    {
        float distance = Vector2.Distance(start, target);
        obj.rectTransform.anchoredPosition = start;

        // distance is measured before each step, so the loop exits once the object was within 10
        // units at the start of a frame, then snaps to target. A start closer than 10 to the
        // target skips the loop entirely.
        while (obj != null && distance > 10)
        {
            distance = Vector2.Distance(obj.rectTransform.anchoredPosition, target);
            obj.rectTransform.anchoredPosition += (target - obj.rectTransform.anchoredPosition).normalized * speed * Time.deltaTime;
            yield return null;
        }

        if (obj != null)
            obj.rectTransform.anchoredPosition = target;

        if (callback != null && obj != null)
            callback();
    }
    IEnumerator DoMove(Graphic obj, float speed, Directions direction, float duration, System.Action callback)
    {
        float time = 0;
        Vector2 dir = GetMoveDirection(direction);

        while (obj != null && time < duration)
        {
            time += Time.deltaTime;
            // Moves speed units per second for duration seconds, so the travel is about speed ×
            // duration.
            obj.rectTransform.anchoredPosition += dir * speed * Time.deltaTime;
            yield return null;
        }

        if (callback != null && obj != null)
            callback();
    }
    IEnumerator DoTurn(Graphic obj, float speed, Directions direction, float duration, System.Action callback)
    {
        float time = 0;
        Vector3 dir = GetTurnDirection(direction);

        while (obj != null && time < duration)
        {
            time += Time.deltaTime;
            // Rotates by speed degrees per second about the chosen axis.
            obj.rectTransform.Rotate(dir, speed * Time.deltaTime);
            yield return null;
        }

        if (callback != null && obj != null)
            callback();
    }
    IEnumerator DoScale(Graphic obj, float speed, float targetScale, System.Action callback)
    {
        float scale = GetScale(obj);
        // The direction is fixed once, and the value steps past the target before being snapped
        // back. For example, 0.2 to 1.2 at speed 6 adds 0.1 per frame at 60 frames per second and
        // finishes in about 10 frames.
        int dir = scale > targetScale ? -1 : 1;

        while (obj != null)
        {
            scale += dir * speed * Time.deltaTime;
            SetScale(obj, scale);
            if (dir > 0 && scale > targetScale) break;
            if (dir < 0 && scale < targetScale) break;
            yield return null;
        }

        if (obj != null)
            SetScale(obj, targetScale);

        if (callback != null && obj != null)
            callback();
    }
    IEnumerator DoFade(Graphic obj, float speed, float targetOpacity, System.Action callback)
    {
        float opacity = GetOpacity(obj);
        // Follows the same step-past-then-snap scheme as DoScale, applied to opacity.
        int dir = opacity > targetOpacity ? -1 : 1;

        while (obj != null)
        {
            opacity += dir * speed * Time.deltaTime;
            SetOpacity(obj, opacity);
            if (dir > 0 && opacity > targetOpacity) break;
            if (dir < 0 && opacity < targetOpacity) break;
            yield return null;
        }

        if (obj != null)
            SetOpacity(obj, targetOpacity);

        if (callback != null && obj != null)
            callback();
    }
    IEnumerator DoWait(Graphic obj, float duration, System.Action callback)
    {
        // The callback is skipped if obj was destroyed during the wait.
        yield return new WaitForSeconds(duration);

        if (callback != null && obj != null)
            callback();
    }

    #endregion
}
