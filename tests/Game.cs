// What the tests share: the server stand-ins in-process on free loopback ports, the example's scenes, a frame loop
// driven until a condition holds (bounded), the game's printed lines, and an opponent that plays through the server.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Game
{
    protected static readonly StringWriter log = new StringWriter();
    protected static readonly PhotonServer photon = new PhotonServer(new IPEndPoint(IPAddress.Loopback, 0));
    protected static readonly WebServer web;

    static Game()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string backend = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        web = new WebServer(backend);
        web.Start();
        photon.Start();
        Environment.SetEnvironmentVariable("BACKEND_URL", backend);
        Environment.SetEnvironmentVariable("PHOTON_SERVER", "127.0.0.1:" + photon.Port);
        Console.SetOut(TextWriter.Synchronized(log));
        Scenes.Register();
    }

    // A new player's game, as the process starts it: nothing kept from the last test but the servers' accounts.
    protected static void Start(string scene = "Main", string user = null)
    {
        PhotonNetwork.Disconnect();
        foreach (DDOL kept in UnityEngine.Object.FindObjectsOfType<DDOL>())
            UnityEngine.Object.Destroy(kept.gameObject);
        Engine.Tick(0);
        Run(() => { lock (photon.Rooms) return photon.Rooms.Count == 0; });
        PlayerPrefs.DeleteAll();
        DBManager.username = user;
        log.GetStringBuilder().Clear();
        SceneManager.LoadScene(scene);
        Engine.Tick(0);
    }

    protected static void Run(Func<bool> done, float frameSeconds = 0.02f)
    {
        for (Stopwatch clock = Stopwatch.StartNew(); !done(); Thread.Sleep(1))
        {
            Assert.True(clock.Elapsed.TotalSeconds < 15, "timed out");
            Engine.Tick(frameSeconds);
        }
    }

    // Runs the steps with each new web request sent to pages that the web server does not have, until the game prints
    // the failure.
    protected static void RunWithPagesMissing(string failure, Action steps = null)
    {
        string backend = Environment.GetEnvironmentVariable("BACKEND_URL");
        Environment.SetEnvironmentVariable("BACKEND_URL", backend + "/gone");
        try
        {
            steps?.Invoke();
            Run(() => Logged(failure));
        }
        finally
        {
            Environment.SetEnvironmentVariable("BACKEND_URL", backend);
        }
    }

    protected static bool Logged(string text) => log.ToString().Contains(text);
    protected static GameObject Find(string name) => GameObject.Find(name);
    protected static string Text(string name) => Find(name).GetComponent<Text>().text;

    protected static void Click(string name)
    {
        Button button = Find(name).GetComponent<Button>();
        Assert.True(button.interactable, name + " is not interactable");
        button.onClick.Invoke();
    }

    protected static void Type(string name, string text)
    {
        GameObject field = Find(name);
        if (field.GetComponent<InputField>() is InputField input)
            input.text = text;
        else
            field.GetComponent<Text>().text = text;
    }

    protected static bool Account(string user, Func<WebServer.Account, bool> holds)
    {
        lock (web.Accounts)
            return web.Accounts.TryGetValue(user, out WebServer.Account account) && holds(account);
    }

    protected static void Register(string user)
    {
        Click("CreateAccountButton");
        Type("RegisterUsername", user);
        Type("RegisterPassword", "secret");
        Type("RegisterEmail", user + "@mail.example");
        Click("CreateButton");
        Run(() => Find("RegisterPanel") == null);
    }

    protected static void LogIn(string user)
    {
        Register(user);
        Type("UsernameInput", user);
        Type("PasswordInput", "secret");
        Click("LoginButton");
        Run(() => Logged("Name:" + user + "|"));
    }

    // A logged-in player makes a room; "bob" joins it and, as if his GameScene loaded first, sends his player and coins
    // before this client has loaded its own. It ends with both players in this client's GameScene.
    protected static Opponent Match(string user)
    {
        Start();
        LogIn(user);
        Run(() => Logged("Joined lobby."));
        Click("CreateRoomButton");
        Run(() => Text("StatusText") == "Waiting for players..");
        Opponent bob = new Opponent("bob");
        bob.Send("join", "123");
        bob.Read("joined");
        bob.Send("inst", "GameScene", bob.View, "Taninty", "f0", "f0", "f0");
        bob.Send("rpc", "GameScene", bob.View, "UpdateCoinUI", "i30");
        Run(() => GameManager.instance != null && GameManager.instance.playerCtrl.Count == 2);
        return bob;
    }

    protected static PhotonView MyView() => GameManager.instance.playerCtrl.Select(p => p.GetComponent<PhotonView>()).Single(v => v.isMine);

    // The other side: a second client of the Photon server stand-in, speaking its lines.
    protected sealed class Opponent : IDisposable
    {
        readonly TcpClient tcp = new TcpClient("127.0.0.1", photon.Port) { ReceiveTimeout = 10000 };
        readonly StreamReader reader;
        public readonly int View;

        public Opponent(string name)
        {
            reader = new StreamReader(tcp.GetStream());
            View = int.Parse(Read("welcome")[1]) * 1000 + 1;
            Send("name", name);
        }

        public void Send(params object[] fields)
        {
            byte[] line = Encoding.UTF8.GetBytes(string.Join("\t", fields) + "\n");
            tcp.GetStream().Write(line, 0, line.Length);
        }

        public string[] Read(string start)
        {
            string line;
            while (!(line = reader.ReadLine()).StartsWith(start))
            {
            }
            return line.Split('\t');
        }

        public void Dispose() => tcp.Close();
    }
}
