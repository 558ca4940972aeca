/*
 * Runs one fighter in a two-player, round-based duel driven by Photon RPCs. Each instance adds
 * itself to GameManager.instance.playerCtrl and keeps targetIndex, its opponent's slot. The
 * owner's buttons send SwitchReady and DamagePlayer. DamagePlayer runs on the opponent's instance
 * on every client, but only the master client resolves a round once both players have moved, then
 * broadcasts health through UpdateHealth. GameOver lets the owner announce win, lose or draw.
 */
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.UI;


public class PlayerController : MonoBehaviour
{
    public bool isReady = false;
    /// <summary>
    /// Set on the player who was just attacked; when both players have it set, the round can
    /// resolve.
    /// </summary>
    public bool isAttacked;
    public int health;
    /// <summary>
    /// This field and bodyPart hold this player's last move, written by the opponent's DamagePlayer
    /// handler.
    /// </summary>
    public int attackType;
    public int bodyPart;
    /// <summary>
    /// Health at the last UpdateHealth, the base for the damageText number.
    /// </summary>
    int myPrevHealth;

    Slider healthBar;
    Text damageText;
    private PhotonView photonView;
    Button readyButton;
    Button attackButton;
    Button retry1;
    Button retry2;

    /// <summary>
    /// Opponent's slot in playerCtrl; valid only while the list holds exactly two controllers.
    /// </summary>
    int targetIndex;
    int myCoins;
    private void Awake()
    {
        myPrevHealth = 15;
        photonView = GetComponent<PhotonView>();
    }
    public Animation anim;

    private void Start()
    {
        // Read before Add: the first controller sees Count 0 and gets 1, the second sees 1 and
        // gets 0.
        targetIndex = 1 - GameManager.instance.playerCtrl.Count;
        anim = GetComponent<Animation>();
        GameManager.instance.playerCtrl.Add(this);
        // The owned controller takes UI slot 0 and wires the buttons; the remote one takes slot 1
        // and keeps null buttons.
        if (photonView.isMine)
        {
            myCoins = PlayerPrefs.GetInt("totalCoins");
            healthBar = GameManager.instance.healthBars[0];
              damageText = GameManager.instance.damageTxt[0];
          retry1 = GameManager.instance.retryButton_1;
          retry2 = GameManager.instance.retryButton_2;
            readyButton = GameManager.instance.readyButton;
            attackButton = GameManager.instance.attackButton;
            readyButton.onClick.AddListener(() => { SetReady(); });
            attackButton.onClick.AddListener(() => { Damage(); });
            AttackUI.instance.myCoinsTxt.text = myCoins.ToString();
            // Sent to others only, so the opponent shows this value as its opponent coins.
            photonView.RPC("UpdateCoinUI", PhotonTargets.Others, myCoins);
        }
        else
        {
            damageText = GameManager.instance.damageTxt[1];
            healthBar = GameManager.instance.healthBars[1];
        }
        // Health starts from the slider value, not from myPrevHealth.
        health = (int)healthBar.value;
    }
    public void Damage()
    {
        // Hidden so this client sends one attack until the button is shown again.
        attackButton.gameObject.SetActive(false);
        // Sent on the opponent's view, so DamagePlayer runs on the opponent's controller on all
        // clients with the move picked in AttackUI.
        GameManager.instance.playerCtrl[targetIndex].GetComponent<PhotonView>().RPC("DamagePlayer", PhotonTargets.All, AttackUI.instance.currentAttackType, AttackUI.instance.currentBodyPart);
        print("This is after Attack button is pressed.. on either attack mode");
    }

    IEnumerator DisconnectFromGame()
    {
        yield return new WaitForSeconds(5);
        PhotonNetwork.Disconnect();
    }

    public void SetReady()
    {
        // Sent to All, so every client flips the same isReady once per press.
        photonView.RPC("SwitchReady", PhotonTargets.All);
    }

    [PunRPC]
    void UpdateCoinUI(int val)
    {
        AttackUI.instance.opponentCoinsTxt.text = val.ToString();
    }

    [PunRPC]
    void SwitchReady()
    {
        isReady = isReady ? false : true;
    }

