using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs a two-player match. The master client drives the countdown and round timers and broadcasts
/// each state change by RPC.
/// </summary>
public class GameManager : MonoBehaviour
{
    private bool restrict;
    public bool gamestarted, isGameOver, isTimeCompleted;

    public GameObject roundStarted, readyPanel, loseUI, winnerUI, drawUI;
    public Button readyButton, attackButton, retryButton_1, retryButton_2, retryButton_3;

    /// <summary>
    /// Assigned in Awake, so the most recently awakened instance is the one others reach.
    /// </summary>
    public static GameManager instance;
    public List<PlayerController> playerCtrl;
    PhotonView photonView;

    public Slider[] healthBars;
    public Text[] damageTxt;
    public Text info, counterTxt, startCounter, myPlayerHealthTxt, otherPlayerHealthTxt;
    int round;

    public GameObject ReadyPanel;
    public Text GameInstructionsTitle;
    public Text GameInstructionsBody;
    public Text GameEnd;
    public Text RemotePlayerText;
    private static string UpdateStatsURL = "http://gameserver.example/OddManOut/Update.php";

    // Use this for initialization
    void Awake()
    {
        round = 1;
        instance = this;
        photonView = GetComponent<PhotonView>();
        playerCtrl = new List<PlayerController>();
    }

    //Update the health ui
    public void UpdateMyHealthUI(float val)
    {
        myPlayerHealthTxt.text = val.ToString();
    }
    public void UpdateOtherHealthUI(float val)
    {
        otherPlayerHealthTxt.text = val.ToString();
    }

    void Start()
    {

        retryButton_1.onClick.AddListener(() =>
        {
            DDOL.instance.ReloadGame();
        });

        retryButton_2.onClick.AddListener(() =>
        {
            DDOL.instance.ReloadGame();
        });

        retryButton_3.onClick.AddListener(() =>
        {
            DDOL.instance.ReloadGame();
        });

        SetGameInstructions();
    }

    void Update()
    {
        if (!gamestarted && !isGameOver)
        {
            //Only if the game is online and the current player is the master client, then
            if (PhotonNetwork.isMasterClient)
            {
                // Nothing happens until both player controllers are registered.
                if (playerCtrl.Count == 2 && !restrict)
                {
                    PositionPlayers();

                    //If even single player is 'ready', then start timer
                    if (playerCtrl[0].isReady || playerCtrl[1].isReady)
                    {
                        StartCoroutine(TimeOut());
                        // Stops the countdown and PositionPlayers from starting again on later
                        // frames.
                        restrict = true;
                    }
                }

                if (playerCtrl.Count == 2 && playerCtrl[0].isReady && playerCtrl[1].isReady)
                {
                    // Stops TimeOut so StartGame does not run twice. This also stops any other
                    // coroutine running on this component.
                    StopAllCoroutines();
                    StartGame();
                }
            }
            else
            {
                //Only if the game is online and the current player is the remote client, then
                if (playerCtrl.Count == 2 && !restrict)
                {
                    PositionPlayers();

                    restrict = true;
                }
            }
        }
    }

    void PositionPlayers()
    {
        for (int i = 0; i < playerCtrl.Count; i++)
        {
            if (!playerCtrl[i].GetComponent<PhotonView>().isMine)
            {
                //Positioning other player
                playerCtrl[i].transform.position = new Vector3(3, playerCtrl[i].transform.position.y, playerCtrl[i].transform.position.z);
            }
        }
    }

    IEnumerator TimeOut()
    {
        // The counter is decremented before sending, so clients see 4, 3, 2, 1, 0 a second apart.
        // 0 clears the text, and the game starts after about 5 seconds.
        int counter = 5;

        do
        {
            counter--;

            if (PhotonNetwork.connected)
            {
                //Send counter signal first
                photonView.RPC("UpdateStartCounterUI", PhotonTargets.All, counter);
            }

            yield return new WaitForSeconds(1f);

        } while (counter > 0);

        //When this line is reached, game automatically starts
        StartGame();
    }

    void StartGame()
    {
        gamestarted = true;
        StartCoroutine(NextRound());

        if (PhotonNetwork.connected)
        {
            //Send start game signal
            photonView.RPC("StartLevel", PhotonTargets.All);
        }
    }

    IEnumerator NextRound()
    {
        //How much time does the player has to perfom any action in particular round
        int counter = 20;

        do
        {
            counter--;

            if (PhotonNetwork.connected)
            {
                //Send counter signal first
                photonView.RPC("UpdateCounterUI", PhotonTargets.All, counter);
            }
            yield return new WaitForSeconds(1f);
        } while (counter > 0);

        isTimeCompleted = true;

        //If time precedes for selecting any action by the player, then the player is penelized
        for (int i = 0; i < playerCtrl.Count; i++)
        {
            // Because of the break, at most one player, the first who has not attacked, is damaged
            // when time runs out.
            if (!playerCtrl[i].isAttacked)
            {
                //penelize all the all the players in the room
                playerCtrl[i].GetComponent<PhotonView>().RPC("DamagePlayer", PhotonTargets.All, 0, 0);
                break;
            }
        }

        //If game is online, then
        if (PhotonNetwork.connected)
        {
            //go to the next round
            photonView.RPC("GoToNextRound", PhotonTargets.All);
        }

    }

