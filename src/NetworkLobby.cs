/*
 * Starts a match from the menu. StartGame copies the chosen mode and helicopter into Game's static
 * fields and saves the user data. For Training it then loads the game scene directly; otherwise it
 * goes online through Photon, connecting if needed and joining a random room. If no room is found
 * it creates one sized to maxPlayers, and it loads the game scene once a room is joined.
 */
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.SceneManagement;

public class NetworkLobby : MonoBehaviourPunCallbacks
{
    public static NetworkLobby active;
    public int maxPlayers = 4;

    /// <summary>
    /// True only while StartGame is waiting for a room, so later connect or join callbacks do not
    /// load the scene again.
    /// </summary>
    bool _joining;

    void Awake()
    {
        active = this;
    }

    public void StartGame()
    {
        Heli heli = PnlHelies.active.slot.heli;
        HeliData hd = UserInventory.GetHeli(heli.id);

        Game.gameMode = MenuPlay.active.gameMode;
        Game.heliName = heli.name;
        // A helicopter with no saved data gets skin 0.
        Game.heliSkinId = hd != null ? hd.skinId : 0;
        Game.isOnline = Game.gameMode != GameMode.Training;
        Game.maxPlayers = Game.isOnline ? maxPlayers : 1;
        UserInventory.Save();
        User.Save();
        LoadingAnim.Show("Loading...");

        if (!Game.isOnline)
        {
            SceneManager.LoadScene(2);
            return;
        }

        _joining = true;
        PhotonNetwork.NickName = User.active.name;
        if (PhotonNetwork.IsConnected)
        {
            PhotonNetwork.JoinRandomRoom();
        }
        else
        {
            PhotonNetwork.ConnectUsingSettings();
        }
    }

    public override void OnConnectedToMaster()
    {
        if (_joining)
        {
            PhotonNetwork.JoinRandomRoom();
        }
    }

    public override void OnJoinRandomFailed(short returnCode, string message)
    {
        PhotonNetwork.CreateRoom(null, new RoomOptions { MaxPlayers = (byte)Game.maxPlayers });
    }

    public override void OnJoinedRoom()
    {
        if (_joining)
        {
            _joining = false;
            SceneManager.LoadScene(2);
        }
    }
}