    [PunRPC]
    void DamagePlayer(int attackType, int bodyPart)
    {
        // Here this is the attacked player: its own earlier move is in this.attackType and
        // this.bodyPart, while the bare names are the incoming move, stored on the attacker.
        isAttacked = true;
        GameManager.instance.playerCtrl[targetIndex].attackType = attackType;
        GameManager.instance.playerCtrl[targetIndex].bodyPart = bodyPart;
        // Only the master changes health; the others get the result through UpdateHealth.
        if (PhotonNetwork.isMasterClient)
        {
            // True once the attacker was itself attacked earlier, so both moves are in.
            if (GameManager.instance.playerCtrl[targetIndex].isAttacked)
            {
                Debug.Log("BothAttacked");
                if (this.bodyPart == GameManager.instance.playerCtrl[targetIndex].bodyPart)

                {
                    Debug.Log(this.bodyPart);
                    Debug.Log(bodyPart);
                    if (this.attackType == GameManager.instance.playerCtrl[targetIndex].attackType)
                    {
                        // Equal types: both 3 changes nothing, otherwise each side applies the
                        // other's move to itself.
                        if (this.attackType != 3)
                        {
                            Damage(attackType, bodyPart, GameManager.instance.playerCtrl[targetIndex]);
                            GameManager.instance.playerCtrl[targetIndex].Damage(this.attackType, this.bodyPart, this);
                        }
                        Debug.Log("Same attack,body");
                    }
                    else if (this.attackType == 1 && attackType == 2)
                    {
                        // This player takes the type 1 loss twice: body part 2 costs 2 + 2 = 4.
                        Damage(1, bodyPart, GameManager.instance.playerCtrl[targetIndex]);
                        Damage(1, bodyPart, GameManager.instance.playerCtrl[targetIndex]);
                        Debug.Log("2* damage of mine");
                    }
                    else if (this.attackType == 2 && attackType == 1)
                    {
                        GameManager.instance.playerCtrl[targetIndex].Damage(1, this.bodyPart, this);
                        GameManager.instance.playerCtrl[targetIndex].Damage(1, this.bodyPart, this);

                        Debug.Log("2* damage of him");
                    }
                    else if (this.attackType == 2 && attackType == 3)
                    {
                        // The part passed is 4 - bodyPart, so the opponent loses bodyPart per
                        // call: part 1 costs 3 in total, then this player gains 1.
                        for (int i = 0; i < 3; i++)
                        {
                            GameManager.instance.playerCtrl[targetIndex].Damage(1, 4 - this.bodyPart, this);
                        }

                        GameManager.instance.playerCtrl[targetIndex].Damage(3, this.bodyPart, this);
                        Debug.Log("3* damage of me, 1* heals of him");
                    }
                    else if (this.attackType == 3 && attackType == 2)
                    {
                        // Mirror case: this player loses bodyPart three times, then the opponent
                        // gains bodyPart.
                        for (int i = 0; i < 3; i++)
                        {
                            Damage(1, 4 - bodyPart, GameManager.instance.playerCtrl[targetIndex]);
                        }

                        Damage(3, bodyPart, GameManager.instance.playerCtrl[targetIndex]);
                        Debug.Log("3* damage of him, 1* heals of me");
                    }
                    else if (this.attackType == 3 && attackType == 1)
                    {
                        // With part 1, this player loses 3, the opponent loses 1, then this player
                        // regains 1, ending 2 down.
                        Damage(1, bodyPart, GameManager.instance.playerCtrl[targetIndex]);
                        GameManager.instance.playerCtrl[targetIndex].Damage(1, 4 - this.bodyPart, this);
                        Damage(3, bodyPart, this);

                        Debug.Log("Damage and heal of mine");
                    }
                    else if (this.attackType == 1 && attackType == 3)
                    {
                        // Roles are swapped from the branch above: the opponent loses 4 - bodyPart
                        // and regains bodyPart, and this player loses bodyPart.
                        GameManager.instance.playerCtrl[targetIndex].Damage(1, bodyPart, GameManager.instance.playerCtrl[targetIndex]);
                        Damage(1, 4 - bodyPart, this);
                        GameManager.instance.playerCtrl[targetIndex].Damage(3, bodyPart, GameManager.instance.playerCtrl[targetIndex]);

                        Debug.Log("Damage and heal of him");
                    }
                    else
                    {
                    }

                }
                else

                {
                    Debug.Log("different");
                    // A type 3 move first costs the other player its bodyPart, since 4 - (4 -
                    // bodyPart) is bodyPart.
                    if (attackType == 3)
                    {
                        Damage(1, 4 - bodyPart, this);

                    }
                    else if (this.attackType == 3)
                    {
                        GameManager.instance.playerCtrl[targetIndex].Damage(1, 4 - this.bodyPart, this);
                    }

                    // Order matters because Damage clamps after each step: at 14, losing 3 then
                    // gaining 2 gives 13, but gaining first clamps to 15 and ends at 12.
                    if (attackType == 1)
                    {
                        Damage(attackType, bodyPart, GameManager.instance.playerCtrl[targetIndex]);
                        GameManager.instance.playerCtrl[targetIndex].Damage(this.attackType, this.bodyPart, this);

                    }

                    else
                    {
                        GameManager.instance.playerCtrl[targetIndex].Damage(this.attackType, this.bodyPart, this);
                        Damage(attackType, bodyPart, GameManager.instance.playerCtrl[targetIndex]);

                    }
                }

                // Sent on this view with this player's health first, so every client assigns both
                // values to the same instances.
                photonView.RPC("UpdateHealth", PhotonTargets.All, health, GameManager.instance.playerCtrl[targetIndex].health);
                isAttacked = false;
                GameManager.instance.playerCtrl[targetIndex].isAttacked = false;
                Debug.Log("GonnaSkipp");
                GameManager.instance.SkipToNextRound();
            }
            else
            {
                // Only one move is in and time is up: health does not change, current values are
                // broadcast and all three flags reset.
                if (GameManager.instance.isTimeCompleted)
                {
                    Debug.Log("Hello!");
                    photonView.RPC("UpdateHealth", PhotonTargets.All, health, GameManager.instance.playerCtrl[targetIndex].health);
                    isAttacked = false;
                    GameManager.instance.playerCtrl[targetIndex].isAttacked = false;
                    GameManager.instance.isTimeCompleted = false;
                }

            }
        }
    }
    /// <summary>
    /// Type 1 lowers this health by 4 - bodyPart, type 3 raises other's by bodyPart, and type 2
    /// does nothing; results clamp to 0..15.
    /// </summary>
    void Damage(int attackType, int bodyPart, PlayerController other)
    {
        if (attackType == 1)
        {
            health -= 4 - bodyPart;
            health = Mathf.Clamp(health, 0, 15);
        }
        else if (attackType == 3)
        {
            other.health += bodyPart;
            other.health = Mathf.Clamp(other.health, 0, 15);
        }
        if (attackType == 1)
            print("ATTACK TYPE DOES EQUAL 111111111111111111");

        if (attackType == 2)
            print("ATTACK TYPE DOES EQUAL 222222222222222222");

        if (attackType == 3)
          print("ATTACK TYPE DOES EQUAL 333333333333333333");
        
    }

