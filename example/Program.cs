// The host: loads SceneGame, then reads a player's commands from standard input and prints the
// screen after each (see README.md for the commands).
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Each scene builder is registered before the load, so the scene name resolves. One step runs
/// before the first print, so the scene's first frame has already run when the screen is shown. The
/// loop stops when the host asks to quit or when input ends.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        Host.LoadScene("SceneGame");
        Host.Step();
        Print();
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // Extra spaces are dropped, so "click   Play" gives two words. Blank lines and lines
            // starting with # are neither echoed nor run.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            Console.WriteLine("> " + string.Join(" ", words));
            Run(words);
            // wait moves time itself, so it gets no extra step. escape gets two steps: one inside
            // Run and this one.
            if (words[0] != "wait") Host.Step();
            Print();
        }
    }

    /// <summary>
    /// Returns the position of the object named Player, or the origin when there is none. The
    /// split, chain and kill events use it as their point.
    /// </summary>
    static Vector3 Contact()
    {
        GameObject player = GameObject.Find("Player");
        return player != null ? player.transform.position : Vector3.zero;
    }

    public static void Run(string[] words)
    {
        // Commands that read words[1] throw when it is missing. The wait time is parsed with the
        // invariant culture, so "0.5" reads the same on every system locale.
        switch (words[0])
        {
            case "wait": Host.Wait(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
            case "click": Host.Dispatch(() => Click(words[1])); break;
            case "start": Host.Dispatch(GameController.StartGame); break;
            // split and chain build the same event and differ only in the first argument, true or
            // false.
            case "split": Host.Dispatch(() => NotificationSystem.Publish(new SplitEvent(true, int.Parse(words[1]), Contact()))); break;
            case "chain": Host.Dispatch(() => NotificationSystem.Publish(new SplitEvent(false, int.Parse(words[1]), Contact()))); break;
            case "collect": Host.Dispatch(() => NotificationSystem.Publish(new CollectEvent())); break;
            case "kill": Host.Dispatch(() => NotificationSystem.Publish(new KillEvent(Contact()))); break;
            case "pause": Host.Pause(true); break;
            case "resume": Host.Pause(false); break;
            case "escape": Host.PressKey(KeyCode.Escape); Host.Step(); break;
            default: Console.WriteLine("unknown command: " + words[0]); break;
        }
    }

    /// <summary>A button press: pointer down on the active button of that name, then its calls, as the scene wired them.</summary>
    static void Click(string name)
    {
        // Only an active, enabled button with exactly that name counts, and the first match found
        // wins. When none matches, the report is printed with the next screen.
        Button button = Array.Find(UnityEngine.Object.FindObjectsOfType<Button>(), b => b.name == name && b.isActiveAndEnabled);
        if (button == null)
        {
            Host.Report("no active button " + name);
            return;
        }
        IPointerDownHandler pointer = button.GetComponent<IPointerDownHandler>();
        // A component on the button that implements IPointerDownHandler gets the press before the
        // click listeners run.
        if (pointer != null) pointer.OnPointerDown(new PointerEventData());
        button.onClick.Invoke();
    }

    static void Print()
    {
        Host.Gui();
        // The time is printed to one decimal, so 12.34 s shows as 12.3.
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "--- {0} at {1:0.0} s", Host.SceneName, Time.realtimeSinceStartup));
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
            if (text.text.Length > 0) Console.WriteLine(text.name + ": " + text.text);
        foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>())
            if (source.isPlaying) Console.WriteLine("playing: " + source.clip.name + (source.mute ? " (muted)" : ""));
        foreach (string report in Host.Reports) Console.WriteLine(report);
        // Clearing the reports after printing makes each one appear once.
        Host.Reports.Clear();
    }
}
