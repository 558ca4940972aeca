// Stand-in for the Photon server: actors numbered as they connect, the lobby and its room list, rooms, the relay of
// RPCs and instantiations to a room's other players in the order they were sent, and the notice when one leaves.
// One line a message, tab-separated; all in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public class PhotonServer
{
    public class Room
    {
        public string Name;
        public int MaxPlayers;
        public bool IsVisible, IsOpen;
        public readonly List<Client> Players = new List<Client>();
    }

    public class Client
    {
        public int Actor;
        public string Name = "";
        public Room Room;
        public bool InLobby;
        internal TextWriter Out;
    }

    // Also the lock that guards all of the server's state.
    public readonly Dictionary<string, Room> Rooms = new Dictionary<string, Room>();
    readonly List<Client> clients = new List<Client>();
    readonly TcpListener listener;
    int lastActor;

    public PhotonServer(IPEndPoint endPoint) { listener = new TcpListener(endPoint); }

    public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

    public void Start()
    {
        listener.Start();
        new Thread(() =>
        {
            while (true)
            {
                TcpClient tcp = listener.AcceptTcpClient();
                new Thread(() => Serve(tcp)) { IsBackground = true }.Start();
            }
        }) { IsBackground = true }.Start();
    }

    void Serve(TcpClient tcp)
    {
        Client client = new Client { Out = new StreamWriter(tcp.GetStream()) { AutoFlush = true } };
        StreamReader reader = new StreamReader(tcp.GetStream());
        lock (Rooms)
        {
            // Actor numbers here count connections over the whole server and never repeat. Photon
            // numbers actors per room, starting at 1 for the first to enter.
            client.Actor = ++lastActor;
            clients.Add(client);
            Send(client, "welcome", client.Actor);
        }
        try
        {
            for (string line; (line = reader.ReadLine()) != null;)
                lock (Rooms)
                    Handle(client, line);
        }
        catch (IOException)
        {
        }
        lock (Rooms)
        {
            clients.Remove(client);
            Leave(client);
        }
        tcp.Close();
    }

    void Handle(Client client, string line)
    {
        string[] f = line.Split('\t');
        switch (f[0])
        {
            case "name":
                client.Name = f[1];
                break;
            case "lobby":
                client.InLobby = true;
                Send(client, "lobby");
                if (Rooms.Values.Any(r => r.IsVisible))
                    Send(client, RoomList());
                break;
            case "create":
                string name = f[1] == "" ? Guid.NewGuid().ToString() : f[1];
                if (client.Room != null || Rooms.ContainsKey(name))
                    Send(client, "fail", "Cannot create room " + name + ": the name is taken or the player is in a room");
                else
                {
                    Rooms[name] = new Room { Name = name, MaxPlayers = int.Parse(f[2]), IsVisible = bool.Parse(f[3]), IsOpen = bool.Parse(f[4]) };
                    Send(client, "created");
                    Enter(client, Rooms[name]);
                }
                break;
            case "join":
                if (client.Room != null || !Rooms.TryGetValue(f[1], out Room room) || !room.IsOpen || room.MaxPlayers > 0 && room.Players.Count >= room.MaxPlayers)
                    Send(client, "fail", "Cannot join room " + f[1] + ": it is full, closed or gone, or the player is in a room");
                else
                    Enter(client, room);
                break;
            case "rpc":
            case "inst":
                foreach (Client other in client.Room?.Players ?? new List<Client>())
                    if (other != client)
                        Send(other, line);
                break;
        }
    }

    void Enter(Client client, Room room)
    {
        client.InLobby = false;
        client.Room = room;
        foreach (Client other in room.Players)
            Send(other, "enter", client.Actor, client.Name);
        room.Players.Add(client);
        Send(client, new object[] { "joined", room.Name }.Concat(room.Players.SelectMany(p => new object[] { p.Actor, p.Name })).ToArray());
        ListChanged();
    }

    void Leave(Client client)
    {
        if (client.Room == null)
            return;
        client.Room.Players.Remove(client);
        foreach (Client other in client.Room.Players)
            Send(other, "left", client.Actor);
        if (client.Room.Players.Count == 0)
            Rooms.Remove(client.Room.Name);
        ListChanged();
    }

    object[] RoomList() => new object[] { "rooms" }.Concat(Rooms.Values.Where(r => r.IsVisible).SelectMany(r => new object[] { r.Name, r.Players.Count })).ToArray();

    void ListChanged()
    {
        foreach (Client other in clients)
            if (other.InLobby)
                Send(other, RoomList());
    }

    static void Send(Client client, params object[] fields)
    {
        try
        {
            client.Out.Write(string.Join("\t", fields) + "\n");
        }
        catch (IOException)
        {
        }
    }
}
