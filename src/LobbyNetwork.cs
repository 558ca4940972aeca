/*
 * Connects to the Photon network on start, joins the default lobby once the master server
 * connects, and starts chat if a user is already logged in. ViewLobby switches from the login
 * canvas to the lobby canvas and fills the profile labels from the username and locally stored
 * PlayerPrefs values. The room callbacks only log.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class LobbyNetwork : MonoBehaviour
{
    public GameObject LobbyCanvas;
    public GameObject LoginCanvas;
    public GameObject CurrentRoom;
    public Text playerName;
    public Text playerLevel;
    public Text coins;
    public Text gems;
    public Text rank;
    public NamePickGui namePickGui;

    void Start()
    {
        //Connect to Photon Network
        if (!PhotonNetwork.connected)
        {
            print("Connecting to server..");
            PhotonNetwork.ConnectUsingSettings("0.0.0");
        }
    }

    //On Master Connect, Join Lobby
    void OnConnectedToMaster()
    {
        print("Connected to master.");
        // With scene syncing off, each client loads levels on its own instead of following the
        // master client.
        PhotonNetwork.automaticallySyncScene = false;
        // Relies on PlayerNetwork.Instance already being set when the master connection completes.
        PhotonNetwork.playerName = PlayerNetwork.Instance.PlayerName;
        PhotonNetwork.JoinLobby(TypedLobby.Default);
    }

    void OnJoinedLobby()
    {
        print("Joined lobby.");
        // Chat starts here only for a user who logged in before the lobby was joined.
        if(DBManager.username != null)
        {
            namePickGui.StartChat();
        }
    }

    void OnJoinedRoom()
    {

        Debug.Log("OnJoinedRoom");
    }

    void OnCreatedRoom()
    {
        Debug.Log("OnCreatedRoom");
    }

    public void ViewLobby()
    {
        if (DBManager.LoggedIn)
        {
            LobbyCanvas.SetActive(true);
            LoginCanvas.SetActive(false);
            playerName.text = DBManager.username;
            // PlayerPrefs keys that were never saved read as 0.
            playerLevel.text = PlayerPrefs.GetInt("playerLevel").ToString();
            coins.text = PlayerPrefs.GetInt("totalCoins").ToString();
            gems.text = PlayerPrefs.GetInt("gems").ToString();
            rank.text = PlayerPrefs.GetInt("rank").ToString();
        }
        else
        {
            print("Not Logged In");
        }
    }
}
