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
    float _elapsed;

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

        _elapsed += Time.deltaTime;
        if (bar != null)
        {
            bar.percent = _duration > 0f ? 100f * _elapsed / _duration : 100f;
        }
        if (_elapsed >= _duration)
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
        _elapsed = 0f;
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

    public bool IsActive(LoadingAction action)
    {
        return _active && _action == action;
    }

    void EndLoading(LoadingStatus status)
    {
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
