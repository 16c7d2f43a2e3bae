/*
 * Moves a speed value toward a target each frame, using separate acceleration and deceleration
 * rates, and combines it with a normalized direction to give a velocity.
 */
using System;
using UnityEngine;

[Serializable]
public class SpeedController
{
    public float acceleration = 10f;
    public float deceleration = 10f;
    public float maxSpeed = 10f;

    Vector3 _direction = Vector3.forward;

    public float speed { get; set; }

    public Vector3 direction
    {
        set { _direction = value.normalized; }
    }

    public Vector3 velocity
    {
        get { return _direction * speed; }
    }

    public bool isMoving
    {
        get { return speed > 0f; }
    }

    public void Acceleration(float rate = 1f)
    {
        // rate is clamped to 0–1, so a rate of 0.5 with maxSpeed 10 eases the speed toward 5,
        // using deceleration if the speed is already above that.
        float target = maxSpeed * Mathf.Clamp01(rate);
        speed = Mathf.MoveTowards(speed, target, (speed < target ? acceleration : deceleration) * Time.deltaTime);
    }

    public void Deceleration()
    {
        speed = Mathf.MoveTowards(speed, 0f, deceleration * Time.deltaTime);
    }
}
