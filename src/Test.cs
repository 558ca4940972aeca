using UnityEngine;

public class Test : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Clears every saved preference, including the totalCoins that PlayerController reads,
        // each time this object starts.
        PlayerPrefs.DeleteAll();
    }
}
