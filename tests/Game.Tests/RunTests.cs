/*
 * Exercises a single run: item spawning, scores from splits and coins, combos, the freeze and game
 * over after a kill, the game-over screens with forced ads, and pause and resume. Each test starts
 * a run with GameController.StartGame on the host. It then publishes Split, Kill and Collect
 * events and advances time with Host.Wait. Spawned items are found through their RandomForce
 * components.
 */
using System.Collections.Generic;
using System.Linq;
using Obdevel;
using UnityEngine;
using Xunit;

public class RunTests
{
    static string[] Spawned()
    {
        // Only active objects are returned, named after their prefab with "(Clone)".
        return Object.FindObjectsOfType<RandomForce>().Select(f => f.name).ToArray();
    }

    static void Split(bool p_player, int p_times = 1)
    {
        // Each split is its own dispatch, always with item id 1.
        for (int i = 0; i < p_times; i++)
            Host.Dispatch(() => NotificationSystem.Publish(new SplitEvent(p_player, 1, Vector3.zero)));
    }

    static void Kill()
    {
        Host.Dispatch(() => NotificationSystem.Publish(new KillEvent(Vector3.zero)));
    }

    [Fact]
    public void RunSpawnsItemsAndScoresSplitsAndCoins()
    {
        Play.Launch();
        Host.Dispatch(GameController.StartGame);
        Host.Wait(1.1f);

        Assert.Equal(new[] { "Item1(Clone)", "Item1(Clone)" }, Spawned());
        // Every spawned item is pushed sideways as it appears.
        Assert.True(Object.FindObjectsOfType<RandomForce>().All(f => f.GetComponent<Rigidbody2D>().velocity.x != 0f));
        Split(true);
        Split(false);
        // The second split inside the combo window scores 2, as the combo test shows, so the total
        // is 1 + 2.
        Assert.Equal(1 + 2, GameController.Score);
        Host.Dispatch(() => NotificationSystem.Publish(new CollectEvent()));
        Assert.Equal(1, Game.User.m_currency);
        Assert.Equal(1, GameController.CurrencyEarned);
    }

    [Fact]
    public void SpawnRulesFollowTheRunTime()
    {
        Play.Launch();
        // A fixed seed keeps the spawn repeatable; five items spread evenly from -6 to 6, 3 apart.
        Utils.SetRandomSeed(7);
        GameController gc = Play.Find<GameController>("GameController");
        gc.m_nbItem = 5;
        gc.GenerateItem();
        Host.Step();
        Assert.Equal(new[] { -6f, -3f, 0f, 3f, 6f }, Object.FindObjectsOfType<RandomForce>().Select(f => f.transform.position.x).OrderBy(x => x));

        gc.m_nbItem = 2;
        BonusController.CurrentBonus = BonusType.Gold;
        Host.Dispatch(GameController.StartGame);
        // Three seconds of the Gold bonus raise the count to five even though m_nbItem is 2.
        Host.Wait(3f);
        BonusController.CurrentBonus = BonusType.None;
        Assert.Equal(5, Spawned().Length);

        // By 14 s of run neither bombs nor Item2 appear; by 66 s Item3 and bombs do, but Item4
        // does not.
        Host.Wait(11f);
        Assert.DoesNotContain("Bomb(Clone)", Spawned());
        Assert.DoesNotContain("Item2(Clone)", Spawned());
        Host.Wait(52f);
        Assert.Contains("Item3(Clone)", Spawned());
        Assert.Contains("Bomb(Clone)", Spawned());
        Assert.DoesNotContain("Item4(Clone)", Spawned());
        // Speed follows the curve over the run's share of m_maxSpeedTime.
        Assert.Equal(gc.m_curve.Evaluate(GameController.CurrentTime / gc.m_maxSpeedTime), GameController.SpeedCoef);
    }

    [Fact]
    public void ComboEndsAfterAFifthOfASecond()
    {
        Play.Launch();
        Host.Dispatch(GameController.StartGame);
        Split(false, 2);
        Assert.Equal(1 + 2, GameController.Score);
        Host.Wait(0.3f);
        // After 0.3 s, past the fifth-of-a-second window, the combo resets, so the next split
        // scores 1 again: 3 + 1.
        Assert.Equal(0, GameController.Combo);
        Split(false);
        Assert.Equal(3 + 1, GameController.Score);
    }

