/*
 * Holds the logged-in user's name and score in static fields shared across scenes; a null username
 * means logged out.
 */
using UnityEngine;

public static class DBManager
{
    public static string username;
    public static int score;

    public static bool LoggedIn { get { return username != null; } }

    public static void LogOut()
    {
        username = null;
    }
}
