/*
 * Shows the alive-player count and the local heli's kill count as text. Update refreshes them
 * while the game is starting and the local heli exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAlive : UIMonoBehaviour
{
    public static UIAlive active = null;

    [HideInInspector]
    public Text aliveCount, killCount;

    Timer _update;

    #region Events

    void Awake()
    {
        Initialize();
        active = this;
        aliveCount = transform.Find("aliveCount").GetComponent<Text>();
        killCount = transform.Find("killCount").GetComponent<Text>();
    }
    void Update()
    {
        // The text is rewritten only when _update.IsFull(1) is also true.
        if (NetworkGame.active.isGameStarting && Heli.active != null && _update.IsFull(1))
        {
            aliveCount.text = "" + Character.GetAliveCount() + " ALIVE";
            killCount.text = "" + Heli.active.stats.kills + " KILLED";
        }
    }
    #endregion
}
