/*
 * Mutable state for one logical key: a status, an axis clamped to -1..1, an independent on/off
 * flag, and an optional link to the on-screen button that drives it. name returns the enum name,
 * which is used as the Unity input name.
 */
using UnityEngine;

public class VirtualKey
{
    Key _key;
    public Key key
    {
        get { return _key; }
    }

    KeyStatus _status;
    public KeyStatus status
    {
        get { return _status; }
    }

    float _axis;
    public float axis
    {
        get { return _axis; }
    }

    public string name
    {
        get { return _key.ToString(); }
    }

    float _sensitivity;
    bool _active;

    public bool active
    {
        get { return _active; }
    }

    public VirtualButton button;

    public VirtualKey(Key key, float sensitivity)
    {
        _key = key;
        _sensitivity = sensitivity;
    }

    /// <summary>
    /// Clears the axis and status but leaves the active flag.
    /// </summary>
    public void Reset()
    {
        ResetAxis();
        SetStatus(KeyStatus.None);
    }

    public void SetStatus(KeyStatus value)
    {
        _status = value;
    }

    public void ResetAxis()
    {
        _axis = 0f;
    }

    public void SetAxis(float value)
    {
        _axis = Mathf.Clamp(value, -1f, 1f);
    }

    public void UpdateAxis(int multiplier)
    {
        // Ramps by sensitivity per second. At sensitivity 1 and 60 frames per second, each call
        // adds about 0.017.
        SetAxis(_axis + (_sensitivity * multiplier * Time.deltaTime));
    }

    public void SetActive(bool value)
    {
        _active = value;
    }
}
