/*
 * End-to-end scenarios each build state with the GameTest helpers, act through commands, key
 * presses and direct calls, then assert on UI text, static game objects and data reloaded from
 * disk. Persistence is checked with PlayerLoop.Reset followed by the Load calls, which read back
 * what the run saved. The tests cover profile creation, hangar, shop, repair, stats and settings,
 * then training and online matches: flight, pickups, weapons, damage, match flow, play zone, maps,
 * menus, touch input and scene helper objects. Expected values are often computed from prefab data
 * rather than written as fixed numbers.
 */
using System;
using System.Linq;
using Photon.Pun;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class JobTests : GameTest
{
    [Fact]
    public void CreateProfileOnFirstStart()
    {
        // No profile exists yet, so the scene opens the name entry menu.
        SceneManager.LoadScene(0);
        Assert.True(Root("MenuInit").GetComponent<MenuInit>().visibility);
        // The padding around the name is expected to be trimmed before it is saved.
        Get<InputField>("MenuInit/playerName").text = "  Ace Pilot  ";
        Do("call MenuInit Click_Next");
        Assert.Equal("Loading...", Text("LoadingAnim/text"));
        Assert.True(LoadingAnim.panel.visibility);
        Wait(1.6f);
        Assert.Equal("Ace Pilot|Level 1|10,000 HC", Texts(PnlUser.active.transform));
        // The reset drops the objects in memory so that the Load calls prove the profile, stats
        // and inventory were written to disk.
        PlayerLoop.Reset();
        User.Load();
        UserStats.Load();
        UserInventory.Load();
        Assert.Equal(("Ace Pilot", 10000, 1, true), (User.active.name, User.active.coin, User.active.level, User.active.firstGame));
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, User.active.id);
        Assert.Empty(UserStats.active.games);
        Assert.Equal(new[] { "scout", "falcon" }, UserInventory.active.helies.ConvertAll(h => h.id));
        Assert.Equal("scout", UserInventory.active.activeHeliId);
    }

    [Fact]
    public void StartAgainWithSavedProfile()
    {
        Profile();
        Settings.Reset();
        Settings.active.targetFrameRate = 30;
        Settings.active.soundVolume = 0.5f;
        Settings.Save();
        PlayerLoop.Reset();
        // Settings saved before the scene load must already be applied to the engine when it
        // finishes.
        SceneManager.LoadScene(0);
        Assert.Equal((30, 0.5f), (Application.targetFrameRate, AudioListener.volume));
        Assert.True(PnlTop.active != null);
        Assert.Null(Root("MenuInit"));
        // A saved profile whose id differs from this device's id is rejected on load, and the name
        // entry menu shows again.
        User.active.id = "another-device";
        User.Save();
        SceneManager.LoadScene(0);
        Assert.True(PnlTop.active == null);
        Assert.True(Root("MenuInit").GetComponent<MenuInit>().visibility);
    }

    [Fact]
    public void HangarShowsOwnedHelies()
    {
        // The damaged falcon is made active, so the hangar shows it with the repair button instead
        // of the start panel.
        Profile(false, 10000, "falcon");
        UserInventory.active.activeHeliId = "falcon";
        UserInventory.Save();
        Lobby();
        Assert.Equal("Scout||Falcon|Damaged", Texts(PnlHelies.active.content));
        Assert.Equal("falcon", PnlHelies.active.slot.heli.id);
        Heli f = Prefab("falcon");
        // The price and cost fields hold only the number, so " HC" is appended to compare them
        // with HC().
        Assert.Equal(("Falcon", HC(f.price), HC(f.repairCost)), (Text("PnlHeli/name/value"), Text("PnlHeli/price/value") + " HC", Text("PnlHeli/cost/value") + " HC"));
        // The speed bar's percent equals the raw speed stat, so the stat itself is on a 0–100
        // scale.
        Assert.Equal((f.speed.ToString(), f.speed), (Text("PnlHeli/speed/value"), Get<BarController>("PnlHeli/speed/bar").percent));
        Assert.Equal(f.rocketDamage, Get<BarController>("PnlHeli/rocketDamage/bar").percent);
        Assert.Equal(new[] { "BLUE", "BLACK" }, PnlHeli.active.skinList.options.ConvertAll(o => o.text));
        Assert.Equal("Falcon", PnlHeli.active.heli.name);
        Assert.True(Shown("MenuPlay/btn_repair"));
        Assert.False(Shown("MenuPlay/pnl_start"));
        // Selecting the sound scout saves it as active; with firstGame false neither repair nor
        // training shows, only the start panel.
        Slot("scout").Click_Select();
        Wait(0.1f);
        Assert.Equal(("scout", "Scout"), (UserInventory.active.activeHeliId, PnlHeli.active.heli.name));
        Assert.False(Shown("MenuPlay/btn_repair"));
        Assert.False(Shown("MenuPlay/btn_training"));
        Assert.True(Shown("MenuPlay/pnl_start"));
    }

    [Fact]
    public void SkinsChangeTheHeliAndItsRecord()
    {
        Lobby();
        // The next skin moves from 0 to 1, shows only that skin's object and stores the choice in
        // the inventory.
        Do("call PnlHeli Click_NextSkin");
        Assert.Equal(1, PnlHeli.active.heli.skinId);
        Assert.True(PnlHeli.active.heli.skins[1].activeSelf);
        Assert.False(PnlHeli.active.heli.skins[0].activeSelf);
        Assert.Equal(1, UserInventory.GetHeli("scout").skinId);
        // Two steps back go 1 → 0 → 2, wrapping below 0 to the last skin index.
        Do("call PnlHeli Click_PreviousSkin", "call PnlHeli Click_PreviousSkin");
        Assert.Equal(2, UserInventory.GetHeli("scout").skinId);
        // Setting the dropdown by its option text GREEN selects skin 1.
        Do("set PnlHeli/skinList GREEN");
        Assert.Equal(1, PnlHeli.active.heli.skinId);
        Assert.Equal(1, UserInventory.GetHeli("scout").skinId);
    }

    [Fact]
    public void ShopBuysAHeli()
    {
        Lobby();
        Do("call PnlTop Click_Shop");
        // Owned helies read Purchased, the others their price, and one locked behind level 5 shows
        // the level instead.
        Assert.Equal("Scout|Purchased|Falcon|Purchased|Hornet|" + HC(Prefab("hornet").price) + "|Viper|" + HC(Prefab("viper").price) + "|Titan|Level 5", Texts(PnlHelies.active.content));
        Slot("hornet").Click_Select();
        Do("call MenuShop Click_Buy");
        Assert.Equal("Heli : Hornet\nPrice : " + HC(Prefab("hornet").price), Dialog());
        Do("call DialogBox Click_Ok");
        Assert.Null(Dialog());
        // The price is taken from the 10,000 HC of the default profile, and the reload below shows
        // that coins and the new heli were saved.
        int coin = 10000 - Prefab("hornet").price;
        Assert.Equal(HC(coin), Text("PnlUser/coin"));
        Assert.Equal("Purchased", Slot("hornet").info.text);
        PlayerLoop.Reset();
        User.Load();
        UserInventory.Load();
        Assert.Equal(coin, User.active.coin);
        Assert.NotNull(UserInventory.GetHeli("hornet"));
    }

    [Fact]
    public void RepairByVideo()
    {
        Profile(false, 10000, "scout");
        Lobby();
        Do("call MenuPlay Click_Repair");
        Assert.True(MenuRepair.active.visibility);
        Assert.Equal(HC(Prefab("scout").repairCost), Text("MenuRepair/btn_spendCoin/text"));
        // The ad stub's result is static, so it is set back to Finished right away; left as
        // Skipped it would affect later tests.
        Advertisement.result = ShowResult.Skipped;
        Do("call MenuRepair Click_WatchVideo");
        Advertisement.result = ShowResult.Finished;
        Assert.True(MenuRepair.active.visibility && !UIRepair.active.visibility);
        Do("call MenuRepair Click_WatchVideo");
        Assert.Equal("Repairing", UIRepair.active.text.text);
        // The repair runs between 4.5 and 5.1 s; the heli stays damaged until it ends.
        Wait(4.5f);
        Assert.True(UserInventory.GetHeli("scout").damaged);
        Wait(0.6f);
        Assert.False(UserInventory.GetHeli("scout").damaged);
        Assert.False(UIRepair.active.visibility);
        // Repair by video costs no coins and clears the Damaged label on the slot.
        Assert.Equal((10000, ""), (User.active.coin, Slot("scout").info.text));
        Assert.True(PnlHeli.active.heli.isAlive);
        Assert.True(Shown("MenuPlay/pnl_start"));
        PlayerLoop.Reset();
        UserInventory.Load();
        Assert.False(UserInventory.GetHeli("scout").damaged);
    }

    [Fact]
    public void StatsShowRankAndRows()
    {
        Profile();
        for (int i = 0; i < 10; i++)
        {
            // Solo gets 10 matches with 4 wins and 2 kills each, Team 9 matches with one win and 1
            // kill each, giving win rates 4/10 → 40.00 and 1/9 → 11.11 in the rows below.
            UserStats.active.AddMatch(GameMode.Solo, i < 4, 2, 250);
        }
        for (int i = 0; i < 9; i++)
        {
            UserStats.active.AddMatch(GameMode.Team, i == 0, 1, 100);
        }
        UserStats.Save();
        Lobby();
        Do("call PnlTop Click_Stats");
        // The expected rank is whichever defined rank contains 250 points, so the test follows the
        // rank table.
        RankInfo r = Array.Find(PnlRank.active.ranks, x => x.Contains(250));
        Assert.Equal("Solo Rank|" + r.name.ToUpper() + "|250 / " + r.maxPoints, Texts(PnlRank.active.transform));
        Assert.Equal("Solo Statistics|Matches|Wins|Kills|Win Rate|Kill Ratio|Ranked|10|4|20|40.00|2.00|Season|10|4|20|40.00|2.00", Texts(PnlStats.active.transform));
        Do("set MenuStats/statsMode Team");
        // Team shows the first rank at 9 of 10 points, which the bar shows as 90 percent.
        Assert.Equal("Team Rank|" + PnlRank.active.ranks[0].name.ToUpper() + "|9 / 10", Texts(PnlRank.active.transform));
        Assert.Equal(90f, PnlRank.active.rankBar.percent);
        Assert.EndsWith("Ranked|9|1|9|11.11|1.00|Season|9|1|9|11.11|1.00", Texts(PnlStats.active.transform));
        Do("call MenuStats Click_Board");
        // Opening the board logs its leaderboard id, which follows the selected Team mode.
        Assert.Contains("Leaderboard leaderboard_team", log.ToString());
    }

    [Fact]
    public void SettingsShowApplyReset()
    {
        Profile();
        Settings.Reset();
        Settings.active.targetFrameRate = 30;
        Settings.active.soundVolume = 0.5f;
        Settings.Save();
        Lobby();
        Do("call PnlTop ShowSettings");
        SettingsPanel p = SettingsPanel.active;
        Assert.True(p.canvas.enabled);
        // 30 fps shows as frame rate option 0, and volume 0.5 shows as "%50".
        Assert.Equal((0, 2, 0.5f, "%50"), (p.frameRate.value, p.renderQuality.value, p.soundVolume.value, Text("SettingsPanel/soundVolume/Value")));
        Do("set SettingsPanel/soundVolume 0.25", "set SettingsPanel/showFps on", "set SettingsPanel/normalAimSens 2");
        Assert.Equal(("%25", "2.0"), (Text("SettingsPanel/soundVolume/Value"), Text("SettingsPanel/normalAimSens/Value")));
        Do("call SettingsPanel Apply_OnClick");
        Assert.False(p.canvas.enabled);
        Assert.Equal(0.25f, AudioListener.volume);
        // Turning sounds off silences the listener even though the saved volume stays 0.25, as the
        // reload below confirms.
        Do("set SettingsPanel/playSounds off", "call SettingsPanel Apply_OnClick");
        Assert.Equal(0f, AudioListener.volume);
        PlayerLoop.Reset();
        Settings.Load();
        Assert.Equal((true, false, 0.25f, 2f), (Settings.active.showFps, Settings.active.soundActive, Settings.active.soundVolume, Settings.active.normalAimSens));
        Lobby();
        // Reset puts the panel back to defaults: frame rate option 2, full volume, sounds on, FPS
        // counter off.
        Do("call PnlTop ShowSettings", "call SettingsPanel Reset_OnClick");
        p = SettingsPanel.active;
        Assert.Equal((2, 1f, true, false), (p.frameRate.value, p.soundVolume.value, p.playSounds.isOn, p.showFps.isOn));
    }

    [Fact]
    public void StartTrainingThenARoom()
    {
        Profile(true);
        Lobby();
        // The first click only shows the keybinds panel and stays in the lobby; the second starts
        // offline training with the scout.
        Do("call MenuPlay Click_Training");
        Assert.True(Shown("MenuPlay/pnlKeybinds"));
        Assert.True(PnlTop.active != null);
        Do("call MenuPlay Click_Training");
        Assert.Equal((GameMode.Training, false, "Scout"), (Game.gameMode, Game.isOnline, Local.heliName));
        Assert.False(PhotonNetwork.InRoom);
        // After leaving the match, 3.1 s is enough to return to the lobby.
        Do("call MenuGame ExitGame 1");
        Wait(3.1f);
        Do("call PnlTop Click_Play");
        Assert.True(Shown("MenuPlay/pnl_start"));
        Slot("falcon").Click_Select();
        Do("call PnlHeli Click_NextSkin", "set MenuPlay/pnl_start/gameMode Team", "call MenuPlay Click_Start");
        Until(() => Local != null);
        // A Team match runs online in a room sized by Game.maxPlayers, with the chosen heli and
        // skin.
        Assert.Equal((GameMode.Team, true, Game.maxPlayers), (Game.gameMode, Game.isOnline, (int)PhotonNetwork.CurrentRoom.MaxPlayers));
        Assert.Equal(("Falcon", 1), (Local.heliName, Local.skinId));
        Assert.True(Local.skins[1].activeSelf);
    }

    [Fact]
    public void FlightFollowsKeys()
    {
        Match(GameMode.Training);
        Assert.Equal(SpawnPoint.Find(1).transform.position, Local.position);
        // The rotors are already above 80 percent of top speed when the heli becomes controllable.
        Assert.True(Local.rotors[0].sc.speed > Local.rotors[0].sc.maxSpeed * 0.8f);
        Press("Up", 1f);
        Wait(1.5f);
        Assert.True(Local.height > 2f);
        Assert.Equal(Mathf.RoundToInt(Local.height) + " m", Text("UIGame/UIHeight/text"));
        Input.SetAxis("Vertical", 1f);
        Wait(3f);
        Assert.True(Local.position.z > 20f);
        // The speed display converts m/s to km/h by 3.6 and rounds, e.g. 10 m/s shows "36 km/h".
        Assert.Equal(Mathf.RoundToInt(Local.sch.speed * 3.6f) + " km/h", Text("UIGame/UISpeed/text"));
        Input.SetAxis("Mouse X", 2f);
        Wait(0.5f);
        Input.SetAxis("Mouse X", 0f);
        Wait(1f);
        // Mouse X at 2 for 0.5 s, then a settle second, must turn the heli to a yaw between 45°
        // and 55°.
        Assert.InRange(Local.transform.eulerAngles.y, 45f, 55f);
        // The compass strip is offset by camera yaw over 360, e.g. 90° gives 0.25, compared to
        // three decimals.
        Assert.Equal(CameraController.active.transform.eulerAngles.y / 360f, UICompass.active.image.uvRect.x, 3);
        Input.SetAxis("Vertical", 0f);
        Press("AutoMoving");
        Vector3 p = Local.position;
        Wait(1f);
        // With the Vertical axis back at 0, auto moving must still carry the heli over 10 m in a
        // second.
        Assert.True(Local.isAutoMoving && Vector3.Distance(p, Local.position) > 10f);
        Press("Zoom");
        Assert.True(Local.zoomActive);
        Assert.Equal(40f, CameraController.active.cam.fieldOfView);
        Do("key FreeViewing down");
        Wait(0.1f);
        Assert.True(Local.isFreeViewing && !UIAim.active.visibility);
        Do("key FreeViewing up");
        Wait(0.1f);
        Assert.False(Local.isFreeViewing);
        Fly(new Vector3(5000f, 900f, 0f), 0.02f);
        // A point far outside the map is clamped to half the map size in x and to the maximum
        // height in y.
        Assert.Equal((MapArea.active.mapSize / 2f, MapArea.active.maxHeigth), (Local.position.x, Local.position.y));
    }

    [Fact]
    public void ItemsArePickedUp()
    {
        Match(GameMode.Training);
        // Weapon types are sorted so the check does not depend on inventory order.
        Assert.Equal(new[] { WeaponType.MachineGun, WeaponType.RocketLauncher }, Local.inventory.weapons.ConvertAll(w => w.type).OrderBy(t => t));
        Assert.Equal((Resources.Load<Ammo>("Items/ammo_mm30").count, Resources.Load<Ammo>("Items/ammo_m260").count), (Local.inventory.GetAmmoCount(AmmoType.Mm30), Local.inventory.GetAmmoCount(AmmoType.M260)));
        Item armor = Near("armor");
        Fly(armor.transform.position);
        Assert.Equal(100f, Local.armorPercent);
        // Unity's null check reports the picked-up armor as destroyed, yet its fields can still be
        // read, as the next line does for the icon.
        Assert.True(armor == null);
        Assert.Equal(armor.itemIcon, Get<Image>("UIGame/UITakeUp/takeUp/icon").sprite);
        Assert.Equal(50f, Local.healthPercent);
        // A crate raises health from 50 to 100 and counts in the crate stat.
        Fly(Near("crate").transform.position);
        Assert.Equal((1, 100f), (Local.stats.crates, Local.healthPercent));
        // Three medic bags fill the inventory, so the medic item is left in place and a message
        // explains why.
        Local.inventory.medics = 3;
        Item medic = Near("medic");
        Fly(medic.transform.position);
        Assert.Equal("Medic bags are full!", Message());
        Assert.True(medic != null);
    }

    [Fact]
    public void WeaponsFireAndReload()
    {
        Match(GameMode.Training);
        Press("Weapon1");
        WeaponHeli w = Local.weapon;
        int a = w.GetAmmoCount();
        Assert.Equal((WeaponType.MachineGun, w.magazineSize + " / " + a), (w.type, Text("UIGame/UIWeapons/text")));
        // Holding fire for 2.5 intervals fires at 0, 1 and 2 intervals: 3 rounds.
        Press("Fire1", w.fireInterval * 2.5f);
        int m = w.magazineAmmoCount;
        Assert.Equal(w.magazineSize - 3, m);
        Press("FiringMode");
        Assert.Equal(FiringMode.Multi, w.firingMode);
        // In Multi mode even half an interval spends 2 rounds.
        Press("Fire1", w.fireInterval / 2f);
        Assert.Equal(m - 2, w.magazineAmmoCount);
        Press("Reload");
        Assert.True(UILoading.active.IsActive(LoadingAction.ReloadGun));
        Wait(w.reloadTime + 0.1f);
        // The reload takes from the reserve exactly what was fired: 3 + 2 = 5 rounds, e.g. a
        // magazine of 30 left at 25 is refilled from the reserve by 5.
        a -= w.magazineSize - m + 2;
        Assert.Equal(w.magazineSize + " / " + a, Text("UIGame/UIWeapons/text"));
        Assert.Equal((w.magazineSize, a), (w.magazineAmmoCount, w.GetAmmoCount()));
        Press("Weapon2");
        w = Local.weapon;
        a = w.GetAmmoCount();
        Do("key Fire1 down");
        // Holding fire for a whole rocket magazine empties it and starts the reload by itself; the
        // reserve then drops by one magazine.
        Wait(w.fireInterval * w.magazineSize + 0.1f);
        Assert.Equal(0, w.magazineAmmoCount);
        Assert.True(UILoading.active.IsActive(LoadingAction.ReloadRocket));
        Wait(w.reloadTime + 0.1f);
        Do("key Fire1 up");
        Assert.Equal(a - w.magazineSize, w.GetAmmoCount());
        Until(() => !UILoading.active.IsActive());
        // With nothing left to load, pressing fire plays the key button's empty sound from the UI.
        w.magazineAmmoCount = 0;
        Local.inventory.ammo[AmmoType.M260] = 0;
        Press("Fire1", 0.1f);
        AudioSource empty = Get<AudioSource>("UIGame/Fire1");
        Assert.True(empty.isPlaying && empty.clip == InputManager.GetKeyButton(Key.Fire1).sound);
        Local.inventory.medics = 1;
        Press("Repair");
        Assert.True(UILoading.active.IsActive(LoadingAction.Repair));
        Wait(5.1f);
        // One medic bag, used over 5 s, leaves health at 70 and no bags.
        Assert.Equal((70f, 0, "0"), (Local.healthPercent, Local.inventory.medics, Text("UIGame/Repair/text")));
    }

    [Fact]
    public void HitsKillsAndRespawn()
    {
        Match(GameMode.Team, true, "Rival", "Mate");
        Heli rival = Get<Heli>("Rival");
        Press("Weapon1");
        Press("Fire1", 0.25f);
        int hits = Local.stats.hits;
        Assert.True(hits > 0);
        // Each hit deals bulletDamage reduced by the target's durability in percent: 3 hits of 10
        // on durability 20 give 100 − 3·10·80/100 = 76.
        Assert.Equal(100f - hits * Local.bulletDamage * (100 - rival.durability) / 100f, rival.healthPercent, 3);
        Assert.Equal(Mathf.RoundToInt(100f - rival.healthPercent).ToString(), Text("UIGame/UIHit/hitPoint/text"));
        // With health set to 1, the next burst is sure to kill the rival.
        rival.healthValue = 1f;
        Press("Fire1", 0.15f);
        Assert.True(rival.isDead);
        Assert.Equal(("Rival destroyed", 1), (Message(), Local.stats.kills));
        Heli mate = Get<Heli>("Mate");
        mate.photonView.RPC("CmdApplyDamage", RpcTarget.All, rival.viewId, 500f, DamageType.Rocket, Vector3.zero, Vector3.zero);
        Assert.Equal("Rival|Mate", Texts(UIKillBoard.active.controls[0].transform));
        // The RPC goes out on the local heli's view with mate's view id as the attacker, so the
        // local heli is destroyed and credited to Mate.
        Local.photonView.RPC("CmdApplyDamage", RpcTarget.All, mate.viewId, 500f, DamageType.BulletByNet, Vector3.zero, Vector3.zero);
        Wait(0.02f);
        Assert.True(Local.isDead);
        Assert.Equal(("You destroyed by Mate", 1), (Message(), Local.stats.deaths));
        Assert.NotNull(UIDamage.active.transform.Find("bulletDamage(Clone)"));
        Assert.Equal("Respawning", UILoading.active.text.text);
        // Respawn takes under 10.1 s and restores full health.
        Wait(10.1f);
        Assert.Equal((true, 100f), (Local.isAlive, Local.healthPercent));
    }

    [Fact]
    public void SoloMatchFromWaitingToReward()
    {
        Profile();
        // The match is not readied so that the waiting phase and its join counter are shown.
        Match(GameMode.Solo, false);
        Wait(1.1f);
        Assert.Equal(("Waiting for Players", "JOINED : 1 / " + Game.maxPlayers), (Text("UIStart/UITime"), Text("UIStart/UIJoined/text")));
        Heli rival = Join("Rival");
        Wait(2.1f);
        Assert.Equal("JOINED : 2 / " + Game.maxPlayers, Text("UIStart/UIJoined/text"));
        Assert.StartsWith("Match Starting\n00:", Text("UIStart/UITime"));
        // Once the start countdown ends the room is closed to new players.
        Until(() => NetworkGame.active.isGameStarting, 12f);
        Assert.False(PhotonNetwork.CurrentRoom.IsOpen);
        Until(() => Local.engineReady);
        // With the only rival dead, the local heli wins in first place.
        rival.Dead();
        Until(() => NetworkGame.active.isGameCompleted, 2f);
        int reward = NetworkGame.active.CalcCoin(Local.stats);
        Assert.True(reward > 0);
        Assert.Equal((1, true), (Local.stats.rank, Local.stats.isWin));
        // The reward is added both to coins and to level points, and the solo stats record one
        // win.
        Assert.Equal((10000 + reward, reward), (User.active.coin, User.active.levelPoints));
        Assert.Equal((1, 1), (UserStats.active.GetGame(GameMode.Solo).matchCount, UserStats.active.GetGame(GameMode.Solo).winCount));
        Wait(3.1f);
        Assert.True(MenuEndGame.active.canvas.enabled);
        Assert.Equal(("You Victory :)", "#1", Utils.IntToMoney(reward)), (Text("MenuEndGame/title"), Text("MenuEndGame/menu1/rank/value"), Text("MenuEndGame/menu1/reward/value")));
        // Next leaves the room and returns to the lobby, where the new coin total shows.
        Do("call MenuEndGame Next_OnClick");
        Wait(3.1f);
        Assert.False(PhotonNetwork.InRoom);
        Assert.True(PnlTop.active != null);
        Assert.Equal(HC(10000 + reward), Text("PnlUser/coin"));
    }

    [Fact]
    public void PlayZoneShrinksAndHurts()
    {
        Match(GameMode.Training);
        NetworkZone z = NetworkZone.active;
        ZoneStep step = z.steps[0];
        Assert.Equal((0, false), (z.zoneIndex, z.isShrinking));
        Assert.Equal(Utils.TimeToStr(z.remainingTime), Text("UIGame/UIZone/text"));
        Vector3 safe = z.safeZonePosition;
        // After the first timer runs out the zone shrinks, and after shrinkTime it sits at the
        // step radius around the safe position chosen in advance.
        Wait(z.remainingTime + 0.1f);
        Assert.True(z.isShrinking);
        Assert.True(Get<BarController>("UIGame/UIZone/bar").visibility);
        Wait(step.shrinkTime);
        Assert.Equal((step.radius, safe), (z.zoneRadius, z.zonePosition));
        Assert.Equal(UIMapMini.active.WorldToMapSize(z.zoneRadius), UIMapMini.active.zone2.rectTransform.sizeDelta);
        Vector3 c = z.zonePosition;
        // The heli is put 50 units past the zone edge along the line from the centre, e.g. centre
        // (100,0,0) and radius 200 give (350,0,0); a zero centre uses the left direction.
        Fly(c - (c == Vector3.zero ? Vector3.left : c.normalized) * (step.radius + 50f), 0.02f);
        float h = Local.healthValue;
        Wait(1f);
        // Outside the zone health drops by the zone's damage rate each second, checked to one
        // decimal.
        Assert.Equal(h - z.activeZone.damageRate, Local.healthValue, 1);
        Assert.NotNull(UIDamage.active.transform.Find("zoneDamage(Clone)"));
        // Little health is left so zone damage kills within 0.1 s.
        Local.healthValue = 0.1f;
        Wait(0.1f);
        Assert.True(Local.isDead);
        Assert.Equal("You out of play zone", Message());
    }

    [Fact]
    public void MapsMarkersAndTeammates()
    {
        Match(GameMode.Team, true, "Rival", "Mate");
        Heli rival = Get<Heli>("Rival");
        Heli mate = Get<Heli>("Mate");
        Wait(0.1f);
        foreach (UIMapController map in new UIMapController[] { UIMapBig.active, UIMapMini.active })
        {
            Assert.NotNull(map.FindPlayer(Local));
            Assert.NotNull(map.FindPlayer(mate));
            // Both maps show the local heli and its teammate but not the rival.
            Assert.Null(map.FindPlayer(rival));
        }
        Press("Map");
        Assert.True(UIMapBig.active.visibility);
        Assert.False(MenuGame.active.uiGame.enabled);
        Do("pointer UIMap/UIMapBig click 120 90");
        Assert.True(UIMapBig.active.marker.enabled && UIMapMini.active.marker.enabled && UICompass.active.marker.enabled);
        Assert.True(Shown("UIMap/btnHideMarker"));
        // The big map marker, scaled by the ratio of the two unitScale values, must land on the
        // mini map marker.
        Vector2 big = UIMapBig.active.marker.rectTransform.anchoredPosition * UIMapMini.active.unitScale / UIMapBig.active.unitScale;
        Assert.True(big != Vector2.zero && Vector2.Distance(big, UIMapMini.active.marker.rectTransform.anchoredPosition) < 0.01f);
        Press("Map");
        Assert.False(UIMapBig.active.visibility);
        Assert.True(MenuGame.active.uiGame.enabled);
    }

    [Fact]
    public void MatchMenuExit()
    {
        Match(GameMode.Solo, false);
        Wait(0.1f);
        // L opens the in-match menu; exiting asks for confirmation first, and confirming leaves
        // the room within 3.1 s.
        Press("L");
        Assert.True(MenuGame.active.canvas.enabled);
        Do("call MenuGame ExitGame");
        Assert.Equal("Do you want to exit the match?", Dialog());
        Assert.Equal("Yes", Text("DialogBox/btn_ok/text"));
        Do("call DialogBox Click_Ok");
        Assert.True(Game.hasExited);
        Wait(3.1f);
        Assert.False(PhotonNetwork.InRoom);
        Assert.True(PnlTop.active != null);
    }

    [Fact]
    public void TouchControls()
    {
        // Must be set before the match starts so the scene loads with touch controls.
        Scenes.mobile = true;
        Match(GameMode.Training);
        Assert.True(App.isMobilePlatform);
        float y = Local.height;
        Do("pointer UIGame/Up down");
        Wait(1f);
        // Holding the on-screen Up button keeps the Up key pressed and releasing clears it, and
        // the hold lifts the heli over 2 m.
        Assert.Equal(KeyStatus.Press, InputManager.GetKey(Key.Up).status);
        Do("pointer UIGame/Up up");
        Assert.Equal(KeyStatus.None, InputManager.GetKey(Key.Up).status);
        Assert.True(Local.height > y + 2f);
        Do("pointer UIGame/joystickArea/joystick down", "pointer UIGame/joystickArea/joystick drag 150 300");
        // A drag straight up gives no turn and full Vertical and Speed axes.
        Assert.Equal((0f, 1f, 1f), (InputManager.GetKeyAxis(Key.Horizontal), InputManager.GetKeyAxis(Key.Vertical), InputManager.GetKeyAxis(Key.Speed)));
        Assert.StartsWith("Id : 0\nStatus : Moved", Text("TouchTesting/text"));
        Wait(2f);
        Assert.True(Local.position.z > 10f);
        Do("pointer UIGame/joystickArea/joystick up");
        // Releasing the joystick resets the axes and clears the touch readout.
        Assert.Equal((0f, 0f), (InputManager.GetKeyAxis(Key.Vertical), InputManager.GetKeyAxis(Key.Speed)));
        Assert.Equal("- - -", Text("TouchTesting/text"));
    }

    [Fact]
    public void HelperObjects()
    {
        Match(GameMode.Training, false);
        Wait(0.1f);
        // Spawn points lie on the ground at y 0 and have no renderer.
        Assert.Equal(new[] { 1, 2, 3, 4 }, SpawnPoint.points.ConvertAll(p => p.id));
        Assert.All(SpawnPoint.points, p => Assert.Equal((0f, null), (p.transform.position.y, p.GetComponent<Renderer>())));
        // With the local heli standing on point 1, a scan with radius 1 gives point 2.
        Assert.Equal(SpawnPoint.Find(2), SpawnPoint.ScanAndFind(1f));
        Assert.Null(Root("flag"));
        Assert.False(Get<ItemSpawner>("items0").visibility);
        Wait(1f);
        // The item spawner is hidden at first and removed within a second, leaving items such as a
        // machine gun.
        Assert.Null(Root("items0"));
        Assert.NotNull(Near("machinegun"));
    }

    [Fact]
    public void PolygonZone()
    {
        Match(GameMode.Training, false);
        Wait(0.1f);
        PolygonControl poly = Get<PolygonControl>("polygon");
        Zone zone = poly.CreateZone();
        // The zone takes the control points' positions and the polygon's depth.
        Assert.Equal(poly.GetControls().Select(c => c.transform.position), zone.points);
        Assert.Equal(poly.deepth, zone.depth);
        Assert.Equal((250f, 250f), (poly.transform.position.x, poly.transform.position.z));
    }
}
