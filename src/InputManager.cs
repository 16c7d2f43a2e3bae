/*
 * Keeps one VirtualKey per Key in a static table. UI widgets and keyboard polling write to it, and
 * gameplay reads it through the static getters. Initialize must run before any getter or
 * VirtualButton binding, because the table is null until then. When App.isConsolePlatform is true,
 * LateUpdate refreshes the keys from Unity's Input and then derives the Speed axis and the
 * AutoMoving flag. GetDirection combines the Horizontal and Vertical axes into a normalized XZ
 * vector that is held steady over short intervals.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InputManager : MonoBehaviour
{
    /// <summary>
    /// Entries are created in Initialize and afterwards only mutated through their VirtualKey
    /// objects, so every reader sees the same state.
    /// </summary>
    static Dictionary<Key, VirtualKey> _keys;

    public static void Initialize()
    {
        _keys = new Dictionary<Key, VirtualKey>();

        // The loop starts at 1, so the Key value 0 gets no entry and looking it up throws
        // KeyNotFoundException. Every key is registered with sensitivity 1.
        for (int i = 1; i < Enum.GetValues(typeof(Key)).Length; i++)
            RegisterKey((Key)i, 1f);
    }

    static void RegisterKey(Key key, float sensitivity)
    {
        _keys[key] = new VirtualKey(key, sensitivity);
    }

    public static VirtualKey GetKey(Key key)
    {
        return _keys[key];
    }

    public static VirtualButton GetKeyButton(Key key)
    {
        return _keys[key].button;
    }

    public static float GetKeyAxis(Key key)
    {
        return _keys[key].axis;
    }

    public static bool GetKeyPress(Key key)
    {
        return _keys[key].status == KeyStatus.Press;
    }

    public static bool GetKeyDown(Key key)
    {
        return _keys[key].status == KeyStatus.Down;
    }

    public static bool GetKeyUp(Key key)
    {
        return _keys[key].status == KeyStatus.Up;
    }

    public static bool GetKeyActive(Key key)
    {
        return _keys[key].active;
    }

    static Vector3 _lastDirection;
    static float _lastDirectionTime;
    /// <summary>
    /// Calling this also updates the cached direction. A new non-zero direction is adopted only
    /// after more than 0.1 s since the last change, or when the old or new one is zero. For
    /// example, with (1,0,0) stored at 1.00 s, input (0,0,1) at 1.05 s still returns (1,0,0), and
    /// it is adopted at 1.11 s. Stopping and starting pass through at once.
    /// </summary>
    public static Vector3 GetDirection()
    {
        Vector3 direction = new Vector3(GetKeyAxis(Key.Horizontal), 0f, GetKeyAxis(Key.Vertical));
        direction.Normalize();

        if (Time.time > _lastDirectionTime + 0.1f || _lastDirection == Vector3.zero || direction == Vector3.zero)
        {
            _lastDirection = direction;
            _lastDirectionTime = Time.time;
        }

        return _lastDirection;
    }

    public static float GetDirectionAngle()
    {
        // Vector2.Angle is unsigned, so the result runs from 0 to 180, and a turn to either side
        // of forward gives the same value.
        return Vector2.Angle(Vector2.up, VectorXZ.ToV2(GetDirection()));
    }

    void LateUpdate()
    {
        // LateUpdate runs after every Update, so values read during Update reflect the previous
        // frame's polling.
        if (App.isConsolePlatform)
            UpdatePcKeys();
    }

    /// <summary>
    /// Mirrors Unity's button edges into each key's status: a press sets Down with axis zero, a
    /// release sets Up, holding sets Press and copies the axis, and idle resets to None. Afterwards
    /// Speed is forced to 0 when there is no direction, 1 with Left Shift, 0.25 with Left Control
    /// and 0.75 otherwise, with Shift winning if both are held. Pressing AutoMoving toggles it, and
    /// on frames without that press, any non-zero direction cancels it.
    /// </summary>
    void UpdatePcKeys()
    {
        foreach (KeyValuePair<Key, VirtualKey> pair in _keys)
        {
            // Key names double as Unity Input axis and button names, so each one must be defined
            // under its enum name.
            if (pair.Value.key == Key.Horizontal || pair.Value.key == Key.Vertical)
            {
                pair.Value.SetAxis(Input.GetAxis(pair.Value.name));
            }
            else
            {
                if (Input.GetButtonDown(pair.Value.name))
                {
                    pair.Value.ResetAxis();
                    pair.Value.SetStatus(KeyStatus.Down);
                }
                else if (Input.GetButtonUp(pair.Value.name))
                    pair.Value.SetStatus(KeyStatus.Up);
                else if (Input.GetButton(pair.Value.name))
                {
                    // A key already at Up is not moved back to Press while still held, but it
                    // still receives the axis value.
                    if (pair.Value.status != KeyStatus.Up)
                        pair.Value.SetStatus(KeyStatus.Press);

                    pair.Value.SetAxis(Input.GetAxis(pair.Value.name));
                }
                else
                {
                    pair.Value.ResetAxis();
                    pair.Value.SetStatus(KeyStatus.None);
                }
            }
        }

        // Speed
        if (GetDirection() == Vector3.zero)
            GetKey(Key.Speed).SetAxis(0f);
        else if (Input.GetKey(KeyCode.LeftShift))
            GetKey(Key.Speed).SetAxis(1f);
        else if (Input.GetKey(KeyCode.LeftControl))
            GetKey(Key.Speed).SetAxis(0.25f);
        else
            GetKey(Key.Speed).SetAxis(0.75f);

        // Auto-walk
        if (GetKeyDown(Key.AutoMoving))
        {
            if (GetKeyActive(Key.AutoMoving))
                GetKey(Key.AutoMoving).SetActive(false);
            else
                GetKey(Key.AutoMoving).SetActive(true);
        }
        else if (GetKeyActive(Key.AutoMoving) && GetDirection() != Vector3.zero)
        {
            GetKey(Key.AutoMoving).SetActive(false);
        }
    }
}
