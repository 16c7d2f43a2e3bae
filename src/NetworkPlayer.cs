/*
 * Per-player network object. For the local player's own instance only, it picks a team in Team
 * mode, finds a spawn point and creates the helicopter over Photon, passing name, skin and team as
 * instantiation data. Its RPCs pass remaining time and start and end signals on to NetworkGame.
 */
using Photon.Pun;
using UnityEngine;

public class NetworkPlayer : MonoBehaviourPun
{
    public static NetworkPlayer active;

    void Start()
    {
        if (!photonView.IsMine)
        {
            return;
        }
        active = this;
        // Stays 0 outside Team mode.
        int teamId = 0;
        if (Game.gameMode == GameMode.Team)
        {
            NetworkGame.active.CreateTeam(1);
            NetworkGame.active.CreateTeam(2);
            // Joins the team with fewer players, or team 1 on a tie.
            teamId = NetworkGame.active.FindTeam(1).players.Count <= NetworkGame.active.FindTeam(2).players.Count ? 1 : 2;
        }
        SpawnPoint spot = SpawnPoint.ScanAndFind(1f);
        object[] data = { PhotonNetwork.NickName, Game.heliSkinId, teamId };
        PhotonNetwork.Instantiate("Helies/" + Game.heliName, spot.transform.position, spot.transform.rotation, 0, data);
    }

    [PunRPC]
    void CmdUpdateTime(bool isCountdown, int remainingTime)
    {
        NetworkGame.active.isCountdown = isCountdown;
        NetworkGame.active.remainingTime = remainingTime;
    }

    [PunRPC]
    void CmdStartGame()
    {
        NetworkGame.active.OnStartGame();
    }

    [PunRPC]
    void CmdEndGame()
    {
        NetworkGame.active.OnEndGame();
    }
}