    [PunRPC]
    void UpdateHealth(int healthVal, int otherHealthVal)

    {
        // Clears the locally picked attack on every client before the next round.
        AttackUI.instance.DisableItem(AttackUI.instance.currentAttackType);
        AttackUI.instance.currentAttackType = 0;
        health = healthVal;
        for (int i = 0; i < GameManager.instance.damageTxt.Length; i++)
        {
            GameManager.instance.damageTxt[i].gameObject.SetActive(false);
            GameManager.instance.damageTxt[i].gameObject.SetActive(true);

        }
        // Shows the change since the last update: 15 to 12 shows -3, and no change shows nothing.
        if (healthVal - myPrevHealth == 0)
        {
            damageText.text = string.Empty;
        }
        else
        {
            damageText.text = (healthVal - myPrevHealth).ToString();
        }

        healthBar.value = health;

        //for player 2

        GameManager.instance.playerCtrl[targetIndex].health = otherHealthVal;

        if (otherHealthVal - GameManager.instance.playerCtrl[targetIndex].myPrevHealth == 0)
        {
            GameManager.instance.playerCtrl[targetIndex].damageText.text = string.Empty;
        }
        else
        {
            GameManager.instance.playerCtrl[targetIndex].damageText.text = (otherHealthVal - GameManager.instance.playerCtrl[targetIndex].myPrevHealth).ToString();
        }
        GameManager.instance.playerCtrl[targetIndex].healthBar.value = otherHealthVal;
        // Baselines move only after both differences are computed.
        myPrevHealth = healthVal;
        GameManager.instance.playerCtrl[targetIndex].myPrevHealth = otherHealthVal;
    }

    [PunRPC]
    void GameLose()
    {
        GameManager.instance.ShowGameOverUI();
    }
    [PunRPC]
    void GameDraw()
    {
        GameManager.instance.ShowGameDrawUI();
    }
    [PunRPC]
    void GameWin()
    {
        GameManager.instance.ShowWinnerUI();
    }
    public void CheckGameOver()
    {
        GameOver();
    }
    void GameOver()
    {
            if (GameManager.instance.playerCtrl[targetIndex].health <= 0 || health <= 0)
            {
                GameManager.instance.StopCoroutine("NextRound");
                GameManager.instance.gamestarted = false;
                Debug.Log(health);

                // Only the owner decides: it shows its own screen and sends the opposite one to
                // others.
                if (photonView.isMine)
                {
                    if (GameManager.instance.playerCtrl[targetIndex].health <= 0 && health <= 0)
                    {
                        Debug.Log("GameDraw");
                        GameManager.instance.SetGameOver();
                        // The result handlers only call GameManager, so routing through the
                        // opponent's view does not change their effect; GameDraw goes to All, so
                        // this client also shows it through the RPC.
                        GameManager.instance.playerCtrl[targetIndex].GetComponent<PhotonView>().RPC("GameDraw", PhotonTargets.All);
                    }
                    else if (GameManager.instance.playerCtrl[targetIndex].health <= 0 && health > 0)
                    {
                        Debug.Log("GameWin");
                        Debug.Log(photonView.viewID);
                        GameManager.instance.SetGameOver();
                        GameManager.instance.ShowWinnerUI();
                    GameManager.instance.playerCtrl[targetIndex].GetComponent<PhotonView>().RPC("GameLose", PhotonTargets.Others);

                }
                    else if (GameManager.instance.playerCtrl[targetIndex].health > 0 && health <= 0)
                    {
                        Debug.Log("GameLose");
                        Debug.Log(photonView.viewID);
                        GameManager.instance.SetGameOver();
                        GameManager.instance.ShowGameOverUI();
                    GameManager.instance.playerCtrl[targetIndex].GetComponent<PhotonView>().RPC("GameWin", PhotonTargets.Others);
                }
                }
            }
        
    }
    public void SetReadyButton()
    {
        // Remote instances never get a readyButton, hence the check.
        if (readyButton != null)
        {
            readyButton.interactable = true;
        }
    }
}
