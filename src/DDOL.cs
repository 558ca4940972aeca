/*
 * Keeps one object alive across scene loads, linking the login panel, lobby, name picker and chat
 * UI, and reacts when a remote player leaves. At start it shows the login panel, or, if a username
 * is already stored, opens the lobby and passes the name to chat. ReloadGame disconnects, reloads
 * the Main scene and destroys this object.
 */
using UnityEngine;

public class DDOL : MonoBehaviour
{
    public static DDOL instance;
    public GameObject LoginPanel;
    public LobbyNetwork lobbyNetwork;
    public NamePickGui namePickGui;
    public ChatGui chatGui;

    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(this);
    }

    void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        Debug.Log("APlayerLeft");
        // During a match, ShowWinnerUI runs only if the game was not already over, and the
        // connection is then dropped. Outside a match, the ready state is cleared and the stats
        // are refreshed.
        if (GameManager.instance != null)
        {
            if (!GameManager.instance.isGameOver)
            {
                GameManager.instance.isGameOver = true;
                GameManager.instance.ShowWinnerUI();
            }
            if (PhotonNetwork.connected)
                PhotonNetwork.Disconnect();
        }
        else
        {
            PlayerNetwork.Instance.connectionTXT.SetActive(false);
            PlayerNetwork.Instance.isReady = false;
            GameManager.UpdatePlayerStats();
        }
    }

    public void Start()
    {
        if (DBManager.username == null)
        {
            LoginPanel.SetActive(true);
        }
        else
        {
            lobbyNetwork.ViewLobby();
            chatGui.UserName = DBManager.username;
            chatGui.UserIdText.text = DBManager.username;
        }
    }
    //Called when quitting game
    public void ReloadGame()
    {
        if (PhotonNetwork.connected)
            PhotonNetwork.Disconnect();
        UnityEngine.SceneManagement.SceneManager.LoadScene("Main");
        Destroy(gameObject);
    }
}
