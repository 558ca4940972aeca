/*
 * Handles the login screen. It posts the entered username and password to a login endpoint and, on
 * success, stores the username in DBManager, starts chat, opens the lobby and then loads which
 * character models the user owns. The model reply is split on ';', and its first record must
 * contain Name and CM0 to CM3 fields, whose values go into static fields here and into BuyModels.
 * It also switches between the login and register panels.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Login : MonoBehaviour
{
    private string nameField;
    private string password;
    public InputField usernameInput;
    public InputField passwordInput;

    public GameObject RegisterPanel;
    public GameObject LoginPanel;
    public NamePickGui namePickGui;
    public LobbyNetwork lobbyNetwork;
    public string[] Model;

    public static string CharacterZero;
    public static string CharacterOne;
    public static string CharacterTwo;
    public static string CharacterThree;

    public List<GameObject> models = new List<GameObject>();

    string LoginURL = "https://game-backend.example/OddManOut/Login.php";

    public void OnClickLoginToDB()
    {
        StartCoroutine(LoginToDB());
    }

    IEnumerator LoginToDB()
    {
        WWWForm form = new WWWForm();
        form.AddField("usernamePost", usernameInput.text);
        form.AddField("passwordPost", passwordInput.text);
        WWW www = new WWW(LoginURL, form);
        yield return www;
        // A response whose first character is '0' counts as success. Any other response, including
        // an empty one, is only printed.
        if (!string.IsNullOrEmpty(www.text) && www.text[0] == '0')
        {
            // The username is stored first because ViewLobby checks DBManager.LoggedIn and
            // LoadCharacterSelect builds its query from it.
            DBManager.username = usernameInput.text;
            namePickGui.StartChat();
            lobbyNetwork.ViewLobby();
            StartCoroutine(LoadCharacterSelect());
        }
        else
        {
            print(www.text);
        }
    }

    public void CreateAccount()
    {
        RegisterPanel.SetActive(true);
        // Brings the register panel in front of its siblings.
        RegisterPanel.transform.SetAsLastSibling();
    }

    public void OnClick_CancelRegister()
    {
        LoginPanel.SetActive(true);
        LoginPanel.transform.SetAsLastSibling();
        RegisterPanel.SetActive(false);
    }

    IEnumerator LoadCharacterSelect()
    {
        print("starting");
        // The username is URL-escaped so characters such as spaces or '&' do not break the query
        // string.
        WWW ModelData = new WWW("http://game-backend.example/OddManOut/LoadModels.php?username=" + WWW.EscapeURL(DBManager.username));
        yield return ModelData;
        string ModelDataString = ModelData.text;
        Model = ModelDataString.Split(';');
        // Stops unless all five keys appear in the first record, because GetDataValue assumes its
        // key is present.
        if (!string.IsNullOrEmpty(ModelData.error) || !new[] { "Name:", "CM0:", "CM1:", "CM2:", "CM3:" }.All(Model[0].Contains))
        {
            print(ModelData.error ?? ModelDataString);
            yield break;
        }
        CharacterZero = GetDataValue(Model[0], "CM0:");
        CharacterOne = GetDataValue(Model[0], "CM1:");
        CharacterTwo = GetDataValue(Model[0], "CM2:");
        CharacterThree = GetDataValue(Model[0], "CM3:");
        print(CharacterZero);
        print(CharacterOne);
        print(CharacterTwo);
        print(CharacterThree);
        print(ModelDataString);

        // Copies the owned-model values into BuyModels' static fields.
        BuyModels.CharacterZeroBought = CharacterZero;
        BuyModels.CharacterOneBought = CharacterOne;
        BuyModels.CharacterTwoBought = CharacterTwo;
        BuyModels.CharacterThreeBought = CharacterThree;

    }

    /// <summary>
    /// Returns the text after key up to the next '|', or to the end if there is none.
    /// </summary>
    string GetDataValue(string data, string key)
    {
        string value = data.Substring(data.IndexOf(key) + key.Length);
        if (value.Contains("|"))
        {
            value = value.Remove(value.IndexOf("|"));
        }
        return value;
    }

}
