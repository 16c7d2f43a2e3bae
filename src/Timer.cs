/*
 * Rate limiter: IsFull returns true at most once per interval, then starts a new interval.
 */
using UnityEngine;

public struct Timer
{
    float _time;

    public bool IsFull(float interval)
    {
        float now = Time.time;
        if (now >= _time && now - _time < interval)
        {
            return false;
        }
        _time = now;
        return true;
    }
}
