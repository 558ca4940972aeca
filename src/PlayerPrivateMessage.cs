/*
 * On click, prints one of two messages depending on whether the status label reads exactly
 * "Online".
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerPrivateMessage : MonoBehaviour
{
    public Text status;
    public void OnClick_TypePrivateMessage()
    {
        if(status.text == "Online")
        {
            
            print("Online message");
        }
        else
        {
            print("Other message");
        }
    }


}
