/*
 * Copies DBManager.username into the chat panel's name and label, then shows the panel.
 */
using UnityEngine;

public class NamePickGui : MonoBehaviour
{
    public ChatGui chatGui;

    public void StartChat()
    {
        chatGui.UserName = DBManager.username;
        chatGui.UserIdText.text = DBManager.username;
        chatGui.gameObject.SetActive(true);
    }
}
