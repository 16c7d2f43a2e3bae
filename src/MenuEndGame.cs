/*
 * Runs the end-of-match screen in two phases. SaveStats commits the reward, the match record,
 * possible heli damage and the leaderboard score. ShowStats later fills one of two menu layouts
 * from the local heli's PlayerStats. Awake sets the static active reference so MenuGame can reach
 * both phases, and the canvas stays hidden until ShowStats enables it. ShowStats must pick the
 * active menu before anything else, because every SetValue lookup runs under it; Next_OnClick
 * hands control to MenuGame's exit path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuEndGame : UIMonoBehaviour
{
    public static MenuEndGame active = null;

    public Transform menu1, menu2;
    public Color victoryTextColor, defeatTextColor;

    /// <summary>
    /// Menu chosen by ShowStats: menu1 for Solo, menu2 for any other mode. SetValue and the team
    /// grid resolve their children under it, so it is null until ShowStats has run.
    /// </summary>
    Transform _activeMenu;

    #region Events

    void Awake()
    {
        Initialize();
        active = this;
        canvas.enabled = false;
    }
    #endregion
    

    public void SaveStats()
    {
        PlayerStats stats = Heli.active.stats;
        // The same CalcCoin result is added to both coin and levelPoints and is stored with the
        // match, so one value drives currency, level progress and history.
        int reward = NetworkGame.active.CalcCoin(stats);

        User.active.coin += reward;
        User.active.levelPoints += reward;
        User.Save();

        UserStats.active.AddMatch(Game.gameMode, stats.isWin, stats.kills, reward);
        UserStats.Save();

        bool repair = false;

        // The active heli is marked damaged after a team loss or a solo finish below third place.
        // For example, Solo rank 4 sets repair and rank 3 does not, while a team win never does.
        if (Game.gameMode == GameMode.Team && !stats.isWin)
            repair = true;
        else if (Game.gameMode == GameMode.Solo && stats.rank > 3)
            repair = true;

        if (repair)
        {
            UserInventory.GetHeli(UserInventory.active.activeHeliId).damaged = true;
            UserInventory.Save();
        }
        
        GameStatsData data = UserStats.active.GetGame(Game.gameMode);

        // The ranked average is posted only once this mode has at least
        // GameStatsData.rankedMatches recorded matches and the board is connected.
        if (BoardGoogle.isConnected && data.matches.Length >= GameStatsData.rankedMatches)
            BoardGoogle.PostScore(Game.gameMode, data.GetRankedAvgPoints(), null);
    }
    public void ShowStats()
    {
        _activeMenu = Game.gameMode == GameMode.Solo ? menu1 : menu2;
        canvas.enabled = true;
        menu1.gameObject.SetActive(menu1 == _activeMenu);
        menu2.gameObject.SetActive(menu2 == _activeMenu);
        // Fades the parent Graphic from 0 to 1 at 1.5 per second, which takes about two thirds of
        // a second.
        UIManager.Fade(GetComponentInParent<Graphic>(), 1.5f, 0, 1, null);

        PlayerStats stats = Heli.active.stats;
        WriteCaption(stats.isWin, Game.gameMode);
        SetValue("rank", "value", "#" + stats.rank);
        SetValue("rank", "player_name", stats.player.playerName);
        SetValue("kills", "value", stats.kills);
        // Shows the CalcCoin total, and on the lines below it the separate point values that
        // NetworkGame computes for this PlayerStats.
        SetValue("reward", "value", Utils.IntToMoney(NetworkGame.active.CalcCoin(stats)));
        SetValue("reward", "hit_points", "Hit Points : " + NetworkGame.active.CalcHitPoints(stats));
        SetValue("reward", "kill_points", "Kill Points : " + NetworkGame.active.CalcKillPoints(stats));
        SetValue("reward", "rank_points", "Rank Points : " + NetworkGame.active.CalcRankPoints(stats));

        if (Game.gameMode == GameMode.Solo)
        {
            SetValue("crates", "value", stats.crates);
            SetValue("reward", "crate_points", "Crate Points : " + NetworkGame.active.CalcCratePoints(stats));
        }
        else if (Game.gameMode == GameMode.Team)
        {
            List<PlayerStats> team_list = stats.player.team.GetAllPlayerStats();
            GridControl grid = _activeMenu.GetComponentInChildren<GridControl>();

            // Each team member's rank is set to 0 before sorting. The grid's position column comes
            // from the sorted index (i + 1), not from rank.
            foreach (var item in team_list)
                item.rank = 0;

            team_list.Sort((PlayerStats x, PlayerStats y) => { return x.CompareTo(y); });

            for (int i = 0; i < team_list.Count; i++)
            {
                Dictionary<string, object> row = CreateStatsRow(i + 1, team_list[i]);

                // The local player's row is marked by appending an asterisk to the name.
                // row["player"] holds a string, so += concatenates.
                if (team_list[i].player == Heli.active)
                    row["player"] += "*";

                grid.AddRow(row);
            }
        }
    }

    public void Next_OnClick()
    {
        MenuGame.active.ExitGame(1);
    }

    void WriteCaption(bool isWin, GameMode mode)
    {
        string title = string.Empty;

        if (isWin)
        {
            if (Game.gameMode == GameMode.Solo)
                title = "You Victory :)"; 
            else
                title = "Your Team Victory :)";
        }
        else
        {
            if (Game.gameMode == GameMode.Solo)
                title = "You Eliminated :(";
            else
                title = "Your Team Defeat :(";
        }

        // The caption text depends on win and on Solo versus any other mode; the colour depends
        // only on win.
        SetTitle(title, isWin ? victoryTextColor : defeatTextColor);
    }
    void SetTitle(string text, Color color)
    {
        // The title Text is looked up under this object rather than under the active menu, so both
        // layouts share it.
        Text title = transform.Find("title").GetComponent<Text>();
        title.text = text;
        title.color = color;
    }
    void SetValue(string parent, string child, object value)
    {
        // Throws if parent/child is missing under the active menu. Non-string values such as kill
        // counts are shown through ToString.
        Text t = _activeMenu.Find(parent).Find(child).GetComponent<Text>();
        t.text = value.ToString();
    }
    /// <summary>
    /// Builds one grid row keyed by column name. A rank of 3 appears as "3.", and heli holds the
    /// player's icon object.
    /// </summary>
    Dictionary<string, object> CreateStatsRow(int rank, PlayerStats stats)
    {
        return new Dictionary<string, object>
        {
            { "rank", rank + "." },
            { "heli", stats.player.heliIcon },
            { "player", stats.player.playerName },
            { "kills", stats.kills },
            { "hits", stats.hits },
            { "deaths", stats.deaths }
        };
    }
}
