/*
 * Registers a custom Photon serializer so that Vector3 values, such as the zone centers sent by
 * RPC, travel as 12 bytes: the floats x, y and z at offsets 0, 4 and 8.
 */
using System;
using ExitGames.Client.Photon;
using UnityEngine;

public static class NetworkData
{
    /// <summary>
    /// Must run before any Vector3 is sent, and the type code must not be used by another
    /// registered type.
    /// </summary>
    public static void Register()
    {
        PhotonPeer.RegisterType(typeof(Vector3), (byte)'V', SerializeVector3, DeserializeVector3);
    }

    static byte[] SerializeVector3(object obj)
    {
        var v = (Vector3)obj;
        var bytes = new byte[12];
        BitConverter.GetBytes(v.x).CopyTo(bytes, 0);
        BitConverter.GetBytes(v.y).CopyTo(bytes, 4);
        BitConverter.GetBytes(v.z).CopyTo(bytes, 8);
        return bytes;
    }

    static object DeserializeVector3(byte[] bytes)
    {
        return new Vector3(BitConverter.ToSingle(bytes, 0), BitConverter.ToSingle(bytes, 4), BitConverter.ToSingle(bytes, 8));
    }
}
