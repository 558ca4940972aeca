/*
 * Keeps one persistent object that connects to Photon, joins the default lobby and pairs players
 * into two-player rooms. Progress moves through Photon callbacks: master, then lobby, then room
 * list, then joined room, each updating the status text. Update loads GameScene once the room
 * holds two players. When that scene finishes loading, each client spawns its networked player
 * prefab. If the other player leaves, this client disconnects, and leaving the room shows the
 * winner screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PhotonManager : MonoBehaviour
{
    private bool isRoomAlloted;
    private bool isWaitingForPlayers;
    [SerializeField]
    private Text uITxt;

    void Awake()
    {
        // The object survives scene loads so the sceneLoaded handler still fires for GameScene.
        // OnDestroy unsubscribes it so a destroyed object is not called.
        DontDestroyOnLoad(this.gameObject);
        SceneManager.sceneLoaded += OnSceneFinishedLoading;
    }

    void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneFinishedLoading;
    }
    void Start()
    {
        if (!PhotonNetwork.connected)
        {
            print("Connecting to server..");
            uITxt.text = "Connecting to server..";
            PhotonNetwork.ConnectUsingSettings("0.1");
        }
    }

    void Update()
    {

      

            // Polled every frame. The flag is cleared after LoadLevel so the load is requested
            // only once.
            if (isWaitingForPlayers && (PhotonNetwork.playerList.Length == 2))
            {
                PhotonNetwork.LoadLevel("GameScene");
                isWaitingForPlayers = false;
            }
    }

    void OnConnectedToMaster()
    {
        print("Connected to master..");
        uITxt.text = "Connected to master..";
        PhotonNetwork.JoinLobby(TypedLobby.Default);
    }

    void OnJoinedLobby()
    {
        print("Joined lobby..");
        uITxt.text = "Joined lobby..";
    }

    void OnReceivedRoomListUpdate()
    {
        if (!isRoomAlloted)
        {
            foreach (RoomInfo room in PhotonNetwork.GetRoomList())
            {
                // An odd count in a two-player room means one player is waiting, so this client
                // joins that room. If no room qualifies, it creates an unnamed room and lets the
                // server assign the name.
                if (room.PlayerCount % 2 == 1)
                {
                    PhotonNetwork.JoinRoom(room.Name);
                    return;
                }
            }

            RoomOptions options = new RoomOptions();
            options.MaxPlayers = 2;
            PhotonNetwork.CreateRoom(null, options, TypedLobby.Default);
            Debug.Log("CreatedRandomRoom");
        }
    }

    void OnJoinedRoom()
    {
        isRoomAlloted = true;
        Debug.Log("Joined room");
        uITxt.text = "Waiting for players..";
        isWaitingForPlayers = true;
    }

    void OnCreatedRoom()
    {
        Debug.Log("Room Created");
        uITxt.text = "Room Created..";
    }

    public void CreateRoom()
    {
        RoomOptions roomOptions = new RoomOptions() { IsVisible = true, IsOpen = true, MaxPlayers = 2 };
        // Uses a fixed room name. The returned bool only reports whether the request was sent.
        if (PhotonNetwork.CreateRoom("123", roomOptions, TypedLobby.Default))
        {
            print("create room successfully sent.");
        }
        else
        {
            print("create room failed to send");
        }
    }

    void OnSceneFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == "GameScene")
        {
            PhotonNetwork.Instantiate("Taninty", Vector3.zero, Quaternion.identity, 0);
        }

    }

    void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        Debug.Log("APlayerLeft");
        PhotonNetwork.Disconnect();
    }

    void OnLeftRoom()
    {
        GameManager.instance.ShowWinnerUI();
    }

    public void ReloadGame()
    {
        // Destroys the persistent object before loading the first scene in build order.
        Destroy(this.gameObject);
        SceneManager.LoadScene(0);
    }
}
