/*
 * Fills a two-row grid for the game mode chosen in MenuStats: a Ranked row computed from the
 * recorded matches and a Season row taken from the running counters.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PnlStats : UIMonoBehaviour
{
    public static PnlStats active;
    public GridControl grid;

    void Awake()
    {
        Initialize();
        active = this;
    }

    public void UpdateUI()
    {
        UpdateTitle();

        var gs = UserStats.active.GetGame(MenuStats.active.gameMode);
        // A mode with no saved stats is shown from a fresh record instead.
        if (gs == null)
        {
            gs = new GameStatsData(MenuStats.active.gameMode);
        }

        var rankStatsRow = new Dictionary<string, object>();
        rankStatsRow["title"] = "Ranked";
        rankStatsRow["matches"] = gs.matches.Length;
        rankStatsRow["wins"] = gs.GetRankedWinCount();
        rankStatsRow["kills"] = gs.GetRankedKillCount();
        // Rates and ratios are formatted with two decimals, so 0.5 becomes 0.50.
        rankStatsRow["winRate"] = gs.GetRankedWinRate().ToString("f2");
        rankStatsRow["killRatio"] = gs.GetRankedKillRatio().ToString("f2");

        var seasonStatsRow = new Dictionary<string, object>();
        seasonStatsRow["title"] = "Season";
        seasonStatsRow["matches"] = gs.matchCount;
        seasonStatsRow["wins"] = gs.winCount;
        seasonStatsRow["kills"] = gs.killCount;
        seasonStatsRow["winRate"] = gs.GetTotalWinRate().ToString("f2");
        seasonStatsRow["killRatio"] = gs.GetTotalKillRatio().ToString("f2");

        // Old rows are cleared first, so repeated refreshes do not stack rows.
        grid.ClearRows();
        grid.AddRow(rankStatsRow);
        grid.AddRow(seasonStatsRow);
    }

    void UpdateTitle()
    {
        transform.Find("title").Find("text").GetComponent<Text>().text = MenuStats.active.gameMode + " Statistics";
    }
}
