// Stands in for Photon PUN 2 (Photon.Pun): one room inside this process; calls and RPCs run at once.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Photon.Realtime;
using UnityEngine;
using ExitGames.Client.Photon;
using Object = UnityEngine.Object;

namespace Photon.Pun
{
    public enum RpcTarget
    {
        All,
        Others,
        MasterClient
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class PunRPC : Attribute
    {
    }

    public interface IPunOwnershipCallbacks
    {
        void OnOwnershipRequest(PhotonView targetView, Player requestingPlayer);
        void OnOwnershipTransfered(PhotonView targetView, Player previousOwner);
    }

    public static class PhotonNetwork
    {
        static readonly List<object> targets = new List<object>();
        static Player localPlayer;

        public static bool IsConnected { get; private set; }

        public static Room CurrentRoom { get; private set; }

        public static bool InRoom => CurrentRoom != null;

        /// <summary>
        /// Always true here, while in PUN only the master client of the current room gets true.
        /// </summary>
        public static bool IsMasterClient => true;

        public static Player LocalPlayer => localPlayer ??= new Player(SystemInfo.deviceUniqueIdentifier, string.Empty, true);

        public static string NickName
        {
            get => LocalPlayer.NickName;
            set => LocalPlayer.NickName = value;
        }

        public static Player[] PlayerList => InRoom ? CurrentRoom.Players.ToArray() : new Player[0];

        public static void AddCallbackTarget(object target)
        {
            if (!targets.Contains(target))
            {
                targets.Add(target);
            }
        }

        public static void RemoveCallbackTarget(object target) => targets.Remove(target);

        internal static void Call<T>(Action<T> call) where T : class
        {
            targets.Where(t => !(t is Object o && o == null))
                .Concat(Object.FindObjectsOfType<MonoBehaviourPunCallbacks>().Where(b => b.isActiveAndEnabled))
                .OfType<T>().Distinct().ToList().ForEach(call);
        }

        public static bool ConnectUsingSettings()
        {
            if (InRoom)
            {
                return false;
            }
            if (!IsConnected)
            {
                IsConnected = true;
                Call<IConnectionCallbacks>(c => c.OnConnected());
            }
            Call<IConnectionCallbacks>(c => c.OnConnectedToMaster());
            return true;
        }

        public static void Disconnect()
        {
            if (IsConnected)
            {
                LeaveRoom();
                IsConnected = false;
                Call<IConnectionCallbacks>(c => c.OnDisconnected(DisconnectCause.DisconnectByClientLogic));
            }
        }

        static bool CanMatch()
        {
            if (!IsConnected || InRoom)
            {
                Debug.LogError("PhotonNetwork: matchmaking needs a connection and no room");
            }
            return IsConnected && !InRoom;
        }

        public static bool JoinRandomRoom()
        {
            if (!CanMatch())
            {
                return false;
            }
            // Never joins a room here, because every call reports a failed random join; PUN joins
            // an open room when one exists.
            Call<IMatchmakingCallbacks>(c => c.OnJoinRandomFailed(32760, "No match found"));
            return true;
        }

        public static bool CreateRoom(string roomName, RoomOptions roomOptions = null)
        {
            if (!CanMatch())
            {
                return false;
            }
            CurrentRoom = new Room(roomName ?? Guid.NewGuid().ToString(), roomOptions ?? new RoomOptions());
            CurrentRoom.Players.Add(LocalPlayer);
            Call<IMatchmakingCallbacks>(c => c.OnCreatedRoom());
            Call<IMatchmakingCallbacks>(c => c.OnJoinedRoom());
            return true;
        }

        /// <summary>
        /// becomeInactive is ignored here, while in PUN it leaves the player inactive so it can
        /// rejoin while the room allows.
        /// </summary>
        public static bool LeaveRoom(bool becomeInactive = true)
        {
            if (!InRoom)
            {
                return false;
            }
            CurrentRoom = null;
            Call<IMatchmakingCallbacks>(c => c.OnLeftRoom());
            return true;
        }

        public static Player AddPlayer(string userId, string nickName)
        {
            if (!InRoom)
            {
                throw new InvalidOperationException("AddPlayer needs a room: call CreateRoom or JoinOrCreateRoom first");
            }
            if (!CurrentRoom.IsOpen || CurrentRoom.MaxPlayers > 0 && CurrentRoom.Players.Count >= CurrentRoom.MaxPlayers)
            {
                throw new InvalidOperationException("the room is " + (CurrentRoom.IsOpen ? "full" : "closed"));
            }
            var player = new Player(userId, nickName, false);
            CurrentRoom.Players.Add(player);
            Call<IInRoomCallbacks>(c => c.OnPlayerEnteredRoom(player));
            return player;
        }

        /// <summary>
        /// Works without a room and ignores group here. Outside a room, PUN logs an error and
        /// returns null, and it uses group as the object's interest group.
        /// </summary>
        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group = 0, object[] data = null)
        {
            return InstantiateAs(LocalPlayer, prefabName, position, rotation, data);
        }

        public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group = 0, object[] data = null)
        {
            return InstantiateAs(null, prefabName, position, rotation, data);
        }

        public static GameObject InstantiateAs(Player owner, string prefabName, Vector3 position, Quaternion rotation, object[] data = null)
        {
            var prefab = Resources.Load<GameObject>(prefabName);
            if (prefab == null)
            {
                Debug.LogError("PhotonNetwork.Instantiate: no prefab in Resources at \"" + prefabName + "\"");
                return null;
            }
            var saved = PhotonView.pending;
            PhotonView.pending = (owner, data);
            GameObject go;
            try
            {
                go = Object.Instantiate(prefab, position, rotation);
            }
            finally
            {
                PhotonView.pending = saved;
            }
            foreach (PhotonView view in go.GetComponentsInChildren<PhotonView>(true))
            {
                if (view.ViewID == 0)
                {
                    view.Setup(owner, data);
                }
            }
            return go;
        }

