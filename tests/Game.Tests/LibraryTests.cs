/*
 * Checks pieces of the support library without launching the game: event delivery to a subscribed
 * component, the Utils formatting and time helpers, the CryptoSystem singleton and Sticker
 * copying. Tests that build GameObjects start from Host.Reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Agens.Stickers;
using Obdevel;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class LibraryTests
{
    /// <summary>
    /// Counts the ClaimGiftEvents it handles; the test expects only the exact type to reach
    /// HandleEvent.
    /// </summary>
    public class Listener : MonoBehaviour
    {
        public int m_count;

        public void HandleEvent(ClaimGiftEvent p_event)
        {
            m_count++;
        }
    }

    /// <summary>
    /// A subclass whose publication must leave the count unchanged.
    /// </summary>
    public class LateGiftEvent : ClaimGiftEvent { }

    [Fact]
    public void SubscribedComponentHearsEventsUntilDestroyed()
    {
        Host.Reset();
        Listener listener = new GameObject("Listener", typeof(Listener)).GetComponent<Listener>();
        NotificationSystem.Subscribe(listener);
        NotificationSystem.Publish(new ClaimGiftEvent());
        NotificationSystem.Publish(new LateGiftEvent());
        Assert.Equal(1, listener.m_count);

        Object.Destroy(listener.gameObject);
        // Stepped once so the destroy is done before the next publish, which must not reach the
        // listener.
        Host.Step();
        NotificationSystem.Publish(new ClaimGiftEvent());
        Assert.Equal(1, listener.m_count);
    }

    [Fact]
    public void UtilsFormatNumbersTimesColoursAndTimestamps()
    {
        // Thousands are grouped with spaces; 3725 s is 1 h 2 min 5 s and shows 1h02m, 65 s shows
        // 1m05s, 7 s only seconds.
        Assert.Equal(new[] { "0", "1 234 567" }, new[] { 0, 1234567 }.Select(Utils.FormatNumber));
        Assert.Equal(new[] { "1h02m", "1m05s", "7s" }, new[] { 3725, 65, 7 }.Select(Utils.FormatTime));
        // Green 0.5 gives 7F (127), and the 0.2 alpha leaves no trace in the string.
        Assert.Equal("<color=#FF7F00>x</color>", Utils.GetColorString(new Color(1f, 0.5f, 0f, 0.2f), "x"));
        Assert.Equal("<size=12>x</size>", Utils.GetSizeString(12, "x"));
        // 86400 s after the epoch is the next day at midnight UTC.
        Assert.Equal(new DateTime(1970, 1, 2, 0, 0, 0, DateTimeKind.Utc), Utils.LinuxEpochToDateTime(86400));
        // Allows up to one second between the two timestamps.
        Assert.InRange(Utils.DateTimeToTimestamp(DateTime.UtcNow) - Utils.Timestamp(), 0, 1);

        List<int> list = Enumerable.Range(0, 50).ToList();
        Utils.Shuffle(list);
        Assert.NotEqual(Enumerable.Range(0, 50), list);
        // The shuffle must change the order of 50 items yet keep every one.
        Assert.Equal(Enumerable.Range(0, 50), list.OrderBy(i => i));
    }

    [Fact]
    public void CryptoSingletonFindsTheOneInstanceOrMakesAKeptOne()
    {
        Host.Reset();
        string key = new string('k', 32);
        GameObject keys = new GameObject("Keys", typeof(CryptoSystem));
        // A string encrypted with the instance's own key must decrypt back, and the object is
        // renamed to CryptoSystem.
        keys.GetComponent<CryptoSystem>().m_keyLocal = key;
        Assert.Equal("hello", CryptoSystem.Decryption(CryptoSystem.EncryptionWithKey("hello", key)));
        Assert.Equal("CryptoSystem", keys.name);

        new GameObject("Copy", typeof(CryptoSystem));
        // Clearing Instance and reading it again must give an object that outlives the scene load,
        // while the first one is destroyed with the scene.
        CryptoSystem.Instance = null;
        CryptoSystem made = CryptoSystem.Instance;
        Host.RegisterScene("Empty", () => { });
        Host.LoadScene("Empty");
        Assert.False(keys);
        Assert.True(made);
        Assert.Null(made.m_keyLocal);
    }

    [Fact]
    public void StickerCopiesAnotherUnderTheGivenIndex()
    {
        Sticker source = ScriptableObject.CreateInstance<Sticker>();
        source.Name = "Wave";
        source.Fps = 10;
        source.Repetitions = 2;
        source.Sequence = true;
        source.Frames = new List<Texture2D>();
        Sticker copy = ScriptableObject.CreateInstance<Sticker>();
        // CopyFrom puts the name in both the object name and Name, takes Index from the argument
        // and shares the same Frames list.
        copy.CopyFrom(source, 3);
        Assert.Equal(("Wave", "Wave", 10, 2, 3, true), (copy.name, copy.Name, copy.Fps, copy.Repetitions, copy.Index, copy.Sequence));
        Assert.Same(source.Frames, copy.Frames);
    }
}
