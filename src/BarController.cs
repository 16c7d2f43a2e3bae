/*
 * Drives a UI bar whose fill image is scaled horizontally from a value clamped to 0–100 percent.
 * Setting percent jumps straight there and cancels any animation. ApplyNewPercent instead lets
 * Update move the value toward a clamped target, so the whole change takes about animationTime
 * seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class BarController : UIMonoBehaviour
{
    public Image fill;
    public float animationTime = 0.5f;

    float _percent;
    float _target;
    float _speed;
    bool _animating;

    #region Events

    void Awake()
    {
        Initialize();
        OnAwake();
    }

    void Update()
    {
        if (_animating)
        {
            SetFill(Mathf.MoveTowards(_percent, _target, _speed * Time.deltaTime));
            // Animation stops once MoveTowards lands exactly on the target.
            _animating = _percent != _target;
        }
    }
    #endregion

    public virtual void OnAwake()
    {
    }

    public float percent
    {
        get { return _percent; }
        set
        {
            _animating = false;
            SetFill(value);
        }
    }

    public Color color
    {
        set { fill.color = value; }
    }

    public void ApplyIncrease(float fromPercent, float amount)
    {
        percent = fromPercent;
        ApplyNewPercent(fromPercent + amount);
    }

    public void ApplyNewPercent(float percent)
    {
        _target = Mathf.Clamp(percent, 0f, 100f);
        // Speed is picked so the whole gap closes in animationTime: going from 20 to 70 with 0.5 s
        // gives 100 per second. The 0.01 floor keeps the speed positive.
        _speed = Mathf.Max(Mathf.Abs(_target - _percent) / animationTime, 0.01f);
        _animating = true;
    }

    public void StopAnimation()
    {
        _animating = false;
    }

    void SetFill(float value)
    {
        _percent = Mathf.Clamp(value, 0f, 100f);
        if (fill != null)
        {
            fill.transform.localScale = new Vector3(_percent / 100f, 1f, 1f);
        }
    }
}
