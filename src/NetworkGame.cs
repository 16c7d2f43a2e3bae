/*
 * Runs one match in a Unity scene on top of Photon. Awake stores the instance in the static field
 * and subscribes it to Photon callbacks. Start spawns a networked player online, or spawns a
 * helicopter and starts the game locally when offline. On the master client, Update counts down
 * the lobby timer, closes the room, and sends the CmdStartGame and CmdEndGame RPCs to all clients
 * through NetworkPlayer.active. OnStartGame and OnEndGame set flags so that later calls do
 * nothing. The Calc methods turn PlayerStats into coin.
 */
using Photon.Pun;
using Photon.Realtime;
using ExitGames.Client.Photon;
using System;
using System.Collections.Generic;
using UnityEngine;

public class NetworkGame : MonoBehaviour, IConnectionCallbacks, IInRoomCallbacks, IPunOwnershipCallbacks {

    #region Static
    /// <summary>
    /// Set in Awake, so the most recently awakened instance is the one all other code reaches.
    /// </summary>
    public static NetworkGame active;

    /// <summary>
    /// Compares UserId against each entry in PhotonNetwork.PlayerList in order and returns null
    /// when none match.
    /// </summary>
    public static Player FindPlayerById(string id) {
        Player[] players = PhotonNetwork.PlayerList;
        foreach (Player player in players) {
            if (player.UserId == id) {
                return player;
            }
        }
        return null;
    }
    #endregion

    #region Variables
    [Header("Start Params")]
    public bool isCountdown = false;

    public int minPlayerCount = 0;

    /// <summary>
    /// Seconds left in the lobby countdown; only the master decrements it, and it is clamped at 0.
    /// </summary>
    public int remainingTime = 0;

    /// <summary>
    /// Once the countdown reaches or drops below this value, the master closes and hides the room.
    /// </summary>
    public int roomCloseTime = 0;

    public List<Team> teams = new List<Team>();

    [Header("Item Params")]
    public int maxItemCount = 0;

    [Header("Zone Params")]
    public NetworkZone zone;

    [Header("Reward Params")]
    public int hitPoints = 0;
    
    public int killPoints = 0;

    public int cratePoints = 0;

    public int maxRankPoints = 0;

    private Timer _timer = new Timer();

    #endregion

    #region Properties 

    public bool isConnected {
        get;
        set;
    }

    public bool isGameStarting {
        get;
        set;
    }

    public bool isGameCompleted {
        get;
        set;
    }

    /// <summary>
    /// Offline play counts as master, so master-only branches also run locally.
    /// </summary>
    public bool isMaster {
        get {
            return PhotonNetwork.IsMasterClient || !Game.isOnline;
        }
    }

    /// <summary>
    /// Indexes the list directly, so this and team2 throw unless the teams list holds at least two
    /// entries.
    /// </summary>
    public Team team1 {
        get {
            return teams[0];
        }
    }

    public Team team2 {
        get {
            return teams[1];
        }
    }

    public Team myTeam {
        get {
            return Heli.active.team;
        }
    }

    /// <summary>
    /// Returns team1 whenever myTeam is not team1, including when it is neither team.
    /// </summary>
    public Team rivalTeam {
        get {
            return team1 == myTeam ? team2 : team1;
        }
    }

    #endregion

    void Awake() {
        active = this;
        isConnected = true;
        isGameStarting = false;
        isGameCompleted = false;
        PhotonNetwork.AddCallbackTarget(this);
    }

    void Start() {
        if (Game.isOnline) {
            PhotonNetwork.Instantiate("Network/NetworkPlayer", Vector3.zero, Quaternion.identity);
        }
        else {
            string prefabName = "Helies/" + Game.heliName;
            SpawnPoint spot = SpawnPoint.ScanAndFind(1.0f);
            Instantiate(Resources.Load<GameObject>(prefabName), spot.transform.position, spot.transform.rotation);
            // Offline start goes straight to OnStartGame after one second, with no RPC.
            Invoke("OnStartGame", 1.0f);
        }
    }

