/*
 * Serves as the base for networked characters. Each instance joins a static list in Awake and
 * leaves it in OnDestroy. Static helpers search that list by alive state, Photon view id or player
 * user id. Identity comes from the PhotonView and falls back to the local player when there is no
 * view or no owner.
 */
using System.Collections.Generic;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;

public class Character : MonoBehaviourPun
{
    public static List<Character> characters = new List<Character>();

    public static void Initialize()
    {
        // Replaces the list instead of clearing it, so stale entries are dropped.
        characters = new List<Character>();
    }

    public static int GetAliveCount()
    {
        // The null checks skip entries whose objects are already destroyed.
        return characters.FindAll(x => x != null && x.isAlive).Count;
    }

    public static Character FindByViewId(int viewId)
    {
        return characters.Find(x => x != null && x.viewId == viewId);
    }

    public static Character FindByPlayerId(string userId)
    {
        return characters.Find(x => x != null && x.playerId == userId);
    }

    [HideInInspector]
    public string playerName;

    public bool isAlive { get; set; }

    public int viewId
    {
        // 0 means no view, so FindByViewId(0) can match characters that have no view.
        get { return photonView != null ? photonView.ViewID : 0; }
    }

    public Player player
    {
        get { return photonView != null && photonView.Owner != null ? photonView.Owner : PhotonNetwork.LocalPlayer; }
    }

    public string playerId
    {
        get { return player != null ? player.UserId : string.Empty; }
    }

    public Vector3 position
    {
        get { return transform.position; }
    }

    protected virtual void Awake()
    {
        isAlive = true;
        characters.Add(this);
    }

    public virtual void OnDestroy()
    {
        characters.Remove(this);
    }

    public float Distance(Vector3 point)
    {
        return Vector3.Distance(transform.position, point);
    }
}
