/*
 * Holds the chat panel's user name and the label that shows it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatGui : MonoBehaviour
{
    public string UserName;
    public Text UserIdText;
}