        /// <summary>
        /// Destroys only the local object, with no ownership check. PUN lets only the owner or the
        /// master client destroy an object, and removes it on every client.
        /// </summary>
        public static void Destroy(GameObject targetGo) => Object.Destroy(targetGo);
    }

    public class PhotonView : MonoBehaviour
    {
        internal static (Player owner, object[] data) pending;
        static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
        static int lastViewId;

        [field: NonSerialized]
        public int ViewID { get; set; }

        public Player Owner { get; private set; }

        public object[] InstantiationData { get; set; }

        public bool IsMine => Owner == null || Owner.IsLocal;

        void Awake()
        {
            if (ViewID == 0)
            {
                Setup(pending.owner, pending.data);
            }
        }

        void OnDestroy()
        {
            if (views.TryGetValue(ViewID, out PhotonView v) && ReferenceEquals(v, this))
            {
                views.Remove(ViewID);
            }
        }

        internal void Setup(Player owner, object[] data)
        {
            // IDs count up from 1 across all views in the process, while PUN gives each player its
            // own block of IDs.
            ViewID = ++lastViewId;
            views[ViewID] = this;
            Owner = owner;
            InstantiationData = data;
        }

        public static PhotonView Find(int viewID)
        {
            return views.TryGetValue(viewID, out PhotonView v) && v != null ? v : null;
        }

        public void RequestOwnership()
        {
            PhotonNetwork.Call<IPunOwnershipCallbacks>(c => c.OnOwnershipRequest(this, PhotonNetwork.LocalPlayer));
        }

        public void TransferOwnership(Player newOwner)
        {
            Player previous = Owner;
            Owner = newOwner;
            PhotonNetwork.Call<IPunOwnershipCallbacks>(c => c.OnOwnershipTransfered(this, previous));
        }

        public void RPC(string methodName, RpcTarget target, params object[] parameters)
        {
            if (target != RpcTarget.Others)
            {
                Execute(methodName, parameters);
            }
        }

        /// <summary>
        /// Runs locally whichever player is named, while PUN sends the call to that player only.
        /// </summary>
        public void RPC(string methodName, Player targetPlayer, params object[] parameters) => Execute(methodName, parameters);

        void Execute(string methodName, object[] parameters)
        {
            parameters ??= new object[0];
            int calls = 0;
            foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
            {
                foreach (MethodInfo m in RpcMethods(mb.GetType(), methodName))
                {
                    object[] args = Match(m.GetParameters(), parameters);
                    if (args != null)
                    {
                        m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
                        calls++;
                    }
                }
            }
            if (calls != 1)
            {
                Debug.LogError("PhotonView " + ViewID + ": RPC \"" + methodName + "\" found " + calls + " matching [PunRPC] methods instead of 1");
            }
        }

        static IEnumerable<MethodInfo> RpcMethods(Type type, string name)
        {
            var found = new List<MethodInfo>();
            for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.IsDefined(typeof(PunRPC), false) && !found.Any(x => x.GetBaseDefinition() == m.GetBaseDefinition()))
                    {
                        found.Add(m);
                    }
                }
            }
            return found;
        }

        static object[] Match(ParameterInfo[] ps, object[] args)
        {
            if (ps.Length != args.Length)
            {
                return null;
            }
            var result = new object[args.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                Type pt = ps[i].ParameterType;
                object a = args[i];
                if (a == null ? pt.IsValueType : !pt.IsInstanceOfType(a) && !(pt.IsEnum && a.GetType() == Enum.GetUnderlyingType(pt)))
                {
                    return null;
                }
                result[i] = a != null && pt.IsEnum && !pt.IsInstanceOfType(a) ? Enum.ToObject(pt, a) : a;
            }
            return result;
        }
    }

    public class MonoBehaviourPun : MonoBehaviour
    {
        PhotonView _photonView;

        public PhotonView photonView
        {
            get
            {
                if (_photonView == null)
                {
                    _photonView = GetComponent<PhotonView>();
                }
                return _photonView;
            }
        }
    }

    public class MonoBehaviourPunCallbacks : MonoBehaviourPun, IConnectionCallbacks, IMatchmakingCallbacks, IInRoomCallbacks
    {
        public virtual void OnConnected() { }
        public virtual void OnConnectedToMaster() { }
        public virtual void OnDisconnected(DisconnectCause cause) { }
        public virtual void OnRegionListReceived(RegionHandler regionHandler) { }
        public virtual void OnCustomAuthenticationResponse(Dictionary<string, object> data) { }
        public virtual void OnCustomAuthenticationFailed(string debugMessage) { }
        public virtual void OnCreatedRoom() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnJoinRandomFailed(short returnCode, string message) { }
        public virtual void OnLeftRoom() { }
        public virtual void OnPlayerEnteredRoom(Player newPlayer) { }
        public virtual void OnPlayerLeftRoom(Player otherPlayer) { }
        public virtual void OnRoomPropertiesUpdate(Hashtable propertiesThatChanged) { }
        public virtual void OnPlayerPropertiesUpdate(Player targetPlayer, Hashtable changedProps) { }
        public virtual void OnMasterClientSwitched(Player newMasterClient) { }
    }

    /// <summary>
    /// Empty here, so nothing is synchronized; PUN's view sends the transform to the other clients.
    /// </summary>
    public class PhotonTransformView : MonoBehaviour
    {
    }

    /// <summary>
    /// Empty here as well, while PUN's view synchronizes animator state and parameters.
    /// </summary>
    public class PhotonAnimatorView : MonoBehaviour
    {
    }
}
