/*
 * Runs a circular zone on the XZ plane through a list of steps, each a wait followed by a shrink
 * toward a smaller target circle. The master client picks each new center at random and broadcasts
 * it with CmdSetStep. Every client then starts the step from its own current circle and animates
 * it locally from elapsed time. Once the last step's shrink ends, the zone stays fixed. InZone and
 * InSafeZone compare horizontal distance with the current and target circles.
 */
using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;

[System.Serializable]
public class ZoneStep
{
    public float waitTime;
    public float shrinkTime;
    public float radius;
    public float damageRate;
}

public class NetworkZone : MonoBehaviourPun
{
    public static NetworkZone active;

    public float startRadius = 1000f;
    public List<ZoneStep> steps = new List<ZoneStep>();

    [HideInInspector] public ZoneStep activeZone;
    [HideInInspector] public int zoneIndex = -1;
    [HideInInspector] public Vector3 zonePosition;
    [HideInInspector] public float zoneRadius;
    [HideInInspector] public Vector3 safeZonePosition;
    [HideInInspector] public float safeZoneRadius;
    [HideInInspector] public bool isStarted;
    [HideInInspector] public bool isShrinking;
    [HideInInspector] public float shrinkPercent;
    [HideInInspector] public float remainingTime;
    [HideInInspector] public bool isEndCircle;

    /// <summary>
    /// The circle at the start of the current step, where each shrink interpolation begins.
    /// </summary>
    Vector3 _startPosition;
    float _startRadius;

    void Awake()
    {
        active = this;
        zonePosition = transform.position;
        zoneRadius = startRadius;
    }

    void Start()
    {
        if (NetworkGame.active.isMaster)
        {
            NextStep(0);
        }
    }

    void Update()
    {
        // Nothing updates before the first step, after the final shrink, or once time has run out.
        if (!isStarted || isEndCircle || remainingTime <= 0f)
        {
            return;
        }
        remainingTime = Mathf.Max(0f, remainingTime - Time.deltaTime);
        if (isShrinking)
        {
            // t goes from 0 to 1 as the shrink timer runs down: a shrinkTime of 20 with 5 seconds
            // left gives t = 0.75, or 75 percent.
            float t = activeZone.shrinkTime > 0f ? 1f - remainingTime / activeZone.shrinkTime : 1f;
            shrinkPercent = 100f * t;
            zonePosition = Vector3.Lerp(_startPosition, safeZonePosition, t);
            zoneRadius = Mathf.Lerp(_startRadius, safeZoneRadius, t);
        }
        if (remainingTime > 0f)
        {
            return;
        }
        if (!isShrinking)
        {
            isShrinking = true;
            // The 0.001 floor keeps a zero-length phase from counting as expired, which would stop
            // Update at its first check.
            remainingTime = Mathf.Max(activeZone.shrinkTime, 0.001f);
        }
        else
        {
            isShrinking = false;
            // Only the master moves on to the next step; other clients wait for its CmdSetStep.
            if (zoneIndex + 1 >= steps.Count)
            {
                isEndCircle = true;
            }
            else if (NetworkGame.active.isMaster)
            {
                NextStep(zoneIndex + 1);
            }
        }
    }

    void NextStep(int index)
    {
        // Picks a random point in a disk whose radius is the current radius minus the target
        // radius, so the new circle stays inside the current one; the square root spreads points
        // evenly over the area instead of bunching them at the center.
        float range = Mathf.Max(0f, zoneRadius - steps[index].radius) * Mathf.Sqrt(Random.Range(0f, 1f));
        float angle = Random.Range(0f, 2f * Mathf.PI);
        Vector3 center = zonePosition + new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle)) * range;
        photonView.RPC("CmdSetStep", RpcTarget.All, index, center);
    }

    [PunRPC]
    void CmdSetStep(int index, Vector3 center)
    {
        zoneIndex = index;
        activeZone = steps[index];
        // Each client uses its own current circle as the start of the shrink.
        _startPosition = zonePosition;
        _startRadius = zoneRadius;
        safeZonePosition = center;
        safeZoneRadius = activeZone.radius;
        remainingTime = Mathf.Max(activeZone.waitTime, 0.001f);
        shrinkPercent = 0f;
        isShrinking = false;
        isStarted = true;
    }

    public bool InZone(Vector3 p)
    {
        return DistanceXZ(p, zonePosition) <= zoneRadius;
    }

    public bool InSafeZone(Vector3 p)
    {
        return DistanceXZ(p, safeZonePosition) <= safeZoneRadius;
    }

    public bool OutOfZone(Vector3 p)
    {
        return !InZone(p);
    }

    static float DistanceXZ(Vector3 a, Vector3 b)
    {
        return new Vector2(a.x - b.x, a.z - b.z).magnitude;
    }
}
