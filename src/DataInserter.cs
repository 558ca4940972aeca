/*
 * Registers a new account by posting the username, password and email from text fields as a form
 * to the backend, then waits for the reply in a coroutine. On success it swaps the register panel
 * for the login panel. On an error it only prints the error and the response, leaving the register
 * panel open.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DataInserter : MonoBehaviour
{

    public Text usernametext;
    public Text passwordtext;
    public Text emailtext;
    private string username;
    private string password;
    private string email;
    public GameObject RegisterPanel;
    public GameObject LoginPanel;
    string CreateUserURL = "https://game-backend.example/OddManOut/InsertUser.php";
    void Start()
    {

    }

    void Update()
    {

    }

    public void CreateUser()
    {
        username = usernametext.text;
        password = passwordtext.text;
        email = emailtext.text;

        //Makes WWWForm To Post Data
        WWWForm form = new WWWForm();
        form.AddField("usernamePost", username);
        form.AddField("passwordPost", password);
        form.AddField("emailPost", email);
        WWW www = new WWW(CreateUserURL, form);
        StartCoroutine(ShowLoginWhenCreated(www));
    }

    IEnumerator ShowLoginWhenCreated(WWW www)
    {
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            print(www.error + " " + www.text);
            yield break;
        }
        LoginPanel.SetActive(true);
        RegisterPanel.SetActive(false);
        // Moves the login panel last among its siblings so it draws on top.
        LoginPanel.transform.SetAsLastSibling();
    }

}
