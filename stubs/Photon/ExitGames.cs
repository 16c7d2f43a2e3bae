// Stands in for Photon PUN 2 (ExitGames.Client.Photon): types are registered, nothing is serialized.
using System;
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    /// <summary>
    /// Reading a missing key throws here, while Photon's Hashtable returns null.
    /// </summary>
    public class Hashtable : Dictionary<object, object>
    {
    }

    public delegate byte[] SerializeMethod(object customObject);

    public delegate object DeserializeMethod(byte[] serializedCustomObject);

    public class PhotonPeer
    {
        static readonly Dictionary<byte, Type> types = new Dictionary<byte, Type>();

        public static bool RegisterType(Type customType, byte code, SerializeMethod serializeMethod, DeserializeMethod constructor) => types.TryAdd(code, customType);
    }
}
