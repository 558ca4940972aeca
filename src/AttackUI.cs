/*
 * Drives the attack-selection panel: the player picks an attack type, which opens a body-part
 * panel with per-part values, then picks a body part. The shared attack button is clickable only
 * while both choices are non-zero. Choices are stored as 1-based indices, with 0 meaning nothing
 * chosen, and the same indices pick entries in attackSprs and bodySprs. buttonSpr[0] is the normal
 * sprite and buttonSpr[1] the highlighted one. DisableItem clears the body-part choice whenever
 * the attack type changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class AttackUI : MonoBehaviour
{

    public  Text myCoinsTxt;
    public  Text opponentCoinsTxt;
    public  GameObject bodyParts;
    [HideInInspector]
    public  int currentAttackType;
    [HideInInspector]
    public  int currentBodyPart;

    public  Image[] attackSprs;
    public  Image[] bodySprs;

    public  Sprite[] buttonSpr;

    public static AttackUI instance;


    /// <summary>
    /// Text labels under bodyParts, collected once in Start; each label's parent is shown or hidden
    /// according to the attack type.
    /// </summary>
    Text[] valTxt;

    void Start()
    {
        valTxt = bodyParts.GetComponentsInChildren<Text>();
        myCoinsTxt.text = PlayerPrefs.GetInt("totalCoins").ToString();
        // Set in Start rather than Awake, so AttackUI.instance stays null until this object's
        // first frame.
        instance = this;
    }

    void Update()
    {
        if (GameManager.instance.attackButton.IsActive())
        {
            // Both a type and a body part must be chosen; either one being 0 disables the button.
            if (currentAttackType != 0 && currentBodyPart != 0)
            {

                GameManager.instance.attackButton.interactable = true;
            }
            else
            {
                GameManager.instance.attackButton.interactable = false;
            }
        }
    }

    public void OnclickAttackType(int i)
    {
        float x = 0;
        if (currentAttackType != 0)
            DisableItem(currentAttackType);
        // Clicking the type that is already selected deselects it. DisableItem above has already
        // removed its highlight and cleared the body part, so only the type needs resetting.
        if (currentAttackType == i)
        {
            currentAttackType = 0;
            return;
        }

        switch (i)
        {
            case 1:
                for (int j = 0; j < valTxt.Length; j++)
                {
                    valTxt[j].transform.parent.gameObject.SetActive(true);
                    // Type 1 labels count up to -1: with three labels they read -3, -2, -1.
                    valTxt[j].text = (j - valTxt.Length).ToString();
                }
                break;
            case 2:
                for (int j = 0; j < valTxt.Length; j++)
                {
                    // Type 2 hides every value label.
                    valTxt[j].transform.parent.gameObject.SetActive(false);
                }
                break;
            case 3:
                for (int j = 0; j < valTxt.Length; j++)
                {
                    valTxt[j].transform.parent.gameObject.SetActive(true);
                    // Type 3 labels read +1, +2, +3 and so on, in order.
                    valTxt[j].text = "+" + (j + 1).ToString();
                }
                break;

        }

        currentAttackType = i;
        bodyParts.SetActive(true);
        attackSprs[currentAttackType - 1].sprite = buttonSpr[1];
        // Shifts the panel by 200 units per type: i=1 gives -200, i=2 gives 0 and i=3 gives 200.
        x = 200 * (i - 1) - 200;
        bodyParts.GetComponent<RectTransform>().offsetMin = new Vector2(x, bodyParts.GetComponent<RectTransform>().offsetMin.y);
        bodyParts.GetComponent<RectTransform>().offsetMax = new Vector2(x, bodyParts.GetComponent<RectTransform>().offsetMin.y);
    }

    /// <summary>
    /// Closes the body-part panel and clears the body-part highlight and choice. For a non-zero i
    /// it also unhighlights attack button i. currentAttackType is left unchanged.
    /// </summary>
    public void DisableItem(int i)
    {
        if (i == 0)
        {
            bodyParts.SetActive(false);
            if (currentBodyPart != 0)
            {
                bodySprs[currentBodyPart - 1].sprite = buttonSpr[0];
            }
            currentBodyPart = 0;
        }
        else
        {
            bodyParts.SetActive(false);
            attackSprs[i - 1].sprite = buttonSpr[0];

            if (currentBodyPart != 0)
            {
                bodySprs[currentBodyPart - 1].sprite = buttonSpr[0];
            }
            currentBodyPart = 0;
        }
    }

    /// <summary>
    /// Moves the highlight to body part i. Clicking the same part again keeps it selected rather
    /// than toggling it off.
    /// </summary>
    public  void onSelectBodyPart(int i)
    {
        if (currentBodyPart != 0)
            bodySprs[currentBodyPart - 1].sprite = buttonSpr[0];
        currentBodyPart = i;
        bodySprs[currentBodyPart - 1].sprite = buttonSpr[1];

    }

}