    public void SkipToNextRound()
    {
        // Stops the round timer so NextRound does not send GoToNextRound a second time.
        StopAllCoroutines();

        if (PhotonNetwork.connected)
        {
            //go to the next round
            photonView.RPC("GoToNextRound", PhotonTargets.All);
        }
    }

    [PunRPC]
    void UpdateStartCounterUI(int t)
    {
        if (!startCounter.gameObject.activeInHierarchy)
        {
            startCounter.gameObject.SetActive(true);
        }

        if (t == 0)
        {
            startCounter.text = string.Empty;
        }
        else
        {
            startCounter.text = "Game starts in " + t;
        }
    }

    public void SetGameOver()
    {
        photonView.RPC("GameOver", PhotonTargets.All);
    }

    [PunRPC]
    void GameOver()
    {
        isGameOver = true;
    }

    [PunRPC]
    void UpdateCounterUI(int t)
    {
        if (t == 0)
        {
            counterTxt.text = string.Empty;
        }
        else
        {
            counterTxt.text = t.ToString();
        }
    }

    [PunRPC]
    public void GoToNextRound()
    {
        round++;

        isTimeCompleted = false;
        roundStarted.SetActive(false);

        //To avoid double calling (i.e when both the players health is less than or equal to 0 at the same time)
        if (PhotonNetwork.isMasterClient)
        {
            for (int i = 0; i < playerCtrl.Count; i++)
            {
                if (playerCtrl[i].GetComponent<PhotonView>().isMine)
                {
                    //If either player health is less than or equal to 0, the current player sends the Game Over signal
                    if (playerCtrl[0].health <= 0 || playerCtrl[1].health <= 0)
                    {
                        playerCtrl[i].CheckGameOver();
                        // Returning here skips resetting gamestarted, so the ready and countdown
                        // logic in Update stays off.
                        return;
                    }
                    break;
                }
            }
        }

        roundStarted.GetComponent<Text>().text = "Round " + round;
        info.text = "Prepare for round " + round;
        gamestarted = false;
    }

    [PunRPC]
    public void StartLevel()
    {
        //Enable round started text
        roundStarted.SetActive(true);

        //Disable ready panel and enable attack  button
        readyPanel.SetActive(false);
        attackButton.gameObject.SetActive(true);

        // Marks both players ready on every client, so each agrees the round has begun.
        playerCtrl[0].isReady = true;
        playerCtrl[1].isReady = true;
    }

    //Show game over UI when player loses
    public void ShowGameOverUI()
    {
        Debug.Log("GameLose*");

            int playerCoins = PlayerPrefs.GetInt("totalCoins");

            if (playerCoins <= 0)
            {
                Debug.Log("The player does not have any Coins");
            }
            else
            {
                // A loss costs 5 coins, floored at 0. For example, 3 coins becomes -2 and is then
                // clamped to 0.
                playerCoins = playerCoins - 5;
                playerCoins = (int)Mathf.Clamp(playerCoins, 0.0f, Mathf.Infinity);
                PlayerPrefs.SetInt("totalCoins", playerCoins);
                UpdatePlayerStats();
            }
        loseUI.SetActive(true);
    }

    public void ShowGameDrawUI()
    {
        drawUI.SetActive(true);
    }

    //Show winner UI when player wins
    public void ShowWinnerUI()
    {
        Debug.Log("GameWon*");

        // A win adds 50 coins. This runs on a normal win and also from PhotonManager when the room
        // is left.
        int playerCoins = PlayerPrefs.GetInt("totalCoins") + 50;
            PlayerPrefs.SetInt("totalCoins", playerCoins);
            UpdatePlayerStats();
        winnerUI.SetActive(true);
    }

    /// <summary>
    /// Static so shop code can call it. It posts the username and the PlayerPrefs coin total
    /// without waiting for a reply.
    /// </summary>
    public static void UpdatePlayerStats()
    {
       int playerCoins = PlayerPrefs.GetInt("totalCoins");
        string username = DBManager.username;
        WWWForm form = new WWWForm();
        form.AddField("usernamePost", username);
        form.AddField("coins", playerCoins);

        WWW www = new WWW(UpdateStatsURL, form);
    }

    public void OnClickReadyButton()
    {
        ReadyPanel.SetActive(false);
    }

    public void SetGameInstructions()
    {
        PhotonPlayer player2 = PhotonNetwork.player.GetNext();

        GameInstructionsTitle.text = "Object : Be the Last Man Standing.";
        GameInstructionsBody.text = "Attack, Block, or Life Steal from the other player. \n \n You can Attack the head for 3 damage, chest for 2 damage or legs for 1 damage. \n \n If the other player Blocks your attack you will be hit for 2X the damage.\n \n You can also Steal Life from the other player but be careful if the other player blocks your Life Steal you will be damaged 3X the amount you are tring to steal. \n \n";
        GameEnd.text = "Happy Gaming !";
        RemotePlayerText.text = player2.NickName;
    }
}
