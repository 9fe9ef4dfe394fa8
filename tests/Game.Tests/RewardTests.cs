/*
 * Covers the reward loop around the menu: missions, gifts, rewarded videos, the rotation of menu
 * cards, and replacing a mission for an ad. Each test starts from an empty save with Play.Launch
 * and writes the state it needs straight into Game.User. Relaunch then saves and reloads that
 * state so the menu is rebuilt from it. Events are published through NotificationSystem inside
 * Host.Dispatch, and time is advanced with Host.Step or Host.Wait. Results are read back from
 * Game.User, static system properties, UI text and the host's Reports list.
 */
using System.Collections.Generic;
using System.Linq;
using Obdevel;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class RewardTests
{
    /// <summary>
    /// Lists the menu cards present right now, in this array's order rather than screen order;
    /// GameObject.Find sees only active objects, so a hidden card is left out.
    /// </summary>
    static string[] Cards()
    {
        return new[] { "MinigameController", "GiftController", "MissionController", "AdRewardController", "Promote", "ScreenshotController" }.Where(n => GameObject.Find(n) != null).ToArray();
    }

    /// <summary>
    /// Play.Find dereferences the Find result, so a missing label throws here instead of returning
    /// null.
    /// </summary>
    static string Text(string p_name)
    {
        return Play.Find<Text>(p_name).text;
    }

    static void Relaunch()
    {
        // Launch(false) keeps the save folder and loads from it, so without this save every change
        // made to Game.User in the test would be lost.
        Game.SaveUser();
        Play.Launch(false);
    }

    // The menu's rotation shows each card within four launches.
    static void MenuShows(string p_card)
    {
        // Stops at the first launch that shows the card and asserts nothing; a card that never
        // appears only fails at the next Click.
        for (int i = 0; i < 4 && GameObject.Find(p_card) == null; i++)
            Relaunch();
    }

    static void PastFirstMinigame(int p_currency)
    {
        Game.User.m_minigameCount = 1;
        Game.User.m_currency = p_currency;
        // Sets the gift and mission timers 600 seconds ahead, so neither is claimable on the next
        // launch.
        Game.User.m_nextGiftTimestamp = Game.User.m_nextMissionTimestamp = Utils.Timestamp() + 600;
    }

    static IEnumerable<string[]> Relaunches(int p_count)
    {
        // The sequence is lazy: each relaunch happens only when the caller pulls the next item, so
        // the launches run while an assertion enumerates it.
        for (int i = 0; i < p_count; i++)
        {
            Relaunch();
            yield return Cards();
        }
    }

    static void Split(bool p_player, int p_id)
    {
        // The id selects the split item; it is dispatched through the host so handlers run as they
        // would during play.
        Host.Dispatch(() => NotificationSystem.Publish(new SplitEvent(p_player, p_id, Vector3.zero)));
    }

    static Mission Current(string p_name, float p_progression = 0f)
    {
        Game.User.m_minigameCount = 1;
        // Builds a fresh mission from the named entry of Game.Data, with its progression preset;
        // the minigame count of 1 is set alongside.
        Game.User.m_mission = new Mission(Game.Data.m_missions.Find(m => m.m_name == p_name)) { m_progression = p_progression };
        return Game.User.m_mission;
    }

    static void Die()
    {
        // The 2.1 s wait covers the 0.6 s freeze plus the 1.5 s after which RunTests finds the
        // game-over screen.
        Host.Dispatch(GameController.StartGame);
        Host.Dispatch(() => NotificationSystem.Publish(new KillEvent(Vector3.zero)));
        Host.Wait(2.1f);
    }

    [Fact]
    public void FirstMinigameStartsTheMissionsAndARunSolvesThem()
    {
        Play.Launch();
        Game.User.m_currency = 500;
        Game.User.m_nextGiftTimestamp = Utils.Timestamp() + 600;
        // A counter of 0 shows the minigame on the next launch, as the true/false pattern in the
        // info-stack test traces.
        MinigameSystem.m_loopDisplay = 0;
        Relaunch();
        Play.Click("MinigameButton");
        // Playing the first minigame makes a mission due at once; the range allows for a second
        // ticking between claim and read.
        Assert.InRange(MissionSystem.RemainingTime, -1, 0);
        Play.Click("MinigameBack");
        Assert.Equal("Mission 13", Game.User.MissionCurrent.m_missionData);

        Host.Dispatch(GameController.StartGame);
        // Item ids cycle 1, 2, 3, 4, 1, and Mission 13 still counts all five player splits.
        for (int i = 0; i < 5; i++)
            Split(true, i % 4 + 1);
        Assert.True(Game.User.MissionCurrent.Success);
        Assert.Equal("5/5", Text("MissionProgress"));
        Assert.Equal("Split 5 items in one run", Text("InfoText"));
        Assert.NotNull(GameObject.Find("InfoSuccess"));
        // The pause screen carries the finished mission too.
        Play.Click("PauseButton");
        Assert.NotNull(GameObject.Find("PauseMissionCurrent"));
        Assert.Equal("Completed!", Text("StackMissionProgress"));
    }

    [Fact]
    public void ClaimPaysWithItsPopupThenTheCooldownIsSkippedByAnAd()
    {
        Play.Launch();
        // With three missions already done, a claim starts a 3 h cooldown, as the mission-stack
        // test below also shows.
        Game.User.m_missionCount = 3;
        Game.User.m_currency = 100;
        Current("Mission 01", 20);
        Relaunch();
        Play.Click("MissionClaim");
        // The popup starts from the old balance of 100 and reads 250 after 2.6 s, so the mission
        // paid 150; doubling adds another 150, giving 400.
        Assert.Equal("100", Text("PopupCurrency"));
        Assert.InRange(MissionSystem.RemainingTime, 3 * 3600 - 1, 3 * 3600);
        Host.Wait(2.6f);
        Assert.Equal("250", Text("PopupCurrency"));
        Play.Click("DoubleReward");
        Assert.Equal(400, Game.User.m_currency);

        Host.Wait(2.6f);
        Play.Click("MissionWatchAd");
        Assert.NotNull(Game.User.MissionCurrent);
        // A watched ad skips the cooldown: a mission is current again and the timestamp goes back
        // to -1.
        Assert.Equal(-1, Game.User.m_nextMissionTimestamp);
    }

    [Fact]
    public void GiftsPay500ThenTheShuffledStackOnTheirTimers()
    {
        Play.Launch();
        Play.Click("GiftClaim");
        // The first gift on a new save pays 500, animated up from a balance of 0.
        Assert.Equal("0", Text("PopupCurrency"));
        Assert.Equal("500", Text("PopupReward"));
        var timers = new List<int> { GiftSystem.RemainingTime };

        for (int i = 0; i < 2; i++)
        {
            // Putting the timestamp at now makes the gift claimable on the next launch.
            Game.User.m_nextGiftTimestamp = Utils.Timestamp();
            Relaunch();
            Play.Click("GiftClaim");
            timers.Add(GiftSystem.RemainingTime);
        }
        // A second may tick between the claim and the reading.
        Assert.All(timers.Zip(new[] { 180, 600, 10800 }), t => Assert.InRange(t.First, t.Second - 1, t.Second));
        // The last popup shows the third gift, and the balance above 500 less that amount is the
        // second. Together with what remains on the stack they must make up the eight rewards
        // {150×5, 300×2, 500}. Sorting makes the check blind to the shuffle.
        int last = int.Parse(Text("PopupReward"));
        Assert.Equal(new[] { 150, 150, 150, 150, 150, 300, 300, 500 }, Game.User.m_giftStack.Concat(new[] { last, Game.User.m_currency - 500 - last }).OrderBy(r => r));

        PastFirstMinigame(0);
        MenuShows("GiftController");
        // Asked while the gift timer is still running.
        Play.Click("GiftRemindMe");
        Assert.True(Game.User.m_localNotificationReminderAsked);
    }

    [Fact]
    public void RewardedVideosPayFromTheBagOrDoubleTheGift()
    {
        Play.Launch();
        PastFirstMinigame(450);
        MenuShows("AdRewardController");
        Play.Click("AdRewardWatch");
        // The ad takes one reward from the bag; with the seven left it must form {100×7, 200}, and
        // the popup counts from 450 up to 450 plus that reward.
        int paid = Game.User.m_currency - 450;
        Assert.Equal("450", Text("PopupCurrency"));
        Host.Wait(1.6f);
        Assert.Equal((450 + paid).ToString(), Text("PopupCurrency"));
        Assert.Equal(new[] { 100, 100, 100, 100, 100, 100, 100, 200 }, Game.User.m_adRewardStack.Append(paid).OrderBy(r => r));

        Game.User.m_gameCounter = 2;
        // A timestamp of 0 lies in the past, so the gift is claimable. This save's first gift pays
        // 500, and doubling adds 500 more.
        Game.User.m_nextGiftTimestamp = 0;
        Relaunch();
        Play.Click("GiftClaim");
        Host.Wait(2.6f);
        Play.Click("DoubleReward");
        Assert.Equal(450 + paid + 500 + 500, Game.User.m_currency);
    }

    [Fact]
    public void RewardedVideosAlternateUnityAdsAndVungle()
    {
        Play.Launch();
        for (int i = 0; i < 2; i++)
        {
            Host.Dispatch(() => AdSystem.DisplayAdVideo(null));
            Host.Step();
        }
        // Sorted because either provider may come first; the check only proves one report from
        // each.
        Assert.Equal(new[] { "ad: rewardedVideo", "ad: vungle" }, Host.Reports.Where(r => r.StartsWith("ad:")).OrderBy(r => r));
    }

    [Fact]
    public void AfterEachRunTheMenuRotatesOneCard()
    {
        Play.Launch();
        PastFirstMinigame(0);
        // A purchase count of 1 skips the forced ad on game over, as RunTests shows, so Die leads
        // straight to the menu.
        Game.User.m_purchaseCount = 1;
        Relaunch();
        var shown = new List<string>();
        for (int i = 0; i < 4; i++)
        {
            Die();
            Play.Click("GameOverContinue");
            shown.Add(Assert.Single(Cards()));
            // The share button blinks exactly when the screenshot card is the one shown.
            Assert.Equal(shown.Last() == "ScreenshotController", Play.Find<InfoStack>("InfoStack").m_shareButton.GetComponent<Animator>().GetBool("Blink"));
        }
        // Joining the list to itself lets the fixed four-card cycle be found whichever card the
        // rotation started on.
        Assert.Contains("MissionController,ScreenshotController,GiftController,Promote", string.Join(",", shown.Concat(shown)));
    }

    [Fact]
    public void InfoStackOffersTheMinigameTwoInFiveAndTheCurrencyAdEveryOtherTime()
    {
        Play.Launch();
        MinigameSystem.m_loopDisplay = 0;
        PastFirstMinigame(500);
        // With the counter at 0, the minigame card shows on launches 1 and 3 of each five.
        Assert.Equal(new[] { true, false, true, false, false }, Relaunches(5).Select(c => c.Contains("MinigameController")));
        Game.User.m_currency = 450;
        // At 450 coins, exactly one of two launches shows the ad card and nothing else.
        Assert.Single(Relaunches(2), c => c.SequenceEqual(new[] { "AdRewardController" }));

        // A minigame hidden by the rotation stays hidden when closing an unlock popup refreshes the stack.
        MinigameSystem.m_loopDisplay = 1;
        Game.User.m_currency = 500;
        Game.User.m_shareCount = 5;
        Relaunch();
        // Setting share count 5 on this launch brings up a popup to close.
        Play.Click("Close");
        Assert.DoesNotContain("MinigameController", Cards());
    }

    [Fact]
    public void MissionsComeFromTheirStacksOnTheCooldownOfRefreshAndTimerExpiry()
    {
        Play.Launch();
        // Before any minigame, a refresh leaves no mission timer, and the timestamp stays -1.
        MissionSystem.RefreshMission();
        Assert.Equal(-1, Game.User.m_nextMissionTimestamp);
        Game.User.m_minigameCount = 1;
        Game.User.m_missionCount = 2;
        MissionSystem.RefreshMission();
        Assert.InRange(MissionSystem.RemainingTime, -1, 0);
        // The due mission is assigned on the next frame from the top of the stack; the remaining
        // stack is checked in order.
        Host.Step();
        Assert.Equal("Mission 13", Game.User.MissionCurrent.m_missionData);
        Assert.Equal(new[] { "Mission 07", "Mission 01" }, Game.User.m_missionStack.Select(m => m.m_name));

        Game.User.m_mission = null;
        Game.User.m_missionCount = 3;
        MissionSystem.RefreshMission();
        Assert.InRange(MissionSystem.RemainingTime, 3 * 3600 - 1, 3 * 3600);
        Host.Step();
        Assert.Null(Game.User.MissionCurrent);
        // Seven hours back puts the 3 h cooldown in the past, so the next frame assigns a mission
        // and clears the timestamp.
        Game.User.m_nextMissionTimestamp = Utils.Timestamp() - 7 * 3600;
        Host.Step();
        Assert.NotNull(Game.User.MissionCurrent);
        Assert.Equal(-1, Game.User.m_nextMissionTimestamp);

        Mission session = Current("Mission 13", 3);
        MissionSystem.RefreshMission();
        Mission total = Current("Mission 03", 4);
        MissionSystem.RefreshMission();
        Mission solved = Current("Mission 07", 30);
        MissionSystem.RefreshMission();
        // A refresh resets per-run progress (Mission 13, 3 → 0) but keeps cumulative progress
        // (Mission 03 stays 4), and 30 counts as success for Mission 07.
        Assert.Equal((0f, 4f, true), (session.m_progression, total.m_progression, solved.Success));

        // Each digit is one stack entry's difficulty. Below a best of 300 there is a single 2; at
        // 300 there are three 2s; at 600 one entry becomes a 3.
        foreach (var (best, difficulties) in new[] { (299, "11111112"), (300, "11111222"), (600, "11111223") })
        {
            Game.User.m_missionStack.Clear();
            Game.User.m_bestScore = best;
            MissionSystem.NewMissionStack();
            Assert.Equal(difficulties, string.Concat(Game.User.m_missionStack.Select(m => m.m_difficulty)));
            Assert.Equal(8, Game.User.m_missionStack.Distinct().Count());
        }
    }

    [Fact]
    public void TimedMissionsFailWhenTimeRunsOutAndConditionsFilterProgress()
    {
        Play.Launch();
        Mission timed = Current("Mission 05");
        Host.Dispatch(GameController.StartGame);
        Host.Wait(29f);
        // The timed mission is still open at 29 s and has failed by 30.5 s.
        Assert.False(timed.Finished);
        Host.Wait(1.5f);
        Assert.True(timed.Failed);
        Assert.NotNull(GameObject.Find("InfoFail"));

        Mission action = Current("Mission 08");
        // Only player splits of the condition item count. A bot split of it and a player split of
        // the next id (e.g. 2 → 3, 4 → 1) are ignored, leaving 1.
        Split(false, action.m_conditionAction);
        Split(true, action.m_conditionAction % 4 + 1);
        Split(true, action.m_conditionAction);
        Assert.Equal(1f, action.m_progression);

        Mission skin = Current("Mission 10");
        // A collect counts only while the mission's skin condition matches the equipped skin.
        skin.m_conditionSkin = GameController.Skin.m_id + 1;
        Host.Dispatch(() => NotificationSystem.Publish(new CollectEvent()));
        skin.m_conditionSkin = GameController.Skin.m_id;
        Host.Dispatch(() => NotificationSystem.Publish(new CollectEvent()));
        Assert.Equal(1f, skin.m_progression);

        Mission still = Current("Mission 06");
        Host.Wait(1f);
        // This mission fills with time alone, and any split then fails it.
        Assert.True(still.m_progression > 0.9f);
        Split(true, 1);
        Assert.True(still.Failed);
    }

    [Fact]
    public void ReplaceNeedsAFinishedAdAndOnlyTheRequesterReacts()
    {
        Play.Launch();
        PastFirstMinigame(0);
        Game.User.m_nextMissionTimestamp = Utils.Timestamp();
        Host.Step();
        // Sets the game count on the newly assigned mission.
        Game.User.MissionCurrent.m_gameCount = 2;
        MenuShows("MissionController");
        try
        {
            // First press: Unity Ads is not ready, so Vungle is used but does not complete. Second
            // press: Vungle is not ready, and Unity Ads returns Failed. Neither press replaces the
            // mission.
            Advertisement.TestReady = false;
            Vungle.TestCompleted = false;
            Play.Click("MissionReplace");
            Vungle.TestReady = false;
            Advertisement.TestReady = true;
            Advertisement.TestResult = ShowResult.Failed;
            Play.Click("MissionReplace");
            Assert.Equal(new[] { "ad: vungle", "ad: rewardedVideo" }, Host.Reports.Where(r => r.StartsWith("ad:")));
            Assert.Equal("Mission 13", Game.User.MissionCurrent.m_missionData);
        }
        finally
        {
            // The switches are static, so they are restored even when an assertion fails, to keep
            // later tests unaffected.
            Advertisement.TestReady = Vungle.TestReady = Vungle.TestCompleted = true;
            Advertisement.TestResult = ShowResult.Finished;
        }
        Play.Click("MissionReplace");
        // A finished ad swaps in the next stacked mission, hides the button and pays no coins.
        Assert.Equal("Mission 07", Game.User.MissionCurrent.m_missionData);
        Assert.True(Play.Hidden("MissionReplace"));
        Assert.Equal(0, Game.User.m_currency);
    }
}
