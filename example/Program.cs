// The start: one player's game. Registers the scenes, loads Main and runs the frame loop with real time, reading typed
// lines: type OBJECT TEXT, click BUTTON, show, quit. Run the server stand-in (stubs/Server) first.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The console is read on a background thread because ReadLine blocks. The concurrent queue hands
// each line to the frame loop, which makes every engine call on this thread.
Scenes.Register();
SceneManager.LoadScene("Main");
ConcurrentQueue<string> typed = new ConcurrentQueue<string>();
new Thread(() =>
{
    for (string line; (line = Console.ReadLine()) != null;)
        typed.Enqueue(line);
    // End of input is turned into a quit, so a piped script of commands ends the program.
    typed.Enqueue("quit");
}) { IsBackground = true }.Start();

Stopwatch clock = Stopwatch.StartNew();
for (double last = 0; ; Thread.Sleep(20))
{
    double now = clock.Elapsed.TotalSeconds;
    // Each tick gets the seconds since the previous pass. With the 20 ms sleep, that is about 0.02
    // plus the loop's own work.
    Engine.Tick((float)(now - last));
    last = now;
    while (typed.TryDequeue(out string line))
    {
        // Splitting into at most three parts keeps the spaces in the text, so "type Info hello
        // world" sets "hello world". With no text, ElementAtOrDefault gives null, and the field is
        // set to empty.
        string[] words = line.Trim().Split(' ', 3);
        GameObject target = words.Length > 1 ? GameObject.Find(words[1]) : null;
        if (words[0] == "quit")
        {
            // Closing the socket ends the server's read loop for this client, which takes the
            // player out of its room.
            PhotonNetwork.Disconnect();
            return;
        }
        if (words[0] == "show")
            foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
                Console.WriteLine("  " + Describe(t.gameObject));
        else if (words[0] == "type" && target != null)
        {
            if (target.GetComponent<InputField>() is InputField field)
                field.text = words.ElementAtOrDefault(2) ?? "";
            if (target.GetComponent<Text>() is Text text)
                text.text = words.ElementAtOrDefault(2) ?? "";
        }
        else if (words[0] == "click" && target?.GetComponent<Button>() is Button button)
        {
            // A button that is not interactable is reported instead of fired.
            if (button.interactable)
                button.onClick.Invoke();
            else
                Console.WriteLine(words[1] + " is not interactable");
        }
        else
            Console.WriteLine("Type one of: type OBJECT TEXT, click BUTTON, show, quit (OBJECT and BUTTON among the active ones that show lists)");
    }
}

// Builds one line: the name, then the text, input value, button state and slider value, in that
// order, for whichever of these the object has.
static string Describe(GameObject g)
{
    string line = g.name;
    if (g.GetComponent<Text>() is Text text)
        line += " \"" + text.text + "\"";
    if (g.GetComponent<InputField>() is InputField field)
        line += " [input \"" + field.text + "\"]";
    if (g.GetComponent<Button>() is Button button)
        line += button.interactable ? " [button]" : " [button, not interactable]";
    if (g.GetComponent<Slider>() is Slider slider)
        line += " (" + slider.value + ")";
    return line;
}
