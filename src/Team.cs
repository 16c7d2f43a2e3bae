/*
 * A team's id, color, players and buildings, with helpers for the number of living buildings and
 * the players' stats.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Team
{
    static readonly Color[] _colors = { Color.green, Color.blue, Color.red };

    public int id;
    public Color color;
    public List<BaseHeli> players = new List<BaseHeli>();
    public List<BuildObject> builds = new List<BuildObject>();

    public Team(int id)
    {
        this.id = id;
        // The color cycles with the id: 0 is green, 1 blue, 2 red, and 3 green again.
        color = _colors[Mathf.Abs(id) % _colors.Length];
    }

    public int GetAliveBuildCount()
    {
        return builds.FindAll(x => x != null && x.isAlive).Count;
    }

    public Color GetColor(float alpha)
    {
        Color c = color;
        c.a = alpha;
        return c;
    }

    public List<PlayerStats> GetAllPlayerStats()
    {
        return players.ConvertAll(x => x.stats);
    }
}
