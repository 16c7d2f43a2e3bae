// Stands in for Photon PUN 2 (Photon.Realtime): players and the one room of this process.
using System.Collections.Generic;
using ExitGames.Client.Photon;

namespace Photon.Realtime
{
    public class Player
    {
        internal Player(string userId, string nickName, bool isLocal)
        {
            UserId = userId;
            NickName = nickName;
            IsLocal = isLocal;
        }

        public string UserId { get; }

        public string NickName { get; set; }

        public bool IsLocal { get; }

        /// <summary>
        /// True for the local player only here, while in Photon it is true just for the player that
        /// the room names as master client.
        /// </summary>
        public bool IsMasterClient => IsLocal;
    }

    public class Room
    {
        internal Room(string name, RoomOptions options)
        {
            Name = name;
            MaxPlayers = options.MaxPlayers;
            IsOpen = options.IsOpen;
            IsVisible = options.IsVisible;
        }

        public string Name { get; }

        public byte MaxPlayers { get; }

        public bool IsOpen { get; set; }

        public bool IsVisible { get; set; }

        internal List<Player> Players { get; } = new List<Player>();
    }

    public class RoomOptions
    {
        public byte MaxPlayers;
        public bool IsOpen = true;
        public bool IsVisible = true;
    }

    public enum DisconnectCause
    {
        DisconnectByClientLogic
    }

    public class RegionHandler
    {
    }

    public interface IConnectionCallbacks
    {
        void OnConnected();
        void OnConnectedToMaster();
        void OnDisconnected(DisconnectCause cause);
        void OnRegionListReceived(RegionHandler regionHandler);
        void OnCustomAuthenticationResponse(Dictionary<string, object> data);
        void OnCustomAuthenticationFailed(string debugMessage);
    }

    public interface IMatchmakingCallbacks
    {
        void OnCreatedRoom();
        void OnJoinedRoom();
        void OnJoinRandomFailed(short returnCode, string message);
        void OnLeftRoom();
    }

    public interface IInRoomCallbacks
    {
        void OnPlayerEnteredRoom(Player newPlayer);
        void OnPlayerLeftRoom(Player otherPlayer);
        void OnRoomPropertiesUpdate(Hashtable propertiesThatChanged);
        void OnPlayerPropertiesUpdate(Player targetPlayer, Hashtable changedProps);
        void OnMasterClientSwitched(Player newMasterClient);
    }
}
