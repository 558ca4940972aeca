/*
 * Toggles a label between "Visible" and "Invisible"; any other text becomes "Visible" on the first
 * click.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoomStateManager : MonoBehaviour
{
    public Text roomStateText;

    public void changeText()
    {
        if (roomStateText.text == "Visible")
        {
            roomStateText.text = "Invisible";
        }
        else
        {
            roomStateText.text = "Visible";
        }
    }
}
