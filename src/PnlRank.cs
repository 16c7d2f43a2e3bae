/*
 * Shows the player's rank for the game mode chosen in MenuStats. RankInfo defines inclusive point
 * ranges, and PnlRank picks the first range that holds a score, falling back to the last entry.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public struct RankInfo
{
    public Sprite icon;
    public string name;
    public int minPoints;
    public int maxPoints;

    public bool Contains(int points)
    {
        return points >= minPoints && points <= maxPoints;
    }
}

public class PnlRank : UIMonoBehaviour
{
    public static PnlRank active;
    public Image rankIcon;
    public Text rankStatus;
    public Text rankName;
    public BarController rankBar;
    public RankInfo[] ranks;

    void Awake()
    {
        Initialize();
        active = this;
    }

    public void UpdateUI()
    {
        UpdateTitle();

        var gs = UserStats.active.GetGame(MenuStats.active.gameMode);
        if (gs == null)
        {
            gs = new GameStatsData(MenuStats.active.gameMode);
        }

        // Until enough matches are played, the panel shows the rank for 0 points and placement
        // progress: 3 of 10 matches gives 30%.
        if (GameStatsData.rankedMatches > gs.matches.Length)
        {
            RankInfo rank = GetRankInfo(0);
            rankIcon.sprite = rank.icon;
            rankName.text = rank.name.ToUpper();
            rankStatus.text = gs.matches.Length + " / " + GameStatsData.rankedMatches;
            rankBar.percent = 100f * gs.matches.Length / GameStatsData.rankedMatches;
        }
        else
        {
            int points = gs.GetRankedAvgPoints();
            RankInfo rank = GetRankInfo(points);
            rankIcon.sprite = rank.icon;
            rankName.text = rank.name.ToUpper();
            rankStatus.text = Utils.IntToMoney(points) + " / " + Utils.IntToMoney(rank.maxPoints);
            // After placement, the bar shows average points against the rank's upper bound: 1500
            // points in a rank ending at 2000 gives 75%.
            rankBar.percent = (100f * points) / rank.maxPoints;
        }
    }

    void UpdateTitle()
    {
        transform.Find("title").Find("text").GetComponent<Text>().text = MenuStats.active.gameMode + " Rank";
    }

    public RankInfo GetRankInfo(int points)
    {
        foreach (var r in ranks)
        {
            if (r.Contains(points))
            {
                return r;
            }
        }

        // Scores outside every range, such as above the top maximum, get the last rank.
        return ranks[ranks.Length - 1];
    }
}
