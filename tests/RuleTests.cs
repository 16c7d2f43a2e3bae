/*
 * Drives the game through its menus, match setup, stats, zones, spawn points and input with xUnit
 * facts and theories, checking the results on shared static singletons such as User.active,
 * UserInventory.active, UserStats.active and the various panels' active instances. Each test first
 * builds its state through GameTest helpers (Profile, Lobby, Match, Do, Wait, Until), then asserts
 * on UI text and model fields. Expected numbers in the inline data are hand-worked from the values
 * each test sets, so changing a formula means redoing the arithmetic in the matching row.
 */
using System;
using System.Linq;
using Photon.Pun;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class RuleTests : GameTest
{
    [Theory]
    [InlineData("  ab  ", null)]
    [InlineData(" abc ", "abc")]
    [InlineData("fifteen letters x", "fifteen letters")]
    public void Name_IsTrimmedAndLimitedTo3To16(string typed, string saved)
    {
        SceneManager.LoadScene(0);
        Get<InputField>("MenuInit/playerName").text = typed;
        Do("call MenuInit Click_Next");
        Assert.Equal(saved == null ? "Enter player name (Min 3 characters)" : "", Text("MenuInit/infoPlayerName"));
        Assert.Equal(saved, User.active?.name);
    }

    [Theory]
    [InlineData("scout", "Purchased!")]
    [InlineData("titan", "Your level is not enough!")]
    [InlineData("viper", "Your coin is not enough!")]
    [InlineData("hornet", "Heli : Hornet\nPrice : ")]
    public void Shop_AnswersAndCancelBuysNothing(string id, string answer)
    {
        Lobby();
        Do("call PnlTop Click_Shop");
        Slot(id).Click_Select();
        Do("call MenuShop Click_Buy");
        // StartsWith is used because the hornet prompt goes on to show a price that this row
        // leaves out.
        Assert.StartsWith(answer, Dialog());
        Do("call DialogBox Click_Cancel");
        Assert.Null(Dialog());
        // Even the "Purchased!" row cancels at the confirmation dialog, so the coin and helicopter
        // counts from Lobby, 10000 and 2, must stay unchanged in every row.
        Assert.Equal((10000, 2), (User.active.coin, UserInventory.active.helies.Count));
    }

    [Theory]
    [InlineData(100, true)]
    [InlineData(10000, false)]
    public void Repair_ByCoinNeedsEnoughCoin(int coin, bool tooLittle)
    {
        Profile(false, coin, "scout");
        Lobby();
        Do("call MenuPlay Click_Repair", "call MenuRepair Click_SpendCoin");
        Assert.Equal(tooLittle ? "Not enough Coin! Watch video." : null, Dialog());
        // The extra 0.1 seconds lets the coin repair timer run out before its outcome is checked.
        Wait(MenuRepair.active.repairTimeByCoin + 0.1f);
        Assert.Equal(tooLittle, UserInventory.GetHeli("scout").damaged);
        Assert.Equal(tooLittle ? coin : coin - Prefab("scout").repairCost, User.active.coin);
        // The coin label must match the HC formatting of the coin value that remains.
        Assert.Equal(HC(User.active.coin), Text("PnlUser/coin"));
    }

    [Theory]
    [InlineData(1, 500, 735)]
    [InlineData(2, 250, 485)]
    public void NetworkGame_CalcCoinAndItsParts(int rank, int rankPoints, int coin)
    {
        Match(GameMode.Training, false);
        NetworkGame g = NetworkGame.active;
        (g.hitPoints, g.killPoints, g.cratePoints, g.maxRankPoints) = (5, 100, 20, 500);
        PlayerStats s = new PlayerStats(Local) { hits = 3, kills = 2, crates = 1, rank = rank };
        Assert.Equal((15, 200, 20, rankPoints, coin), (g.CalcHitPoints(s), g.CalcKillPoints(s), g.CalcCratePoints(s), g.CalcRankPoints(s), g.CalcCoin(s)));
    }

    [Fact]
    public void UserStats_RankedWindowOfTenAndRates()
    {
        UserStats.Create();
        // Fresh data has no matches, so every average and rate must come out as 0 and must not
        // divide by zero.
        Assert.Equal((0, 0f, 0f), (new GameStatsData().GetRankedAvgPoints(), new GameStatsData().GetRankedWinRate(), new GameStatsData().GetTotalKillRatio()));
        for (int i = 1; i <= 12; i++)
        {
            // Even values of i win, so 6 of the 12 matches are wins. Match i scores i kills and i
            // * 10 points, giving 78 kills in total.
            UserStats.active.AddMatch(GameMode.Team, i % 2 == 0, i, i * 10);
        }
        UserStats.Save();
        // Reset between Save and Load means the asserts read the reloaded data and not the objects
        // held in memory.
        PlayerLoop.Reset();
        UserStats.Load();
        GameStatsData g = UserStats.active.GetGame(GameMode.Team);
        Assert.Null(UserStats.active.GetGame(GameMode.Solo));
        // The ranked window keeps only the last 10 matches, i = 3..12.
        Assert.Equal((12, 6, 78, 10), (g.matchCount, g.winCount, g.killCount, g.matches.Length));
        // Over i = 3..12 the wins are 4, 6, 8, 10 and 12, which makes 5. Kills are 78 - 1 - 2 =
        // 75, and the points average is 750 / 10 = 75.
        Assert.Equal((5, 75, 75), (g.GetRankedWinCount(), g.GetRankedKillCount(), g.GetRankedAvgPoints()));
        // The rates work out as 5/10 = 50%, 75/10 = 7.5, 6/12 = 50% and 78/12 = 6.5.
        Assert.Equal((50f, 7.5f, 50f, 6.5f), (g.GetRankedWinRate(), g.GetRankedKillRatio(), g.GetTotalWinRate(), g.GetTotalKillRatio()));
    }

    [Fact]
    public void PnlRank_LookupAndLastRankPastTheTop()
    {
        Profile();
        Lobby();
        Do("call PnlTop Click_Stats");
        PnlRank r = PnlRank.active;
        RankInfo[] ranks = r.ranks;
        // A rank's maxPoints still resolves to that rank and the next rank's minPoints resolves to
        // the next rank, so the bounds are inclusive at both ends.
        Assert.Equal(ranks[0].name, r.GetRankInfo(ranks[0].maxPoints).name);
        Assert.Equal(ranks[1].name, r.GetRankInfo(ranks[1].minPoints).name);
        int top = ranks[^1].maxPoints + 1000;
        Assert.Equal(ranks[^1].name, r.GetRankInfo(top).name);
        for (int i = 0; i < 10; i++)
        {
            // Ten wins at the over-the-top score push the displayed points past the last rank's
            // maximum.
            UserStats.active.AddMatch(GameMode.Solo, true, 0, top);
        }
        Do("call MenuStats UpdateUI");
        // Past the top, the status shows the player's points over the last rank's maxPoints
        // instead of moving on to a further rank.
        Assert.Equal(ranks[^1].name.ToUpper() + "|" + Utils.IntToMoney(top) + " / " + Utils.IntToMoney(ranks[^1].maxPoints), Text("PnlRank/name") + "|" + Text("PnlRank/status"));
    }

    [Theory]
    [InlineData(DamageType.Rocket, 25f)]
    [InlineData(DamageType.BulletByNet, 50f)]
    public void Armor_ShieldRateAndItsShareOfAHit(DamageType type, float shield)
    {
        Assert.Equal(shield, Armor.GetShieldRate(type));
        Match(GameMode.Training);
        Local.MakeFullArmor();
        Local.MakeFullHealth();
        Local.photonView.RPC("CmdApplyDamage", RpcTarget.All, Local.viewId, 40f, type, Vector3.zero, Vector3.zero);
        // The shield rate is the percentage of a hit that armor absorbs. For a Rocket, a 40 hit
        // takes 10 from armor (100 to 90) and 30 from health (100 to 70).
        Assert.Equal((100f - 0.4f * shield, 60f + 0.4f * shield), (Local.armorValue, Local.healthValue));
        Local.armorValue = 0f;
        Local.photonView.RPC("CmdApplyDamage", RpcTarget.All, Local.viewId, 10f, type, Vector3.zero, Vector3.zero);
        // Once armor is at zero, the whole 10 damage reaches health. For a Rocket that is 70 to
        // 60.
        Assert.Equal(50f + 0.4f * shield, Local.healthValue);
    }

    [Theory]
    [InlineData(120f, 0f, true, true)]
    [InlineData(0f, 250f, true, false)]
    [InlineData(0f, 400f, false, false)]
    public void NetworkZone_OutInAndSafe(float x, float z, bool inZone, bool inSafe)
    {
        Match(GameMode.Training);
        NetworkZone n = NetworkZone.active;
        (n.zonePosition, n.zoneRadius, n.safeZonePosition, n.safeZoneRadius) = (Vector3.zero, 300f, new Vector3(100f, 0f, 0f), 100f);
        Vector3 p = new Vector3(x, 50f, z);
        Assert.Equal((inZone, !inZone, inSafe), (n.InZone(p), n.OutOfZone(p), n.InSafeZone(p)));
        float h = Local.healthValue;
        Fly(p, 1f);
        // After a second of flight outside the zone, health should be lower by one damageRate,
        // compared to one decimal place.
        Assert.Equal(inZone ? h : h - n.activeZone.damageRate, Local.healthValue, 1);
    }

    [Fact]
    public void NetworkGame_CountdownClosesRoomAndTeamEndsWithoutBuild()
    {
        Profile();
        Match(GameMode.Team, false);
        NetworkGame g = NetworkGame.active;
        Wait(3f);
        // With a single player, no countdown starts even after 3 seconds.
        Assert.False(g.isCountdown);
        Join("Rival");
        Until(() => g.isCountdown, 2.1f);
        // The room stays open until remainingTime reaches roomCloseTime, and it is also made
        // invisible at that moment.
        Until(() => g.remainingTime == g.roomCloseTime + 1, 12f);
        Assert.True(PhotonNetwork.CurrentRoom.IsOpen);
        Until(() => !PhotonNetwork.CurrentRoom.IsOpen, 1.1f);
        Assert.Equal((g.roomCloseTime, false, false), (g.remainingTime, PhotonNetwork.CurrentRoom.IsVisible, g.isGameStarting));
        Until(() => g.isGameStarting, g.roomCloseTime + 1.1f);
        Assert.Equal(0, g.remainingTime);
        Until(() => Local.engineReady);
        Assert.False(g.isGameCompleted);
        // Setting the first build of the local team to zero health is enough to end a Team match.
        Local.team.builds[0].health = 0f;
        Until(() => g.isGameCompleted, 1.1f);
        // The lost match gives rank 2 with no win and leaves the scout helicopter damaged.
        Assert.Equal((2, false, true), (Local.stats.rank, Local.stats.isWin, UserInventory.GetHeli("scout").damaged));
        Wait(3.1f);
        Assert.Equal("Your Team Defeat :(", Text("MenuEndGame/title"));
        // A score row is the row's cell texts joined by "|", and it holds the place, the name and
        // three zero counters.
        Assert.Contains("1.|Pilot*|0|0|0", Texts(Go("MenuEndGame/menu2/grid").transform));
    }

    [Theory]
    [InlineData(new object[] { new string[0] })]
    [InlineData(new object[] { new[] { "Rival" } })]
    public void NetworkGame_SoloDoesNotEndWhileTwoAreAliveOrOneIsAlone(string[] players)
    {
        // An empty array means the local player is alone; one rival makes two living players. The
        // match must not end in either case.
        Match(GameMode.Solo, true, players);
        Wait(2f);
        Assert.False(NetworkGame.active.isGameCompleted);
    }

    [Theory]
    [InlineData(new int[0], 1)]
    [InlineData(new[] { 1, 2 }, 3)]
    [InlineData(new[] { 1, 2, 3, 4 }, 1)]
    public void SpawnPoint_ScanAndFindTakenAndFree(int[] taken, int expected)
    {
        Match(GameMode.Training, false);
        // The local character is moved away so that it cannot block any spawn point during the
        // scan.
        Local.transform.position = new Vector3(500f, 0f, 500f);
        foreach (int id in taken)
        {
            new GameObject("c" + id).AddComponent<Character>().transform.position = SpawnPoint.Find(id).transform.position + Vector3.up * 0.9f;
        }
        // Placed 1.1 units above spawn 1, this character lies outside the scan radius of 1, so
        // spawn 1 is still free in the first row.
        new GameObject("far").AddComponent<Character>().transform.position = SpawnPoint.Find(1).transform.position + Vector3.up * 1.1f;
        // Taken points are skipped in id order, so {1, 2} yields 3. When 1 to 4 are all taken, the
        // expected result falls back to 1.
        Assert.Equal(expected, SpawnPoint.ScanAndFind(1f).id);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Polygon_GetPointsOrderAndOrientation(bool reversed)
    {
        Match(GameMode.Training, false);
        PolygonControl poly = Get<PolygonControl>("polygon");
        PointControl[] c = poly.GetControls();
        if (reversed)
        {
            // Reparenting c[1] changes the child order, so GetPoints must follow the contact chain
            // rather than the hierarchy order.
            c[1].transform.SetParent(poly.transform);
        }
        Vector3[] pts = poly.GetPoints();
        // The output may start at any control. The loop checks that it matches the control order
        // after a cyclic shift.
        int start = Array.IndexOf(pts, c[0].transform.position);
        float area = 0f;
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal(c[i].transform.position, pts[(start + i) % 4]);
            // This is a shoelace sum over x and z. A positive total means the points wind
            // counterclockwise when x is plotted across and z upward.
            area += pts[i].x * pts[(i + 1) % 4].z - pts[(i + 1) % 4].x * pts[i].z;
        }
        Assert.True(area > 0f);
        c[1].RemoveContact(c[2]);
        c[2].RemoveContact(c[1]);
        // Cutting the link between controls 1 and 2 in both directions breaks the loop. The error
        // message is prefixed with the object's name.
        Assert.Equal("polygon : Polygon points generate error!", Assert.Throws<Exception>(() => poly.GetPoints()).Message);
    }

    [Theory]
    [InlineData(0, 0, 30, 2)]
    [InlineData(1, 1, 50, 1)]
    [InlineData(2, 2, 60, 0)]
    public void SettingsPanel_ApplyMapsFrameRateAndQuality(int rate, int quality, int fps, int limit)
    {
        Lobby();
        Do("call PnlTop ShowSettings");
        SettingsPanel p = SettingsPanel.active;
        (p.frameRate.value, p.renderQuality.value) = (rate, quality);
        Do("call SettingsPanel Apply_OnClick");
        // Dropdown index 0, 1, 2 maps to 30, 50 or 60 fps and to a texture limit of 2, 1 or 0.
        // Each value must reach both the engine and Settings.active.
        Assert.Equal((fps, limit, fps, limit), (Application.targetFrameRate, QualitySettings.masterTextureLimit, Settings.active.targetFrameRate, Settings.active.masterTextureLimit));
        (p.frameRate.value, p.renderQuality.value) = (2 - rate, 2 - quality);
        Do("call PnlTop ShowSettings");
        Assert.Equal((rate, quality), (p.frameRate.value, p.renderQuality.value));
    }

    [Fact]
    public void InputManager_PcKeyStates()
    {
        App.Initialize(false);
        new GameObject("InputManager").AddComponent<InputManager>();
        Input.SetButton("Fire1", true);
        Wait(0.02f);
        // Each 0.02 second wait gives the manager time to move to the next key state: down, then
        // press, then up, then none.
        Assert.True(InputManager.GetKeyDown(Key.Fire1));
        Wait(0.02f);
        Assert.True(InputManager.GetKeyPress(Key.Fire1));
        Assert.Equal(1f, InputManager.GetKeyAxis(Key.Fire1));
        Input.SetButton("Fire1", false);
        Wait(0.02f);
        Assert.True(InputManager.GetKeyUp(Key.Fire1));
        Wait(0.02f);
        Assert.Equal((KeyStatus.None, 0f), (InputManager.GetKey(Key.Fire1).status, InputManager.GetKeyAxis(Key.Fire1)));
        // Speed is 0 when there is no movement input.
        Assert.Equal(0f, InputManager.GetKeyAxis(Key.Speed));
        Input.SetAxis("Horizontal", -0.5f);
        Wait(0.02f);
        // Half stick deflection gives a speed of 0.75. Shift raises it to 1 and Control lowers it
        // to 0.25.
        Assert.Equal((-0.5f, 0.75f), (InputManager.GetKeyAxis(Key.Horizontal), InputManager.GetKeyAxis(Key.Speed)));
        Input.SetKey(KeyCode.LeftShift, true);
        Wait(0.02f);
        Assert.Equal(1f, InputManager.GetKeyAxis(Key.Speed));
        Input.SetKey(KeyCode.LeftShift, false);
        Input.SetKey(KeyCode.LeftControl, true);
        Wait(0.02f);
        Assert.Equal(0.25f, InputManager.GetKeyAxis(Key.Speed));
        Input.SetAxis("Horizontal", 0f);
        Input.SetButton("AutoMoving", true);
        Wait(0.2f);
        Assert.True(InputManager.GetKeyActive(Key.AutoMoving));
        Input.SetAxis("Vertical", 1f);
        Wait(0.2f);
        // Any vertical input cancels auto moving once it is on.
        Assert.False(InputManager.GetKeyActive(Key.AutoMoving));
    }

    [Fact]
    public void VirtualButtonAndJoystick_TouchPath()
    {
        Scenes.mobile = true;
        Match(GameMode.Training, false);
        Wait(0.1f);
        VirtualButton b = InputManager.GetKeyButton(Key.Reload);
        Do("pointer UIGame/Reload down");
        Assert.Equal((KeyStatus.Press, b.pressColor), (b.data.status, b.graphic.color));
        Wait(0.5f);
        // Holding for half a second brings the button axis to about 0.5.
        Assert.InRange(b.data.axis, 0.45f, 0.55f);
        Do("pointer UIGame/Reload up");
        Assert.Equal((KeyStatus.None, 0f, true), (b.data.status, b.data.axis, b.audio.isPlaying));
        b.mustClick = true;
        // With mustClick set, a down followed by an up keeps the key pressed. Only a click
        // releases it.
        Do("pointer UIGame/Reload down", "pointer UIGame/Reload up");
        Assert.Equal(KeyStatus.Press, b.data.status);
        Do("pointer UIGame/Reload click");
        Assert.Equal(KeyStatus.None, b.data.status);
        // Leaving the button while it is held counts as a release.
        Do("pointer UIGame/Fire1 down", "pointer UIGame/Fire1 exit");
        Assert.Equal(KeyStatus.None, InputManager.GetKey(Key.Fire1).status);
        Joystick j = Joystick.active;
        Do("pointer UIGame/joystickArea/joystick down", "pointer UIGame/joystickArea/joystick drag 155 155");
        // A tiny drag stays at zero speed.
        Assert.Equal((0f, 0f), (j.speed, InputManager.GetKeyAxis(Key.Vertical)));
        Do("pointer UIGame/joystickArea/joystick drag 180 190");
        // The drags fit a stick centred at (150, 150) with a reach of 100. An offset of (30, 40)
        // has length 50, which gives speed 0.5 and direction (0.6, 0.8). A drag of (300, 400)
        // clamps the knob at (210, 230) with speed 1.
        Assert.Equal((0.5f, 0.6f, 0.8f), (j.speed, InputManager.GetKeyAxis(Key.Horizontal), InputManager.GetKeyAxis(Key.Vertical)));
        Do("pointer UIGame/joystickArea/joystick drag 450 550");
        Assert.Equal((new Vector3(210f, 230f, 0f), 1f), (j.transform.position, j.speed));
        j.AutoRunStart();
        Do("pointer UIGame/joystickArea/joystick drag 100 150", "pointer UIGame/joystickArea/joystick up");
        // While auto running, releasing the stick keeps full forward input and full speed.
        Assert.Equal((true, 1f, 1f), (j.autoMoving, InputManager.GetKeyAxis(Key.Vertical), InputManager.GetKeyAxis(Key.Speed)));
        Do("pointer UIGame/joystickArea/joystick down");
        Assert.False(j.autoMoving);
    }
}