    void OnDestroy() {
        PhotonNetwork.RemoveCallbackTarget(this);
    }

    public Team FindTeam(int id) {
        return teams.Find(x => x.id == id);
    }

    /// <summary>
    /// A repeated id is ignored, so each id appears at most once.
    /// </summary>
    public void CreateTeam(int id) {
        if (FindTeam(id) == null) {
            teams.Add(new Team(id));
        }
    }

    void Update() {
        // Only the online master drives the countdown and the end check, and only once the UI is
        // ready and the game has not been exited.
        if (!Game.isOnline || !Game.isUIReady || Game.hasExited || !isMaster) {
            return;
        }

        //Console client
        if (App.isConsolePlatform && Input.GetKeyDown(KeyCode.P)) {
            // Forces the countdown to zero; later ticks then close the room if it is open and send
            // the start RPC.
            remainingTime = 0;
            isCountdown = true;
            return;
        }

        // Ticks are gated by _timer with an interval of 1.0f, and the countdown runs only until
        // the game is starting.
        if (!isGameStarting && _timer.IsFull(1.0f)) {
            if (isCountdown) {
                remainingTime--;
                if (remainingTime < 0) {
                    remainingTime = 0;
                }
                NetworkPlayer.active.photonView.RPC("CmdUpdateTime", RpcTarget.All, isCountdown, remainingTime);
            }
            else {
                // The countdown begins once the joined count reaches minPlayerCount; with the
                // default of 0 it begins on the first tick.
                isCountdown = (UIJoined.active.playerCount >= minPlayerCount);
            }

            // Closing takes priority over starting. For example, with roomCloseTime 5, the tick
            // that reaches 5 only closes the room, and CmdStartGame goes out on the tick where
            // remainingTime is below 1. The start RPC repeats each tick until isGameStarting is
            // set.
            if (isCountdown && remainingTime <= roomCloseTime && PhotonNetwork.CurrentRoom.IsOpen) {
                CloseRoom();
            }
            else if (isCountdown && remainingTime < 1) {
                NetworkPlayer.active.photonView.RPC("CmdStartGame", RpcTarget.All);
            }
        }
        else if (isGameStarting && !isGameCompleted && _timer.IsFull(1.0f) && CheckGameCompleted(Game.gameMode)) {
            NetworkPlayer.active.photonView.RPC("CmdEndGame", RpcTarget.All);
        }
    }

    bool CheckGameCompleted(GameMode mode) {
        bool isCompleted = false;
        if (mode == GameMode.SingleCompetitive) {
            // In single competitive mode the game ends when more than one character exists and
            // fewer than two are alive.
            if (Character.characters.Count > 1 && Character.GetAliveCount() < 2) {
                isCompleted = true;
            }
        }
        else if (mode == GameMode.Team) {
            foreach (Team team in teams) {
                // In team mode the first team with no alive builds ends the game.
                if (team.GetAliveBuildCount() < 1) {
                    isCompleted = true;
                    break;
                }
            }
        }
        return isCompleted;
    }

    public int CalcHitPoints(PlayerStats stats) {
        return stats.hits * hitPoints; 
    }

    public int CalcKillPoints(PlayerStats stats) {
        return stats.kills * killPoints; 
    }

    public int CalcCratePoints(PlayerStats stats) {
        return stats.crates * cratePoints; 
    }

    public int CalcRankPoints(PlayerStats stats) {
        // The score scales inversely with rank: maxRankPoints 100 and rank 3 gives 33.33, which
        // rounds to 33.
        return Mathf.RoundToInt((float)maxRankPoints / stats.rank);
    }

    public int CalcCoin(PlayerStats stats) {
        return CalcHitPoints(stats) + CalcKillPoints(stats) + CalcCratePoints(stats) + CalcRankPoints(stats);
    }

