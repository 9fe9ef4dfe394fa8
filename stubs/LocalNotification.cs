// Stand-in for the local notification plug-in: it keeps the scheduled notifications and cancels
// them by id; nothing is shown.
using System;
using System.Collections.Generic;

public static class LocalNotification
{
    public class Scheduled
    {
        public int id;
        public TimeSpan delay;
        public string title, message;
    }

    public static readonly Dictionary<int, Scheduled> Pending = new Dictionary<int, Scheduled>();

    public static void SendNotification(int id, TimeSpan delay, string title, string message)
    {
        Pending[id] = new Scheduled { id = id, delay = delay, title = title, message = message };
        UnityEngine.Host.Report("notification " + id + " in " + (int)delay.TotalSeconds + " s: " + message);
    }

    public static void CancelNotification(int id)
    {
        if (Pending.Remove(id)) UnityEngine.Host.Report("notification " + id + " cancelled");
    }
}
