// Replacement for the PUN client's view, player, room and RPC types (classic 1.x API), as the game's scripts call them.
using System;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PhotonView : Photon.MonoBehaviour
{
    // Below 1000 a scene view, the master client's; else its owner's actor number * 1000 + n.
    public int viewID;

    public bool isMine => viewID < 1000 ? PhotonNetwork.isMasterClient : viewID / 1000 == PhotonNetwork.player.ID;

    // Others get it through the server; All also runs it here at once.
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        object[] head = { "rpc", SceneManager.GetActiveScene().name, viewID, methodName };
        PhotonNetwork.Send(head.Concat(parameters.Select(Protocol.Encode)).ToArray());
        if (target == PhotonTargets.All)
            Execute(methodName, parameters);
    }

    internal void Execute(string methodName, object[] parameters)
    {
        foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
            Engine.Call(behaviour, methodName, parameters, typeof(PunRPC));
    }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour { }
}

public enum PhotonTargets { All, Others }

public class PunRPC : Attribute { }

public class PhotonPlayer
{
    public int ID;
    public string NickName;

    // The next actor in the room, wrapping round.
    public PhotonPlayer GetNext()
    {
        PhotonPlayer[] list = PhotonNetwork.playerList;
        return list.FirstOrDefault(p => p.ID > ID) ?? list.FirstOrDefault();
    }
}

public class RoomInfo
{
    public string Name;
    public int PlayerCount;
}

public class RoomOptions
{
    public byte MaxPlayers;
    public bool IsVisible = true, IsOpen = true;
}

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}

public class PhotonStream { }

public struct PhotonMessageInfo { }