    #region Public
    public void DoConnectionError(string message) {
        DialogBox.Show(message, "Exit", string.Empty, MenuGame.active.ExitGame);
    }

    public void CloseRoom() {
        Debug.Log("CloseRoom()");
        if (PhotonNetwork.CurrentRoom.IsOpen) {
            PhotonNetwork.CurrentRoom.IsOpen = false;
            PhotonNetwork.CurrentRoom.IsVisible = false;
        }
    }

    public void OnStartGame() {
        Debug.Log("OnStartGame()");
        // Guards against running the start twice when the RPC arrives more than once.
        if (!isGameStarting) {
            isGameStarting = true;

            Heli.active.OnStartGame();

            //Spawn zone if master....
            if (isMaster && zone != null) {
                PhotonNetwork.InstantiateSceneObject("Network/" + zone.name, Vector3.zero, Quaternion.identity);
            }

            ItemSpawner[] spots = GameObject.FindObjectsOfType<ItemSpawner>();
            foreach (ItemSpawner spot in spots) {
                // The item cap is checked against Item.items.Count before each spawner, and only
                // the master spawns.
                if (isMaster && maxItemCount > Item.items.Count) {
                    spot.Spawn();
                }

                // Spawners are destroyed on every client when destroyHelpers is set, after any
                // spawn.
                if (Game.active.destroyHelpers) {
                    Destroy(spot.gameObject);
                }
            }
        }
    }

    public void OnEndGame() {
        Debug.Log("OnEndGame()");
        if (!isGameCompleted) {
            isGameCompleted = true;
            Heli.active.OnEndGame();
        }
    }
    #endregion

    #region IConnectionCallbacks
    public void OnConnected() { }

    public void OnConnectedToMaster() { }

    public void OnDisconnected(DisconnectCause cause) {
        // Marks the session as disconnected and shows a dialog whose only button exits the game.
        isConnected = false;
        DoConnectionError("Connection error! " + cause);
    }

    public void OnRegionListReceived(RegionHandler regionHandler) { }

    public void OnCustomAuthenticationResponse(Dictionary<string, object> data) { }

    public void OnCustomAuthenticationFailed(string debugMessage) { }
    #endregion

    #region IInRoomCallbacks

    public void OnPlayerEnteredRoom(Player newPlayer) { }

    public void OnPlayerLeftRoom(Player otherPlayer) {
        // A leaving player's character is destroyed by the master only before the game starts;
        // after the start it stays in the scene.
        if (!isGameStarting && isMaster) {
            Character character = Character.FindByPlayerId(otherPlayer.UserId);
            if (character != null) {
                PhotonNetwork.Destroy(character.gameObject);
                Debug.Log("OnPlayerLeftRoom()->" + otherPlayer.NickName);
            }
        }
    }

    public void OnRoomPropertiesUpdate(Hashtable propertiesThatChanged) { }

    public void OnPlayerPropertiesUpdate(Player targetPlayer, Hashtable changedProps) { }

    public void OnMasterClientSwitched(Player newMasterClient) { }
    #endregion

    #region IPunOwnershipCallbacks
    //View ownership...
    public void OnOwnershipRequest(PhotonView targetView, Player requestingPlayer) {
        // A view with no matching item is handed to the requester when it has no owner. A tracked
        // item goes to the requester only while item.owner is null, and the item is then bound to
        // the requester's character. Any other request is ignored.
        Item item = Item.FindByViewId(targetView.ViewID);
        //If no item in the list and photonview has no owner in the room...
        if (item == null && targetView.Owner == null) {
            //Transfer ownership request
            targetView.TransferOwnership(requestingPlayer);
        }
        else if (item != null && item.owner == null) {
            //Transfer photonview ownership to requesting player
            targetView.TransferOwnership(requestingPlayer);

            //Item is owned by requesting player's character
            item.owner = Character.FindByPlayerId(requestingPlayer.UserId);
        }
    }

    public void OnOwnershipTransfered(PhotonView targetView, Player previousOwner) { }
    #endregion
}
