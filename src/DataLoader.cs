/*
 * Fetches a ';'-separated list of item records at start and prints the Name, Type and Cost fields
 * of the second record.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DataLoader : MonoBehaviour
{
    public string[] items;

    IEnumerator Start()
    {
        WWW itemsData = new WWW("http://game-backend.example/OddManOut/phpConnection.php");
        yield return itemsData;
        string itemsDataString = itemsData.text;
        print(itemsDataString);

        items = (itemsDataString.Split(';'));
        // At least two records are needed because items[1] is read below.
        if (!string.IsNullOrEmpty(itemsData.error) || items.Length < 2)
        {
            print(itemsData.error);
            yield break;
        }
        print(GetDataValue(items[1], "Name:"));
        print(GetDataValue(items[1], "Type:"));
        print(GetDataValue(items[1], "Cost:"));

    }
    string GetDataValue(string data, string key)
    {
        // Takes the text after the first occurrence of key, up to the next '|'. For example,
        // "Name:Sword|Type:x" with key "Name:" returns "Sword".
        string value = data.Substring(data.IndexOf(key) + key.Length);
        if (value.Contains("|"))
        {
            value = value.Remove(value.IndexOf("|"));
        }
        return value;
    }
    
}
