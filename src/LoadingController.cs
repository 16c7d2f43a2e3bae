/*
 * Runs one timed action at a time, with an optional label and progress bar. Its callback is called
 * once: with Done when the time runs out, or with Cancel when the action is cancelled or replaced.
 * StartLoading cancels any running action first, so the old callback gets Cancel before the new
 * action begins. Subclasses hook in through the virtual OnAwake, OnStart, OnStartLoading and
 * OnEndLoading methods.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LoadingController : UIMonoBehaviour
{
    public Text text;
    public BarController bar;

    Action<LoadingStatus, LoadingAction> _callback;
    LoadingAction _action;
    bool _active;
    float _duration;
    float _endTime;

    #region Events

    void Awake()
    {
        Initialize();
        OnAwake();
    }

    void Start()
    {
        OnStart();
    }

    void Update()
    {
        if (!_active)
        {
            return;
        }

        if (bar != null)
        {
            // Shows elapsed time as a percent: a duration of 4 with 1 second left gives 75, and a
            // zero duration shows 100.
            bar.percent = _duration > 0f ? 100f * (1f - (_endTime - Time.time) / _duration) : 100f;
        }
        if (Time.time >= _endTime)
        {
            EndLoading(LoadingStatus.Done);
        }
    }
    #endregion

    public virtual void OnAwake()
    {
    }

    public virtual void OnStart()
    {
    }

    public virtual void OnStartLoading()
    {
    }

    public virtual void OnEndLoading()
    {
    }

    public void StartLoading(float duration, string text, LoadingAction action, Action<LoadingStatus, LoadingAction> callback)
    {
        CancelLoading();

        _duration = duration;
        _endTime = Time.time + duration;
        _action = action;
        _callback = callback;
        _active = true;

        if (this.text != null)
        {
            this.text.text = text;
        }
        if (bar != null)
        {
            bar.percent = 0f;
        }
        visibility = true;
        OnStartLoading();
    }

    public void CancelLoading()
    {
        if (_active)
        {
            EndLoading(LoadingStatus.Cancel);
        }
    }

    public bool IsActive()
    {
        return _active;
    }

    /// <summary>
    /// True only while an action of the given type is running.
    /// </summary>
    public bool IsActive(LoadingAction action)
    {
        return _active && _action == action;
    }

    void EndLoading(LoadingStatus status)
    {
        // The callback and action are copied and the state is cleared before the call, so the
        // callback can start a new loading without it being wiped.
        var callback = _callback;
        var action = _action;
        _active = false;
        _callback = null;
        visibility = false;
        OnEndLoading();

        if (callback != null)
        {
            callback(status, action);
        }
    }
}
