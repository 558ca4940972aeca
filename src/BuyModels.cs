/*
 * Runs a character shop screen. On start it shows only the selected model, fetches the player's
 * record from the server, parses coins, gems, level and four ownership flags, and fills the stats
 * labels. ModelLeft and ModelRight cycle through the models, refreshing the cost labels and the
 * Buy/Select button text. BuyThisModel deducts coins for an unowned, affordable character, saves
 * the totals to PlayerPrefs, posts them to the server, and makes that character the active one.
 * Ownership is shared through the static Bought strings and the Login flags, all compared as "0"
 * or "1".
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;


public class BuyModels : MonoBehaviour {


    /// <summary>
    /// Each flag starts as "0" and becomes "1" when its character is bought in this session. Being
    /// static, the flags are shared by every instance and outlive this component. Any value other
    /// than "0" counts as owned in BuyThisModel and UpdateBuySelect.
    /// </summary>
    public static string CharacterZeroBought = "0";
    public static string CharacterOneBought = "0";
    public static string CharacterTwoBought = "0";
    public static string CharacterThreeBought = "0";
    public Text BuySelectText;
    public Color newColor;
    int ModelNumber;
    string username;
    /// <summary>
    /// Coins is filled by Start from the server reply and is the in-memory balance that purchases
    /// draw from. Until that reply arrives it is 0, so any purchase with a positive cost fails the
    /// check.
    /// </summary>
    int Coins;
    string stringCoins;
    int Gems;
    string stringGems;
    int Level;
    string stringLevel;

   /// <summary>
   /// With no initializer this is 0 unless it is set in the Inspector. Gem costs are only
   /// displayed; purchases check coin costs only.
   /// </summary>
   public int CharacterZeroGemCost;

    public GameObject CharacterSelectPanel;
    public GameObject Lobby;
    public GameObject LoginPanel;
    public GameObject CurrentRoom;
    public GameObject Cathedral;
    public GameObject Terrain;

    //player stats Text
    public Text PlayerName;
    public Text PlayerLevel;
    public Text PlayerCoins;
    public Text PlayerGems;
    public Text PlayerRank;

    /// <summary>
    /// Indexes models and is kept within 0..Count-1 by the wraparound in ModelLeft and ModelRight.
    /// BuyThisModel maps indices 0 to 3 to characters Zero to Three, while the label methods match
    /// on GameObject names. The list order therefore has to line up with those names.
    /// </summary>
    public int selection = 0;
    public List<GameObject> models = new List<GameObject>();
    public string newText = string.Empty;
   
    /// <summary>
    /// Endpoint that InsertNewModel posts the chosen model number to.
    /// </summary>
    private string SaveModelURL = "http://gameserver.example/OddManOut/InsertModel.php";

    //pricez
    public int CharacterZeroCost = 1;
    /// <summary>
    /// Each purchase checks and deducts only the coin prices.
    /// </summary>
    public int CharacterOneCost = 60000;
    public int CharacterOneGemCost=3000;
    public int CharacterTwoCost = 200000;
    public int CharacterTwoGemCost = 9000;
    public int CharacterThreeCost = 500000;
    public int CharacterThreeGemCost = 20000;
    public Text CostText;
    public Text GemCostText;
    public Text CharacterLevel;
    /// <summary>
    /// Holds the ';'-separated pieces of the server reply; only the first piece is read.
    /// </summary>
    public string[] Model;
    

    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine. The selected model and its costs appear at
    /// once, and the rest runs after the request returns.
    /// </summary>
    IEnumerator Start()
    {


        print("printing ............................... " + Login.CharacterOne);
        // Hides every model so that exactly one is visible. This throws if models is empty,
        // because selection 0 would be out of range.
        foreach (GameObject model in models)
        {
            model.SetActive(false);
        }
        models[selection].SetActive(true);
        print(models[selection].name);
        UpdateCostText();

        // The username is URL-escaped, and a null username is sent as an empty string so the URL
        // can still be built.
        WWW ModelData = new WWW("http://gameserver.example/OddManOut/LoadModels.php?username=" + WWW.EscapeURL(DBManager.username ?? string.Empty));
        yield return ModelData;
        string ModelDataString = ModelData.text;
        print(ModelDataString);

        Model = ModelDataString.Split(';');
        // Stops early on a request error or when the first record lacks any of the eight keys.
        // GetDataValue relies on each key being present, since IndexOf returns -1 otherwise. Split
        // always yields at least one element, so Model[0] exists even for an empty reply.
        if (!string.IsNullOrEmpty(ModelData.error) || !new[] { "Name:", "Coins:", "Gems:", "Level:", "CM0:", "CM1:", "CM2:", "CM3:" }.All(Model[0].Contains))
        {
            print(ModelData.error ?? ModelDataString);
            yield break;
        }
        stringCoins = GetDataValue(Model[0], "Coins:");
        // int.Parse throws if the text after "Coins:" is not a whole number. The same applies to
        // gems and level.
        Coins = int.Parse(stringCoins);

        print(Coins);
        stringGems = GetDataValue(Model[0], "Gems:");
        Gems = int.Parse(stringGems);

        print(Gems);
        stringLevel = GetDataValue(Model[0], "Level:");
        Level = int.Parse(stringLevel);
        print(Level);
        // Copies the four ownership flags into the shared Login fields and mirrors them to
        // PlayerPrefs so they persist between sessions.
        Login.CharacterZero = GetDataValue(Model[0], "CM0:");
        Login.CharacterOne = GetDataValue(Model[0], "CM1:");
        Login.CharacterTwo = GetDataValue(Model[0], "CM2:");
        Login.CharacterThree = GetDataValue(Model[0], "CM3:");
        PlayerPrefs.SetString("CharacterZero", Login.CharacterZero);
        PlayerPrefs.SetString("CharacterOne", Login.CharacterOne);
        PlayerPrefs.SetString("CharacterTwo", Login.CharacterTwo);
        PlayerPrefs.SetString("CharacterThree", Login.CharacterThree);
        // Runs after the flags are loaded so that the button text reflects server-side ownership.
        UpdateBuySelect();

        PlayerName.text = DBManager.username;
        PlayerCoins.text = Coins.ToString();
        PlayerGems.text = Gems.ToString();
        PlayerLevel.text = Level.ToString();
        PlayerRank.text = "????";

    }

    /// <summary>
    /// Returns the text after the first occurrence of key, up to the next '|' or the end of data.
    /// For example, with data "Name:a|Coins:120|Gems:5" and key "Coins:", the start is 7 + 6 = 13.
    /// That gives "120|Gems:5", trimmed at the '|' to "120".
    /// </summary>
    string GetDataValue(string data, string key)
    {
        string value = data.Substring(data.IndexOf(key) + key.Length);
        if (value.Contains("|")) value = value.Remove(value.IndexOf("|"));
        return value;
    }

    /// <summary>
    /// Posts the username and PlayerNetwork.CharactersNumber, so callers must set that number
    /// first. The request is started but its result is never read.
    /// </summary>
    public void InsertNewModel()
    {
        ModelNumber = PlayerNetwork.CharactersNumber;
        username = DBManager.username;
        WWWForm form = new WWWForm();
        form.AddField("usernamePost", username);
        form.AddField("ModelNumber", ModelNumber);
        WWW www = new WWW(SaveModelURL, form);
    }

    public void BuyThisModel()
    {
        // Each character has its own if block rather than else-if. The purchase paths reassign
        // selection to the same value, so only one block runs per press.
        if (selection == 0)
        {
            //Check Coin Stats to see if they own this character

            if (Login.CharacterZero == "0")
            {

                //Check to see if you have bought it
                if (CharacterZeroBought == "0")
                {

                    //Check to see if you have enough coins
                    if (Coins >= CharacterZeroCost)
                    {

                        //Buy the character and update the coins and stats
                        Coins = Coins - CharacterZeroCost;
                        // For example, with 70000 coins and character one selected, 70000 >= 60000
                        // passes and 10000 coins remain.
                        selection = 0;
                        PlayerPrefs.SetString("CharacterZero", "1");
                        // totalCoins must be saved before UpdatePlayerStats, because that method
                        // reads the coin total from PlayerPrefs rather than from this field.
                        PlayerPrefs.SetInt("totalCoins", Coins);
                        GameManager.UpdatePlayerStats();

                        //Select the character to add to phaton prefab
                        PlayerNetwork.CharactersNumber = selection;
                        // CharactersNumber is set before InsertNewModel because that method reads
                        // it to choose which model to post.
                        PlayerPrefs.SetInt("Character", selection);

                        //Insert the data to the database
                        InsertNewModel();

                        
                        // Once this flag is set, the next press takes the select-only branch below
                        // and the button reads "Select Character". The Login flag stays "0" after
                        // a purchase here.
                        CharacterZeroBought = "1";
                       
                        UpdateBuySelect();
                    }
                    else
                    {
                        print("CharacterZero Costs " + CharacterZeroCost + " you only have " + Coins);
                    }
                }
                else
                {
                    // Reached when the character was bought earlier in this session; it only makes
                    // that character the active one.
                    PlayerNetwork.CharactersNumber = selection;
                    PlayerPrefs.SetInt("Character", PlayerNetwork.CharactersNumber);
                    print("worked");
                }
            }
            //Select the character to add to photon prefab
            if (Login.CharacterZero == "1")
            {
                // A separate if rather than an else: when the server flag is already "1", pressing
                // the button only selects the character.
                PlayerNetwork.CharactersNumber = selection;
                PlayerPrefs.SetInt("Character", PlayerNetwork.CharactersNumber);
                print("worked");
             
                UpdateBuySelect();
            }
        }

        //buy Character One
        if (selection == 1)
        {
            if (Login.CharacterOne == "0")
            {

                if (CharacterOneBought == "0")
                {
                    if (Coins >= CharacterOneCost)
                    {


                        Coins = Coins - CharacterOneCost;
                        selection = 1;




                        PlayerPrefs.SetString("CharacterOne", "1");

                        PlayerPrefs.SetInt("totalCoins", Coins);
                        GameManager.UpdatePlayerStats();

                        //Select the character to add to phaton prefab
                        PlayerNetwork.CharactersNumber = selection;
                        PlayerPrefs.SetInt("Character", PlayerNetwork.CharactersNumber);

                        //Insert the data to the database
                        InsertNewModel();

                        
                        CharacterOneBought = "1";
                        
                        UpdateBuySelect();
                    }
                    else
                    {
                        print("CharacterOne Costs " + CharacterOneCost + " you only have " + Coins);
                    }
                }
                else
                {
                    PlayerNetwork.CharactersNumber = selection;
                    PlayerPrefs.SetInt("Character", PlayerNetwork.CharactersNumber);
                    print("worked");
                }
            }
            //Select the character to add to photon prefab
            if (Login.CharacterOne == "1")
            {
                PlayerNetwork.CharactersNumber = selection;
                PlayerPrefs.SetInt("Character", PlayerNetwork.CharactersNumber);
                print("worked");
               
            }
        }
        //buy Character Two
        if (selection == 2)
        {
            if (Login.CharacterTwo == "0")
            {
                // Unlike the other blocks, the coin check comes first. It is combined with the
                // Bought flag so that a character bought this session still reaches the select
                // branch when coins are short. For example, with 150000 coins and nothing bought,
                // 150000 < 200000 and the shortfall message prints.
                if (Coins >= CharacterTwoCost || CharacterTwoBought != "0")
                {
                    if (CharacterTwoBought == "0")
                    {
                        Coins = Coins - CharacterTwoCost;
                        selection = 2;




                        PlayerPrefs.SetString("CharacterTwo", "1");
                        PlayerPrefs.SetInt("totalCoins", Coins);
                        GameManager.UpdatePlayerStats();

                        //Select the character to add to phaton prefab
                        PlayerNetwork.CharactersNumber = selection;
                        PlayerPrefs.SetInt("Character", PlayerNetwork.CharactersNumber);

                        //Insert the data to the database
                        InsertNewModel();
                        
                        CharacterTwoBought = "1";
                        print(Login.CharacterTwo);
                        UpdateBuySelect();

                        print("bought character two ");
                    }
                    else
                    {
                        PlayerNetwork.CharactersNumber = selection;
                        PlayerPrefs.SetInt("Character", PlayerNetwork.CharactersNumber);
                        print("worked");
                    }
                }
                else
                {
                    print("CharacterTwo Costs " + CharacterTwoCost + " you only have " + Coins);
                }
            }
            //Select the character to add to photon prefab
            if (Login.CharacterTwo == "1")
            {
                PlayerNetwork.CharactersNumber = selection;
                PlayerPrefs.SetInt("Character", PlayerNetwork.CharactersNumber);
                print("worked");
                
            }
        }

        //buy Character Three
        if (selection == 3)
        {
            if (Login.CharacterThree == "0")
            {

                if (CharacterThreeBought == "0")
                {


                    // Same flow as the first two characters: deduct, persist, post stats, select,
                    // then post the model.
                    if (Coins >= CharacterThreeCost)
                    {
                        Coins = Coins - CharacterThreeCost;
                        selection = 3;




                        PlayerPrefs.SetString("CharacterThree", "1");
                        PlayerPrefs.SetInt("totalCoins", Coins);
                        GameManager.UpdatePlayerStats();

                        //Select the character to add to phaton prefab
                        PlayerNetwork.CharactersNumber = selection;
                        PlayerPrefs.SetInt("Character", PlayerNetwork.CharactersNumber);

                        //Insert the data to the database
                        InsertNewModel();
                        CharacterThreeBought = "1";
                     
                        UpdateBuySelect();
                    }
                    else
                    {
                        print("CharacterThree Costs " + CharacterThreeCost + " you only have " + Coins);
                    }
                }
                else
                {
                    PlayerNetwork.CharactersNumber = selection;
                    PlayerPrefs.SetInt("Character", PlayerNetwork.CharactersNumber);
                    print("worked");
                }
            }
            //Select the character to add to photon prefab
            if (Login.CharacterThree == "1")
            {
                PlayerNetwork.CharactersNumber = selection;
                PlayerPrefs.SetInt("Character", PlayerNetwork.CharactersNumber);
                print("worked");
            }
        }
    }


    /// <summary>
    /// Hides the current model, then steps forward with wraparound. With four models, index 3 goes
    /// to 4, which resets to 0.
    /// </summary>
    public void ModelRight()
    {
        models[selection].SetActive(false);
        selection++;
        if (selection >= models.Count)
        {

            selection = 0;

        }
        // Both labels are refreshed after the new model is shown, so the cost and the Buy/Select
        // text match it.
        models[selection].SetActive(true);
        print(models[selection].name);
        UpdateCostText();
        UpdateBuySelect();
    }

    /// <summary>
    /// Steps backward with wraparound. With four models, index 0 goes to -1, which becomes 3.
    /// </summary>
    public void ModelLeft()
    {

        models[selection].SetActive(false);
        selection--;
        if (selection < 0)
        {
            selection = models.Count - 1;

        }
        models[selection].SetActive(true);
        print(models[selection].name);
        UpdateCostText();
        UpdateBuySelect();
    }
   /// <summary>
   /// Reverses OnClickOpenCharacterSelectPanel except for LoginPanel, which stays hidden.
   /// </summary>
   public void CloseCharacterSelectPanel()
    {
        CharacterSelectPanel.SetActive(false);
        Lobby.SetActive(true);
        CurrentRoom.SetActive(true);
        Cathedral.SetActive(false);
        Terrain.SetActive(false);


    }

    public void OnClickOpenCharacterSelectPanel()
    {
        CharacterSelectPanel.SetActive(true);
        // Moves the panel to the end of its parent's children, so it draws above its sibling UI
        // elements.
        CharacterSelectPanel.transform.SetAsLastSibling();
        LoginPanel.SetActive(false);
        Lobby.SetActive(false);
        CurrentRoom.SetActive(false);
        Cathedral.SetActive(true);
        Terrain.SetActive(true);
    }

    /// <summary>
    /// Chooses the prices by the model's GameObject name. A model with any other name leaves the
    /// previous text in place.
    /// </summary>
    public void UpdateCostText()
    {
        if (models[selection].name == "CharacterZero")
        {
            // if this model is for sale display its cost to the user
            CostText.text = CharacterZeroCost.ToString();
            GemCostText.text = CharacterZeroGemCost.ToString();
        }
        if (models[selection].name == "CharacterOne")
        {
            // if this model is for sale display its cost to the user
            CostText.text = CharacterOneCost.ToString();
            GemCostText.text = CharacterOneGemCost.ToString();
        }
        if (models[selection].name == "CharacterTwo")
        {
            // if this model is for sale display its cost to the user
            CostText.text = CharacterTwoCost.ToString();
            GemCostText.text = CharacterTwoGemCost.ToString();
        }
        if(models[selection].name == "CharacterThree")
        {
            // if this model is for sale display its cost to the user
            CostText.text = CharacterThreeCost.ToString();
            GemCostText.text = CharacterThreeGemCost.ToString();
        }

    }

   
    /// <summary>
    /// Also rewrites the cost labels, the same way UpdateCostText does. The button reads "Select
    /// Character" when the character was bought this session or its Login flag is "1". It reads
    /// "Buy Character" only when both are "0". If the flag is neither value, the text is left
    /// unchanged.
    /// </summary>
    public void UpdateBuySelect()
    {
        //Character Zero
        if (models[selection].name == "CharacterZero")
        {
            print("yes it is character zero");
            // if this model is for sale display its cost to the user
            CostText.text = CharacterZeroCost.ToString();
            GemCostText.text = CharacterZeroGemCost.ToString();

            if (CharacterZeroBought == "0")
            {
                //if they havbent bought the
                if (Login.CharacterZero == "0")
                {
                    print("nope havent bought character zero");
                    BuySelectText.text = "Buy Character";
                }
                if (Login.CharacterZero == "1")
                {


                    BuySelectText.text = "Select Character";
                }
            }
            else
            {
                print("yes we have bought character zero");
                BuySelectText.text = "Select Character";

            }
        }
        //Character One
        if (models[selection].name == "CharacterOne")
        {
            print("yes it is character One");
            // if this model is for sale display its cost to the user
            CostText.text = CharacterOneCost.ToString();
            GemCostText.text = CharacterOneGemCost.ToString();

            if (CharacterOneBought == "0")
            {
                //if they havbent bought the
                if (Login.CharacterOne == "0")
                {
                    print("nope havent bought character One");
                    BuySelectText.text = "Buy Character";
                }
                if (Login.CharacterOne == "1")
                {


                    BuySelectText.text = "Select Character";
                }
            }
            else
            {
                print("yes we have bought character One");
                BuySelectText.text = "Select Character";

            }
        }

        //Character Two
        if (models[selection].name == "CharacterTwo")
        {
            print("yes it is character two");
            // if this model is for sale display its cost to the user
            CostText.text = CharacterTwoCost.ToString();
            GemCostText.text = CharacterTwoGemCost.ToString();
            if (CharacterTwoBought == "0")
            {
                //if they havbent bought the
                if (Login.CharacterTwo == "0")
                {
                    print("nope havent bought character two");
                    BuySelectText.text = "Buy Character";
                }
                if (Login.CharacterTwo == "1")
                {


                    BuySelectText.text = "Select Character";
                    Login.CharacterTwo = "1";
                 
                }
            }
            else
            {
                print("yes we have bought character two");
                BuySelectText.text = "Select Character";
              
            }

        }

        //Character Three
        if (models[selection].name == "CharacterThree")
        {
            print("yes it is character three");
            // if this model is for sale display its cost to the user
            CostText.text = CharacterThreeCost.ToString();
            GemCostText.text = CharacterThreeGemCost.ToString();
            if (CharacterThreeBought == "0")
            {
                //if they havbent bought the
                if (Login.CharacterThree == "0")
                {
                    print("nope havent bought character three");
                    BuySelectText.text = "Buy Character";
                }
                if (Login.CharacterThree == "1")
                {


                    BuySelectText.text = "Select Character";
                }
            }
            else
            {
                print("yes we have bought character three");
                BuySelectText.text = "Select Character";

            }

        }
    }
    
  
}