    [Fact]
    public void KillFreezesThenEndsTheRunAndSavesIt()
    {
        Play.Launch();
        Host.Dispatch(GameController.StartGame);
        Host.Wait(5f);
        // Three splits at combo 1, 2 and 3 give the best score of 6 checked below.
        Split(true, 3);
        Kill();
        Assert.True(GameController.IsPaused);
        // The freeze lasts under 0.6 s, and the game-over screen comes only after a further 1.5 s.
        Host.Wait(0.6f);
        Assert.False(GameController.IsPaused);
        Assert.Null(GameObject.Find("GameOver(Clone)"));
        Host.Wait(1.5f);

        Assert.NotNull(GameObject.Find("GameOver(Clone)"));
        Assert.Equal(6, Game.User.m_bestScore);
        Assert.Equal(1, Game.User.m_gameCounter);
        Assert.InRange(GameController.CurrentTime, 4.9f, 5.1f);
        // Play time is stored as whole seconds of run time, truncated.
        Assert.Equal((int)GameController.CurrentTime, Game.User.m_playTime);
        Assert.Contains("score: 6 on bestscore", Host.Reports);
        Assert.NotNull(GameObject.Find("GameOverMenu"));

        Play.Click("GameOverContinue");
        Play.Click("Leaderboard");
        Assert.Contains("leaderboard", Host.Reports);
    }

    [Fact]
    public void GameOverScreenFollowsBestScoreAndForcedAds()
    {
        Play.Launch();
        Game.User.m_bestScore = 50;
        Host.Dispatch(GameController.StartGame);
        // With the combo rising 1, 2, 3 and so on, fourteen splits take the score well past the
        // best of 50.
        Split(true, 14);
        Kill();
        Host.Wait(2.1f);
        Assert.NotNull(GameObject.Find("NewBestScore"));
        Assert.Null(GameObject.Find("GameOverMenu"));
        Play.Click("BestScoreShare");
        Assert.Equal(1, Game.User.m_shareCount);
        Assert.Null(GameObject.Find("NewBestScore"));
        Assert.NotNull(GameObject.Find("GameOverMenu"));

        // With m_forcedAd at 3, game over shows a video ad, counts it and resets the field to 0.
        // The no-ads offer follows 0.5 s later.
        Game.User.m_forcedAd = 3;
        Play.Click("GameOverContinue");
        Host.Dispatch(GameController.StartGame);
        Kill();
        Host.Wait(2.1f);
        Assert.Contains("ad: video", Host.Reports);
        Assert.Equal(1, Game.User.m_forcedAdCounter);
        Assert.Null(GameObject.Find("NoAds"));
        Host.Wait(0.5f);
        Assert.NotNull(GameObject.Find("NoAds"));
        Assert.Equal(0, Game.User.m_forcedAd);

        Play.Click("NoAdsContinue");
        Game.User.m_forcedAd = 3;
        // Any purchase stops the forced ad.
        Game.User.m_purchaseCount = 1;
        Host.Reports.Clear();
        Host.Dispatch(GameController.StartGame);
        Kill();
        Host.Wait(2.1f);
        Assert.DoesNotContain("ad: video", Host.Reports);
        Assert.NotNull(GameObject.Find("GameOverMenu"));
    }

    [Fact]
    public void PauseStopsTheRunAndResumeCountsDownToNormalSpeed()
    {
        Play.Launch();
        // Both buttons are absent on the menu; each Hidden call also attempts a press.
        Assert.True(Play.Hidden("PauseButton") && Play.Hidden("ResumeButton"));
        Host.Dispatch(GameController.StartGame);
        Host.Wait(1.1f);
        Play.Click("PauseButton");
        Host.Wait(3f);
        // While paused, no items spawn: the count stays at two.
        Assert.Equal(2, Spawned().Length);

        Play.Click("ResumeButton");
        var counts = new List<string>();
        for (int i = 0; i < 100; i++)
        {
            counts.Add(GameObject.Find("ResumeCountdown").GetComponent<UnityEngine.UI.Text>().text);
            Host.Step();
        }
        // Over 100 frames the countdown shows 3, 2, 1, then blank, each number lasting about 30
        // frames. After that, normal speed and spawning resume.
        Assert.Equal(new[] { "3", "2", "1", "" }, counts.Distinct());
        Assert.InRange(counts.Count(c => c == "2"), 29, 32);
        Assert.Equal(1f, Time.timeScale);
        Host.Wait(2f);
        Assert.Equal(4, Spawned().Length);
    }
}
