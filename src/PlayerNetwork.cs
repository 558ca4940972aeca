/*
 * Gives global access to the last awakened instance. Its name is read live from
 * DBManager.username.
 */
using UnityEngine;

public class PlayerNetwork : MonoBehaviour
{
    public static PlayerNetwork Instance;
    public static int CharactersNumber;
    public GameObject connectionTXT;
    public bool isReady;

    public string PlayerName { get { return DBManager.username; } }

    private void Awake()
    {
        Instance = this;
    }
}
