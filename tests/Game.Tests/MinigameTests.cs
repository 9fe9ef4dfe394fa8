/*
 * Plays the minigame scene: paying to enter, the hook's swing, catching a new or an owned skin,
 * the retry offers after a duplicate, and the menu's unlock popups for milestones. Open edits the
 * save after Play.Launch and before loading the minigame scene, so the round is set up and paid
 * for from those values in the frame it steps. Catch then drops the hook and moves a chosen skin
 * under it, so the outcome depends only on whether that skin is owned. Popups reports which unlock
 * popups are on screen. The ad stubs' static test switches are set in one test and reset in its
 * finally.
 */
using System.Collections.Generic;
using System.Linq;
using Obdevel;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class MinigameTests
{
    /// <summary>
    /// Entering costs 500: Open(500) leaves 0 and Open(1000) leaves 500 for a retry; with 499
    /// nothing is paid.
    /// </summary>
    static MinigameSystem Open(int p_currency, int[] p_skins, int p_count = 0)
    {
        Play.Launch();
        Game.User.m_skins = p_skins.ToList();
        Game.User.m_currency = p_currency;
        Game.User.m_minigameCount = p_count;
        Host.LoadScene("SceneMinigame");
        Host.Step();
        return Play.Find<MinigameSystem>("MinigameSystem");
    }

    // Dives once the hook can, with an owned or a new skin under the snap point.
    static MinigameSkin Catch(MinigameSystem p_system, bool p_owned)
    {
        // Picks the first skin whose id is owned or not as asked; First throws if none matches.
        MinigameSkin skin = Object.FindObjectsOfType<MinigameSkin>().First(s => Game.User.m_skins.Contains(s.m_setting.m_id) == p_owned);
        Host.Wait(1.1f);
        Play.Click("HookButton");
        // Puts the skin 2 units below the hook root, where the drop meets it.
        skin.m_transform.position = p_system.m_hookRoot.position + new Vector3(0f, -2f, 0f);
        Host.Wait(0.5f);
        return skin;
    }

    /// <summary>
    /// Ids from 1 to the count, so Range(14) is 1 to 14.
    /// </summary>
    static int[] Range(int p_count) { return Enumerable.Range(1, p_count).ToArray(); }

    static string[] Popups()
    {
        // Names of the unlock popups present, skin popup first.
        return new[] { "SkinUnlockPopup(Clone)", "BackgroundUnlockPopup(Clone)" }.Where(n => GameObject.Find(n) != null).ToArray();
    }

    [Fact]
    public void MinigameFromTheMenuUnlocksACaughtNewSkin()
    {
        MinigameSystem.m_loopDisplay = 0;
        Play.Launch();
        Play.Click("GiftClaim");
        Play.Click("MinigameButton");
        Assert.Equal("SceneMinigame", Host.SceneName);
        // The gift's 500 is spent on entering, leaving 0.
        Assert.Equal(0, Game.User.m_currency);

        MinigameSystem ms = Play.Find<MinigameSystem>("MinigameSystem");
        Play.Click("HookButton");
        // Samples x over 210 frames, 7 s at 1/30 s; y stays at 10 and the swing must reach about
        // 15 on either side.
        float[] swing = Enumerable.Range(0, 210).Select(i => { Host.Step(); return ms.m_hook.position.x; }).ToArray();
        Assert.Equal(10f, ms.m_hook.position.y);
        Assert.InRange(swing.Max(), 15f, 15.3f);
        Assert.InRange(swing.Min(), -15.3f, -15f);

        MinigameSkin skin = Catch(ms, false);
        // A caught skin ends at the hook root.
        Assert.Equal(ms.m_hookRoot.position, skin.m_transform.position);
        Assert.NotNull(GameObject.Find("NewSkinPopup(Clone)"));
        // The save holds the starting skin 1 plus the caught one, and still does after relaunching
        // with false.
        Assert.Equal(new[] { 1, skin.m_setting.m_id }, Game.User.m_skins);
        Play.Click("Select");
        Play.Click("MinigameBack");
        // Select then Back shows the caught skin on the player.
        Assert.Equal(skin.m_setting.m_sprite, Play.Find<SpriteRenderer>("Player").sprite);
        Play.Launch(false);
        Assert.Equal(new[] { 1, skin.m_setting.m_id }, Game.User.m_skins);
    }

    [Fact]
    public void SlotsFollowTheOwnedSkinsAndTheRoundIsPaidOnlyWhenCovered()
    {
        // Thirty-one owned ids; the cases below use its first 30 and all of it.
        int[] allButFifteen = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 29, 30, 31, 32, 35, 37, 40, 41, 42, 43, 50, 51, 52, 65, 66, 67, 68 };
        // owned skins, minigame count, slots kept, slots drawn among the skins not owned
        var cases = new (int[], int, string, string)[] {
            (Range(1), 0, "3", "3"), (Range(2), 0, "234", "24"), (Range(10), 0, "234", "3"),
            (allButFifteen.Take(30).ToArray(), 0, "1234", "3"), (allButFifteen, 29, "12345", "4") };
        // Slot names end in a digit; kept lists those present in name order, and each slot named
        // in drawn must hold an unowned skin. With two owned skins, slots 2, 3 and 4 appear and 2
        // and 4 are unowned; each case pays its 500 and adds one to the count.
        foreach (var (owned, count, kept, drawn) in cases)
        {
            Open(500, owned, count);
            MinigameSkin[] skins = Object.FindObjectsOfType<MinigameSkin>().OrderBy(s => s.name).ToArray();
            Assert.Equal(kept, string.Concat(skins.Select(s => s.name.Last())));
            foreach (MinigameSkin skin in skins.Where(s => drawn.Contains(s.name.Last())))
                Assert.DoesNotContain(skin.m_setting.m_id, owned);
            Assert.Equal(0, Game.User.m_currency);
            Assert.Equal(count + 1, Game.User.m_minigameCount);
        }

        // With 499, one short, nothing is paid, the count stays 0 and the hook is hidden.
        MinigameSystem ms = Open(499, Range(1));
        Assert.Equal(499, Game.User.m_currency);
        Assert.Equal(0, Game.User.m_minigameCount);
        Assert.False(ms.m_hook.gameObject.activeSelf);
    }

    [Fact]
    public void DuplicateOffersOneCoinRetryThatClosesAfterNineSeconds()
    {
        MinigameSystem ms = Open(500, Range(14));
        Catch(ms, true);
        // Catching an owned skin opens the retry and counts one failure; with nothing left after
        // entry, paying leaves it open.
        Assert.True(ms.m_retry.activeSelf);
        Assert.Equal(1, Game.User.m_minigameFailCount);
        Play.Click("RetryPayButton");
        Assert.True(ms.m_retry.activeSelf);
        Host.Wait(8f);
        // After 8 s the countdown reads 1; one more second closes the retry and the catch ends in
        // a new-skin popup.
        Assert.Equal("1", ms.m_retryCounter.text);
        Host.Wait(1f);
        Assert.False(ms.m_retry.activeSelf);
        Assert.NotNull(GameObject.Find("NewSkinPopup(Clone)"));

        ms = Open(1000, Range(14));
        Catch(ms, true);
        Play.Click("RetryPayButton");
        // Entry took 500 of the 1000 and the paid retry the other 500.
        Assert.Equal(0, Game.User.m_currency);
        Assert.False(ms.m_retry.activeSelf);
        Catch(ms, true);
        // A catch after a paid retry offers no retry and the fail count stays at 1.
        Assert.False(ms.m_retry.activeSelf);
        Assert.NotNull(GameObject.Find("NewSkinPopup(Clone)"));
        Assert.Equal(1, Game.User.m_minigameFailCount);
    }

    [Fact]
    public void RetryTakesAWatchedAdOrSkin37AndNoneWithoutAWay()
    {
        // The ad switches are set to skipped and not ready below, so finally puts all four back
        // for other tests.
        try
        {
            MinigameSystem ms = Open(500, Range(14));
            // The ad retry button is hidden before any catch; the free retry stays hidden without
            // skin 37.
            Assert.True(Play.Hidden("RetryAdButton"));
            Catch(ms, true);
            Assert.True(Play.Hidden("RetryFree"));
            Advertisement.TestResult = ShowResult.Skipped;
            Vungle.TestCompleted = false;
            // A skipped and unfinished ad leaves the retry open after its frame; a finished one
            // closes it and counts one watched ad.
            Play.Click("RetryAdButton");
            Host.Step();
            Assert.True(ms.m_retry.activeSelf);
            Advertisement.TestResult = ShowResult.Finished;
            Vungle.TestCompleted = true;
            Play.Click("RetryAdButton");
            Host.Step();
            Assert.False(ms.m_retry.activeSelf);
            Assert.Equal(1, Game.User.m_adWatchCount);

            ms = Open(500, Range(14).Append(37).ToArray());
            Catch(ms, true);
            // Owning skin 37 shows the free retry in place of the buttons, and using it swaps
            // m_hookNet for m_hookNet2.
            Assert.True(ms.m_retryFree.activeSelf);
            Assert.False(ms.m_retryButtons.activeSelf);
            Play.Click("RetryFree");
            Assert.False(ms.m_retry.activeSelf);
            Assert.True(ms.m_hookNet2.activeSelf);
            Assert.False(ms.m_hookNet.activeSelf);

            ms = Open(500, Range(14));
            Advertisement.TestReady = false;
            Vungle.TestReady = false;
            Catch(ms, true);
            // With no ad ready no retry is offered, the catch ends in a new-skin popup and no
            // failure is counted.
            Assert.False(ms.m_retry.activeSelf);
            Assert.NotNull(GameObject.Find("NewSkinPopup(Clone)"));
            Assert.Equal(0, Game.User.m_minigameFailCount);
        }
        finally
        {
            Advertisement.TestResult = ShowResult.Finished;
            Vungle.TestCompleted = true;
            Advertisement.TestReady = true;
            Vungle.TestReady = true;
        }
    }

    [Fact]
    public void MenuShowsUnlockPopupsOneAtATimeAndSelectMakesThemThePlayers()
    {
        Play.Launch();
        // A fail count of 20 and a share count of 5 reach two milestones, so loading the game
        // scene queues Clover and Owl before the background.
        Game.User.m_minigameFailCount = 20;
        Game.User.m_shareCount = 5;
        Game.User.m_skins = Range(5).ToList();
        Host.LoadScene("SceneGame");
        Host.Step();

        Assert.Equal(new[] { "SkinUnlockPopup(Clone)" }, Popups());
        Assert.Equal("Clover", Play.Find<Text>("NewSkinName").text);
        Play.Click("Select");
        // Select makes Clover, id 31, the player's skin and shows the next popup.
        Assert.Equal(31, Game.User.m_skinSelected);
        Assert.Equal("Owl", Play.Find<Text>("NewSkinName").text);
        // Close dismisses Owl unselected; the background popup comes after the skin popups.
        Play.Click("Close");
        Assert.Equal(new[] { "BackgroundUnlockPopup(Clone)" }, Popups());
        Play.Click("Select");
        Assert.Empty(Popups());
        Assert.Equal("bg02", Game.User.m_backgroundSelected);

        // After a relaunch no popup returns, and the selected skin and the second background are
        // drawn.
        Play.Launch(false);
        Assert.Empty(Popups());
        Assert.Equal(Game.User.SkinSelected.m_sprite, Play.Find<SpriteRenderer>("Player").sprite);
        Assert.Equal(Game.Data.m_backgrounds[1].m_sprite, Play.Find<SpriteRenderer>("Background").sprite);
    }

    [Fact]
    public void EachMilestoneQueuesItsSkinOnceWhenReached()
    {
        Play.Launch();
        UserData user = Game.User;
        // First pass puts every counter one short of its milestone and expects no popup; the
        // second puts each on it and expects popups.
        for (int missing = 1; missing >= 0; missing--)
        {
            user.m_minigameFailCount = 20 - missing;
            user.m_adWatchCount = 50 - missing;
            user.m_shareCount = 5 - missing;
            user.m_playTime = 3000 - missing;
            user.m_currencyCount = 20000 - missing;
            user.m_deadCount = 200 - missing;
            user.m_giftCounter = 20 - missing;
            user.m_missionCount = 30 - missing;
            Host.LoadScene("SceneGame");
            Host.Step();
            Assert.Equal(missing == 0, Popups().Length > 0);
        }
        var shown = new List<string>();
        // Closes the popups one by one, collecting eight skin names, one per counter set above.
        while (Popups().Length > 0)
        {
            shown.Add(Play.Find<Text>("NewSkinName").text);
            Play.Click("Close");
        }
        Assert.Equal(new[] { "Clover", "Star", "Owl", "Clock", "Treasure", "Ghost", "Ribbon", "Medal" }, shown);
        // Loading again queues none, since each milestone's skin is given once.
        Host.LoadScene("SceneGame");
        Host.Step();
        Assert.Null(GameObject.Find("SkinUnlockPopup(Clone)"));
    }
}
