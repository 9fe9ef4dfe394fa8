/*
 * Runs the whole game through the host and checks what a player would see: saved mute choices,
 * sound during ads, localized texts, leaving and resuming the app, blur on pause, and a long pass
 * through the menu, a run, its end and the minigame. Each test starts with Play.Launch, then
 * steps, waits and clicks through Host and Play. It checks the strings gathered in Host.Reports
 * (sounds, URLs, labels) as well as objects found in the scene. Publish and EndRun are shared
 * steps: one sends a game event, the other ends a run and leaves the game-over screen.
 */
using System;
using System.IO;
using System.Linq;
using Obdevel;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class AppTests
{
    /// <summary>
    /// Wraps NotificationSystem.Publish in Host.Dispatch, the same way the tests call
    /// GameController.StartGame and other game entry points.
    /// </summary>
    static void Publish(object p_event)
    {
        Host.Dispatch(() => NotificationSystem.Publish(p_event));
    }

    /// <summary>
    /// Counts live objects by name over every Transform, so each clone named like "CoinFX(Clone)"
    /// counts once, whatever components it has.
    /// </summary>
    static int Count(string p_name)
    {
        return UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.name == p_name);
    }

    /// <summary>
    /// Kills the player, waits 2.1 s of game time and presses GameOverContinue; tests that need a
    /// finished run end it this way.
    /// </summary>
    static void EndRun()
    {
        Publish(new KillEvent(Vector3.zero));
        Host.Wait(2.1f);
        Play.Click("GameOverContinue");
    }

    [Fact]
    public void MuteIsSavedAndHoldsAfterARestart()
    {
        Play.Launch();
        Host.Dispatch(GameController.StartGame);
        Publish(new CollectEvent());
        Assert.Contains("sound: Currency", Host.Reports);
        Assert.Equal("MusicGame", Play.Find<AudioSource>("Music").clip.name);
        Assert.False(Play.Find<AudioSource>("Music").mute);
        // The mute buttons are clicked on the screen EndRun leads to, after the currency sound has
        // been heard once.
        EndRun();
        Play.Click("MuteMusic");
        Play.Click("MuteSFX");

        // Relaunches with false, and the checks below expect the choices clicked before to come
        // back: the SFX button shows its off sprite, no currency sound is reported and the music
        // starts muted.
        Play.Launch(false);
        Assert.Equal("SoundSFXOff", Play.Find<Image>("MuteSFX").sprite.name);
        Host.Dispatch(GameController.StartGame);
        Publish(new CollectEvent());
        Assert.DoesNotContain("sound: Currency", Host.Reports);
        Assert.True(Play.Find<AudioSource>("Music").mute);
    }

    [Fact]
    public void AdsSilenceAllSoundThenRestoreTheSavedChoices()
    {
        Play.Launch();
        Host.Dispatch(GameController.StartGame);
        // Music is muted by choice before the ad, so the checks after it can tell a restored
        // choice from sound the ad silenced.
        AudioSystem.MuteMusic(true);
        // With a null callback; while the ad runs, a sound effect reports nothing and the ambiance
        // is muted.
        Host.Dispatch(() => AdSystem.DisplayAdVideo(null));
        AudioSystem.PlaySFX("Currency");
        Assert.DoesNotContain("sound: Currency", Host.Reports);
        Assert.True(Play.Find<AudioSource>("Ambiance").mute);

        // One frame for the ad to finish; then sound effects and ambiance come back while the
        // music keeps its muted choice.
        Host.Step();
        AudioSystem.PlaySFX("Currency");
        Assert.Contains("sound: Currency", Host.Reports);
        Assert.False(Play.Find<AudioSource>("Ambiance").mute);
        Assert.True(Play.Find<AudioSource>("Music").mute);
    }

    [Fact]
    public void TextsShowTheirKeysInTheChosenLanguage()
    {
        // Writes a French file beside the binaries; finally deletes it and switches back to
        // English so later tests read English texts.
        string french = Path.Combine(AppContext.BaseDirectory, "Resources", "Languages", "French.xml");
        File.WriteAllText(french, "<Language><Entry Key=\"menu.play\">Jouer</Entry></Language>");
        try
        {
            Play.Launch();
            LocalizedText tap = Play.Find<LocalizedText>("TapToPlay");
            // In English the key menu.play reads "Tap to play", and a key with no entry comes back
            // as the key itself.
            Assert.Equal("Tap to play", tap.text);
            Assert.Equal("Best", Play.Find<MenuController>("MenuController").m_bestScore.transform.GetChild(0).GetComponent<Text>().text);
            Assert.Equal("no.such.key", LanguageManager.GetStringForKey("no.such.key"));

            LanguageManager.SetLanguage(SystemLanguage.French);
            Play.Launch();
            // The LocalizedText found before the relaunch now reads its key, while the TapToPlay
            // text found after it reads the French entry.
            Assert.Equal("menu.play", tap.text);
            Assert.Equal("Jouer", Play.Find<Text>("TapToPlay").text);
        }
        finally
        {
            File.Delete(french);
            LanguageManager.SetLanguage(SystemLanguage.English);
        }
    }

    [Fact]
    public void LeavingTheAppRemindsOfTheGiftAndALongAbsenceReloads()
    {
        Play.Launch();
        Play.Click("GiftClaim");
        GameObject menu = GameObject.Find("MenuController");
        // Deletes the save so the check after pausing shows that pausing writes it again.
        File.Delete(UserData.Path);
        Host.Pause(true);
        // The second pending notification must be due in about three minutes, 179 to 180 s,
        // allowing for time spent since the gift was claimed.
        Assert.InRange(LocalNotification.Pending[1].delay.TotalSeconds, 179, 180);
        Assert.True(File.Exists(UserData.Path));
        Host.Pause(false);
        // Resuming clears every pending notification, and with the default threshold the menu
        // object survives, so nothing was reloaded.
        Assert.Empty(LocalNotification.Pending);
        Assert.True(menu);

        // A static threshold of -1 makes any time away count as long; it is restored in finally
        // because other tests share it.
        int threshold = LocalNotificationSystem.m_thresholdBackgroundReboot;
        LocalNotificationSystem.m_thresholdBackgroundReboot = -1;
        try { Host.Pause(true); Host.Pause(false); }
        finally { LocalNotificationSystem.m_thresholdBackgroundReboot = threshold; }
        // The old menu object is destroyed and a new one exists, so the pause and resume reloaded
        // the scene.
        Assert.False(menu);
        Assert.NotNull(GameObject.Find("MenuController"));

        // In the minigame scene pausing leaves one notification pending, and Escape then asks to
        // quit within one frame.
        Host.LoadScene("SceneMinigame");
        Host.Pause(true);
        Assert.Single(LocalNotification.Pending);
        Host.PressKey(KeyCode.Escape);
        Host.Step();
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void PauseBlursTheCamerasAndResumeRestoresThem()
    {
        Play.Launch();
        Camera main = Camera.main;
        Camera ui = Play.Find<Camera>("UI Camera");
        Host.Dispatch(GameController.StartGame);
        Play.Click("PauseButton");
        // Pausing enables BlurBrightness on both cameras with a white multiply on the UI camera,
        // and the main camera draws nothing (mask 0, solid clear).
        Assert.True(main.GetComponent<BlurBrightness>().enabled && ui.GetComponent<BlurBrightness>().enabled);
        Assert.Equal(Color.white, ui.GetComponent<BlurBrightness>().m_multiplyColor);
        Assert.Equal((0, CameraClearFlags.SolidColor), (main.cullingMask, main.clearFlags));

        Play.Click("ResumeButton");
        Assert.False(main.GetComponent<BlurBrightness>().enabled || ui.GetComponent<BlurBrightness>().enabled);
        // Resume turns both blurs off and puts back a mask of -1, meaning every layer, with the
        // skybox.
        Assert.Equal((-1, CameraClearFlags.Skybox), (main.cullingMask, main.clearFlags));
    }

    [Fact]
    public void BlurModesSetTheirColoursAndNoBlurStops()
    {
        Play.Launch();
        BlurBrightness blur = Camera.main.GetComponent<BlurBrightness>();
        // Desaturate gives full desaturation with a 0.9 multiply, Dark none with 0.85; NoBlur
        // turns the component off.
        BlurSystem.BlurScreen(BlurMode.Desaturate);
        Assert.Equal((1f, new Color(0.9f, 0.9f, 0.9f, 0.9f)), (blur.m_desaturate, blur.m_multiplyColor));
        BlurSystem.BlurScreen(BlurMode.Dark);
        Assert.Equal((0f, new Color(0.85f, 0.85f, 0.85f, 0.85f)), (blur.m_desaturate, blur.m_multiplyColor));
        BlurSystem.BlurScreen(BlurMode.NoBlur);
        Assert.False(blur.enabled);

        // Activate works on a different component, BlurOptimized, on the same camera.
        BlurScreen.Activate(true);
        Assert.True(Camera.main.GetComponent<BlurOptimized>().enabled);
    }

    [Fact]
    public void ScreenHelpersDoWhatTheirCodeSays()
    {
        Play.Launch();
        Play.Click("GiftClaim");
        // Claiming spawns 20 coin effects and a 500 reward popup; after 2.5 s more they are gone
        // and the timer shows 3m00 or 2m59, depending on time already passed.
        Host.Wait(0.2f);
        Assert.Equal(20, Count("CoinFX(Clone)"));
        Assert.Equal("500", Play.Find<Text>("PopupReward").text);
        Host.Wait(2.5f);
        Assert.Equal(0, Count("CoinFX(Clone)"));
        Assert.Matches("Next gift in (3m00|2m59)s", Play.Find<Text>("GiftNextTimer").text);

        Play.Click("GiftContinue");
        MissionSystem.NewMission();
        Host.Dispatch(GameController.StartGame);
        Host.Step();
        Publish(new CollectEvent());
        // The gift's 500 plus one collected coin gives 501.
        Assert.Equal("501", Play.Find<Text>("Currency").text);
        Publish(new SplitEvent(true, 1, Vector3.zero));
        // One split moves the new mission to 1 of 5.
        Assert.Equal("1/5", Play.Find<Text>("MissionProgress").text);
        Play.Click("PauseButton");
        Assert.NotNull(GameObject.Find("PauseMissionCurrent"));
        Assert.Equal(Game.User.MissionCurrent.Description, Play.Find<Text>("StackMissionText").text);
        Play.Click("ResumeButton");
        Host.Wait(3.5f);
        Publish(new KillEvent(Vector3.zero));
        Host.Step();
        // Either of the two split sounds may be played.
        Assert.Contains(Host.Reports, r => r == "sound: Split1" || r == "sound: Split2");
        EndRun();

        // After EndRun the game-over clone is gone, one analytics object exists, the
        // double-currency offer is absent and the best score is 1.
        Assert.Null(GameObject.Find("GameOver(Clone)"));
        Assert.Equal(1, Count("Analytics(Clone)"));
        Assert.Null(GameObject.Find("DoubleCurrency"));
        Assert.Equal("1", Play.Find<Text>("BestScore").text);
        Assert.Equal("BadgeGooglePlay", Play.Find<Image>("StoreBadge").sprite.name);
        Host.Reports.Clear();
        Play.Click("MoreGames");
        // Only the first two reports are compared: the UI sound comes before the opened URL.
        Assert.Equal(new[] { "sound: UIOk", "url: https://example.com/game" }, Host.Reports.Take(2));

        Transform sun = GameObject.Find("Sun").transform;
        // Resets the sun so that after 4.5 s its z angle can be checked at 90 degrees to one
        // decimal.
        sun.localRotation = Quaternion.identity;
        InfoBar.DisplayMessage("Hello");
        Host.Wait(4.5f);
        Assert.Equal(90f, sun.localRotation.eulerAngles.z, 1);
        Assert.Equal(GameObject.Find("Player").transform.position, GameObject.Find("PlayerShadow").transform.position);
        Assert.True(Play.Find<Animation>("Seaweed")["Sway"].normalizedTime > 0f);
        // By then the info bar showing "Hello" has faded back out.
        Assert.Equal(0f, Play.Find<CanvasGroup>("InfoBar").alpha, 2);
        Host.Gui();
        // 33.3 ms is one frame of 1/30 s, so 30 fps.
        Assert.Contains("label: 33.3 ms (30 fps)", Host.Reports);

        Host.Dispatch(() => SceneSystem.Load("SceneMinigame"));
        Host.Step();
        Transform skin = UnityEngine.Object.FindObjectsOfType<MinigameSkin>()[0].transform;
        // The skin's x is sampled before the wait and must have changed 1.1 s later.
        float x = skin.position.x;
        Host.Wait(1.1f);
        Assert.NotEqual(x, skin.position.x);
        Assert.Equal("ButtonLarge", Play.Find<Image>("HookButton").sprite.name);
    }
}
