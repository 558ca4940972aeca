// Replacement for the PUN client's PhotonNetwork (classic 1.x API): the members that the game's scripts call, talking
// one line a message over TCP to the Photon server stand-in (stubs/Server) at PHOTON_SERVER. What the server sends is
// read inside the engine's frame loop, and its callbacks go by method name to every active MonoBehaviour. An RPC or
// instantiation made in a scene waits, with all that came after it, until this client has that scene loaded.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class PhotonNetwork
{
    static TcpClient tcp;
    static Decoder decoder;
    static string received = "";
    static readonly Queue<string[]> inbox = new Queue<string[]>();
    static readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    static RoomInfo[] rooms = new RoomInfo[0];
    static readonly byte[] bytes = new byte[4096];
    static readonly char[] chars = new char[4096];
    static bool lobbyAsked;
    static int lastViewID;

    static PhotonNetwork() { Engine.Frame += Dispatch; }

    public static bool connected { get; private set; }
    public static bool automaticallySyncScene;
    public static IPunPrefabPool PrefabPool;
    public static readonly PhotonPlayer player = new PhotonPlayer();
    public static PhotonPlayer[] playerList => players.OrderBy(p => p.ID).ToArray();
    public static bool isMasterClient => players.Count > 0 && playerList[0] == player;

    public static string playerName
    {
        get { return player.NickName; }
        set { player.NickName = value; Send("name", value); }
    }

    // Connects and then calls OnConnectedToMaster; a second call while one is under way or done does nothing.
    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (tcp != null)
            return false;
        // gameVersion is ignored and the address comes from PHOTON_SERVER. PUN instead takes its
        // server from PhotonServerSettings and uses gameVersion to keep players of different
        // versions apart.
        string[] server = (System.Environment.GetEnvironmentVariable("PHOTON_SERVER") ?? "127.0.0.1:5055").Split(':');
        try
        {
            tcp = new TcpClient(server[0], int.Parse(server[1]));
        }
        catch (SocketException e)
        {
            Debug.Log("Could not connect to the Photon server: " + e.Message);
            return false;
        }
        decoder = Encoding.UTF8.GetDecoder();
        return true;
    }

    public static void Disconnect()
    {
        // No OnDisconnectedFromPhoton callback follows here, unlike in PUN.
        tcp?.Close();
        tcp = null;
        connected = lobbyAsked = false;
        received = "";
        inbox.Clear();
        players.Clear();
        rooms = new RoomInfo[0];
    }

    public static bool JoinLobby(TypedLobby typedLobby)
    {
        if (!connected || lobbyAsked)
            return false;
        lobbyAsked = true;
        Send("lobby");
        return true;
    }

    public static RoomInfo[] GetRoomList() => rooms;

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        // typedLobby is ignored in this stub, while PUN lists the room in that lobby.
        Send("create", roomName, roomOptions.MaxPlayers, roomOptions.IsVisible, roomOptions.IsOpen);
        return connected;
    }

    public static bool JoinRoom(string roomName)
    {
        Send("join", roomName);
        return connected;
    }

    /// <summary>
    /// Loads the scene on this client only. In PUN, LoadLevel called by the master client with
    /// automaticallySyncScene on also makes the room's other clients load it.
    /// </summary>
    public static void LoadLevel(string levelName) => SceneManager.LoadScene(levelName);

    // Makes the prefab through PrefabPool with a new view of this player's; the room's other clients make the same.
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
    {
        // The group byte and the rotation are ignored here, and Make always uses
        // Quaternion.identity; PUN applies both.
        int viewID = player.ID * 1000 + ++lastViewID;
        Send("inst", SceneManager.GetActiveScene().name, viewID, prefabName, Protocol.Encode(position.x), Protocol.Encode(position.y), Protocol.Encode(position.z));
        return Make(prefabName, viewID, position);
    }

    static GameObject Make(string prefabName, int viewID, Vector3 position)
    {
        GameObject made = PrefabPool.Instantiate(prefabName, position, Quaternion.identity);
        made.GetComponent<PhotonView>().viewID = viewID;
        return made;
    }

    internal static void Send(params object[] fields)
    {
        byte[] line = Encoding.UTF8.GetBytes(string.Join("\t", fields) + "\n");
        try
        {
            tcp?.GetStream().Write(line, 0, line.Length);
        }
        catch (IOException e)
        {
            Debug.Log(e.Message);
        }
    }

    static void Dispatch()
    {
        if (tcp == null)
            return;
        NetworkStream stream = tcp.GetStream();
        while (stream.DataAvailable)
            received += new string(chars, 0, decoder.GetChars(bytes, 0, stream.Read(bytes, 0, bytes.Length), chars, 0));
        for (int end; (end = received.IndexOf('\n')) >= 0; received = received.Substring(end + 1))
            inbox.Enqueue(received.Substring(0, end).Split('\t'));
        while (inbox.Count > 0 && (inbox.Peek()[0] != "rpc" && inbox.Peek()[0] != "inst" || inbox.Peek()[1] == SceneManager.GetActiveScene().name))
            Handle(inbox.Dequeue());
    }

    static void Handle(string[] f)
    {
        switch (f[0])
        {
            case "welcome":
                player.ID = int.Parse(f[1]);
                connected = true;
                Callback("OnConnectedToMaster");
                break;
            case "lobby":
                Callback("OnJoinedLobby");
                break;
            case "rooms":
                rooms = new RoomInfo[f.Length / 2];
                for (int i = 0; i < rooms.Length; i++)
                    rooms[i] = new RoomInfo { Name = f[2 * i + 1], PlayerCount = int.Parse(f[2 * i + 2]) };
                Callback("OnReceivedRoomListUpdate");
                break;
            case "created":
                Callback("OnCreatedRoom");
                break;
            case "joined":
                for (int i = 2; i < f.Length; i += 2)
                    players.Add(int.Parse(f[i]) == player.ID ? player : new PhotonPlayer { ID = int.Parse(f[i]), NickName = f[i + 1] });
                Callback("OnJoinedRoom");
                break;
            case "enter":
                PhotonPlayer entered = new PhotonPlayer { ID = int.Parse(f[1]), NickName = f[2] };
                players.Add(entered);
                Callback("OnPhotonPlayerConnected", entered);
                break;
            case "left":
                PhotonPlayer left = players.Find(p => p.ID == int.Parse(f[1]));
                players.Remove(left);
                Callback("OnPhotonPlayerDisconnected", left);
                break;
            // A failed create or join is only logged here, while PUN calls
            // OnPhotonCreateRoomFailed or OnPhotonJoinRoomFailed.
            case "fail":
                Debug.Log(f[1]);
                break;
            case "inst":
                Make(f[3], int.Parse(f[2]), new Vector3((float)Protocol.Decode(f[4]), (float)Protocol.Decode(f[5]), (float)Protocol.Decode(f[6])));
                break;
            case "rpc":
                UnityEngine.Object.FindObjectsOfType<PhotonView>().FirstOrDefault(v => v.viewID == int.Parse(f[2]))
                    ?.Execute(f[3], f.Skip(4).Select(Protocol.Decode).ToArray());
                break;
        }
    }

    static void Callback(string method, params object[] args)
    {
        foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
            Engine.Call(behaviour, method, args);
    }
}

namespace ExitGames.Client.Photon
{
    // The wire form of an RPC's parameter: a type letter, then the value.
    internal static class Protocol
    {
        /// <summary>
        /// Only float and int keep their type. Any other value, a bool included, arrives as its
        /// string, whereas PUN serializes bools, vectors and more.
        /// </summary>
        public static string Encode(object value) =>
            value is float x ? "f" + x.ToString(System.Globalization.CultureInfo.InvariantCulture) : (value is int ? "i" : "s") + value;

        public static object Decode(string field)
        {
            string value = field.Substring(1);
            if (field[0] == 'f')
                return float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
            return field[0] == 'i' ? int.Parse(value) : (object)value;
        }
    }
}
