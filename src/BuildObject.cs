/*
 * Tracks a damageable building in a static list and in its team's builds list, finding its team by
 * teamId through NetworkGame.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildObject : MonoBehaviour
{
    public static List<BuildObject> objects = new List<BuildObject>();

    public int teamId = 1;
    public float health = 1000f;

    public bool isAlive
    {
        get { return health > 0f; }
    }

    public Team team
    {
        get { return NetworkGame.active.FindTeam(teamId); }
    }

    void Awake()
    {
        objects.Add(this);
    }

    void Start()
    {
        // The team is created first so that the team lookup below can find it.
        NetworkGame.active.CreateTeam(teamId);
        team.builds.Add(this);
    }

    void OnDestroy()
    {
        objects.Remove(this);
    }

    public void OnBulletDamage(Bullet bullet)
    {
        BaseHeli heli = bullet.owner as BaseHeli;
        // Damage applies only while the building is alive and the shooter is not a heli of this
        // team. Health can drop below zero.
        if (isAlive && (heli == null || heli.team != team))
        {
            health -= bullet.GetDamageRate();
        }
    }
}
