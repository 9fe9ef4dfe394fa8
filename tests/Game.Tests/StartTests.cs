/*
 * Checks that a first launch starts on the menu with the default skin and background, and that the
 * save round-trips. It is written encrypted, read back on a launch that keeps the save folder, and
 * gone after Game.ResetUser.
 */
using System.IO;
using Obdevel;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    [Fact]
    public void NewPlayerLaunchesOnTheMenu()
    {
        Play.Launch();

        Assert.Equal(new[] { 1 }, Game.User.m_skins);
        Assert.Equal(new[] { "bg01" }, Game.User.m_backgrounds);
        Assert.Equal("Tap to play", Play.Find<Text>("TapToPlay").text);
        Assert.NotNull(GameObject.Find("GiftController"));
        Assert.Null(GameObject.Find("MissionController"));
        Assert.Null(GameObject.Find("BestScore"));
    }

    [Fact]
    public void SaveIsEncryptedWithTheSceneKeyAndReadBack()
    {
        Play.Launch();
        Game.User.m_currency = 1234;
        Game.SaveUser();

        string saved = File.ReadAllText(UserData.Path);
        Assert.DoesNotContain("m_currency", saved);
        // The file must equal the user's JSON encrypted with the scene's key, so no field name
        // appears in it as plain text.
        Assert.Equal(CryptoSystem.EncryptionWithKey(JsonUtility.ToJson(Game.User), Scenes.CryptoKey), saved);

        Play.Launch(false);
        Assert.Equal(1234, Game.User.m_currency);

        Game.ResetUser();
        Play.Launch(false);
        Assert.Equal(0, Game.User.m_currency);
    }
}
