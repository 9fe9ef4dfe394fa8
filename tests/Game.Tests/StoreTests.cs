/*
 * Tests in-app purchases and the Promote card. Store ids are IAPSystem's private static prefix
 * followed by a product id, read by reflection. Prices and purchase approval come from static
 * UnityPurchasing test settings, which are restored in finally blocks. Outcomes are checked
 * through coins, owned skins and backgrounds, purchase count, the popups opened, and a relaunch
 * that keeps the save.
 */
using System.Linq;
using System.Reflection;
using Obdevel;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class StoreTests
{
    /// <summary>A store id as IAPSystem builds it from a product id.</summary>
    static string Id(string p_product)
    {
        // If the field is renamed, GetField returns null and this throws.
        return typeof(IAPSystem).GetField("_prefix", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null) + p_product;
    }

    static SkinSetting ShowPromote()
    {
        // Activating the card and running a frame lets it choose its skin, which is then
        // identified by its displayed name.
        Play.Find<InfoStack>("InfoStack").m_promote.gameObject.SetActive(true);
        Host.Step();
        return Game.Data.m_skins.Find(f => f.m_name == Play.Find<Text>("PromoteSkinName").text);
    }

    static void LockOnly(int p_id)
    {
        // Leaves exactly one skin locked, so the promote card can only offer that one.
        Game.User.m_skins = Game.Data.m_skins.Select(f => f.m_id).Where(id => id != p_id).ToList();
    }

    [Fact]
    public void NoAdsOfferIsDeclinedUntilApprovedThenPays5000()
    {
        Play.Launch();
        // The extra frame lets the store finish starting; before it, Price returns "#ERR", as the
        // registration test shows.
        Host.Step();
        UnityPurchasing.TestSetPrice(Id("noads"), 2.99m);
        try
        {
            Game.User.m_forcedAd = 3;
            Host.Dispatch(GameController.StartGame);
            Host.Dispatch(() => NotificationSystem.Publish(new KillEvent(Vector3.zero)));
            // The forced ad after the kill brings up the no-ads offer by 2.6 s, inside this 3 s
            // wait.
            Host.Wait(3f);
            Assert.Contains(2.99m.ToString("0.00"), Play.Find<Text>("NoAdsPrice").text);

            // Without approval the purchase is declined: no coins, and the offer stays open.
            Play.Click("NoAdsPurchase");
            Assert.Contains("purchase: " + Id("noads") + " declined", Host.Reports);
            Assert.Equal(0, Game.User.m_currency);
            Assert.NotNull(GameObject.Find("NoAds"));

            UnityPurchasing.TestApprovesPurchases = true;
            Play.Click("NoAdsPurchase");
            // Approval pays 5000 coins and replaces the offer with the game-over menu; the
            // relaunch confirms both the coins and the purchase count persisted.
            Assert.Equal(5000, Game.User.m_currency);
            Assert.Null(GameObject.Find("NoAds"));
            Assert.NotNull(GameObject.Find("GameOverMenu"));
        }
        finally
        {
            UnityPurchasing.TestApprovesPurchases = false;
            UnityPurchasing.TestSetPrice(Id("noads"), 0m);
        }
        Play.Launch(false);
        Assert.Equal(5000, Game.User.m_currency);
        Assert.Equal(1, Game.User.m_purchaseCount);
    }

    [Fact]
    public void StoreRegistersPaidSkinsBackgroundsAndNoAdsOnceReady()
    {
        // Clearing the static controller makes this launch start without a store, so prices read
        // "#ERR" until the next frame.
        typeof(IAPSystem).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Play.Launch();
        Assert.Equal("#ERR", IAPSystem.Price("noads"));
        Host.Step();

        var products = Game.Data.m_skins.Select(f => f.m_id.ToString()).Concat(Game.Data.m_backgrounds.Select(f => f.m_id)).Append("noads");
        // Where keeps the source order, so the list must match exactly: six skin ids, three
        // backgrounds, then noads.
        Assert.Equal(new[] { "35", "37", "40", "41", "42", "43", "bg02", "bg03", "bg04", "noads" }, products.Where(id => IAPSystem.Price(id) != "#ERR"));
    }

    [Fact]
    public void ApprovedPurchaseGrantsTheSkinOrBackgroundItsIdNames()
    {
        Play.Launch();
        Host.Step();
        UnityPurchasing.TestApprovesPurchases = true;
        try
        {
            GameObject menu = GameObject.Find("MenuController");
            IAPSystem.BuyProduct("40");
            Host.Wait(0.1f);
            // A skin purchase leaves the menu within 0.1 s and shows the new-skin popup.
            Assert.True(menu == null);
            Assert.Equal(Game.Data.m_skins.Find(f => f.m_id == 40).m_name, Play.Find<Text>("NewSkinName").text);
            IAPSystem.BuyProduct("bg04");
            Host.Wait(0.1f);
            Assert.NotNull(GameObject.Find("BackgroundUnlockPopup(Clone)"));
            menu = GameObject.Find("MenuController");
            IAPSystem.BuyProduct("noads");
            IAPSystem.BuyProduct("40");
            Host.Wait(0.1f);
            // The no-ads purchase and buying skin 40 again leave the menu in place and pay no
            // coins.
            Assert.True(menu != null);
            Assert.Equal(0, Game.User.m_currency);
        }
        finally
        {
            UnityPurchasing.TestApprovesPurchases = false;
        }
        Play.Launch(false);
        Assert.Equal(new[] { 1, 40 }, Game.User.m_skins);
        Assert.Equal(new[] { "bg01", "bg04" }, Game.User.m_backgrounds);
        // The repeated skin 40 adds no second copy, and the purchase count ends at 3.
        Assert.Equal(3, Game.User.m_purchaseCount);
    }

    [Fact]
    public void PromoteSellsItsSkinForCoinsOrUnlocksItByLink()
    {
        Play.Launch();
        LockOnly(13);
        Game.User.m_currency = 5000;
        Assert.Equal(13, ShowPromote().m_id);
        // Skin 13 is shown, but none of the four buy or link buttons is there to press, and it
        // stays locked.
        Assert.True(Play.Hidden("PromotePayCurrency") && Play.Hidden("PromoteBuy") && Play.Hidden("PromoteGame") && Play.Hidden("PromoteFacebook"));
        Assert.DoesNotContain(13, Game.User.m_skins);

        LockOnly(42);
        Game.User.m_currency = 1000;
        // Reloading the scene makes the card choose again, now from skin 42.
        Host.LoadScene("SceneGame");
        Host.Step();
        Assert.Equal(42, ShowPromote().m_id);
        Assert.NotNull(GameObject.Find("PromotePay"));
        Assert.NotNull(GameObject.Find("PromoteCoins"));
        Assert.Null(GameObject.Find("PromoteGame"));
        Play.Click("PromoteBuy");
        Play.Click("PromotePayCurrency");
        // At 1000 coins the coin payment goes to the store, which declines it, and the balance is
        // untouched.
        Assert.Contains("purchase: " + Id("42") + " declined", Host.Reports);
        Assert.Equal(1000, Game.User.m_currency);

        Game.User.m_currency = 2500;
        Play.Click("PromotePayCurrency");
        // At 2500 coins the skin costs 2000, leaving 500, and the unlock popup opens.
        Assert.Equal(500, Game.User.m_currency);
        Assert.Contains(42, Game.User.m_skins);
        Assert.NotNull(GameObject.Find("SkinUnlockPopup(Clone)"));

        LockOnly(51);
        Host.Dispatch(() => SceneSystem.Load("SceneGame"));
        Host.Step();
        SkinSetting heart = ShowPromote();
        Assert.NotNull(GameObject.Find("PromoteGame"));
        Play.Click("PromoteGame");
        // The link opens the skin's Android URL, and the skin unlocks between 0.4 s and 0.6 s
        // later.
        Assert.Contains("url: " + heart.m_urlAndroid, Host.Reports);
        Host.Wait(0.4f);
        Assert.DoesNotContain(51, Game.User.m_skins);
        Host.Wait(0.2f);
        Assert.Contains(51, Game.User.m_skins);
        Assert.NotNull(GameObject.Find("SkinUnlockPopup(Clone)"));
    }

    [Fact]
    public void PromoteAlternatesRareDefaultAndOtherLockedSkins()
    {
        Play.Launch();
        var rare = Enumerable.Range(0, 4).Select(i =>
        {
            Host.Dispatch(() => SceneSystem.Load("SceneGame"));
            Host.Step();
            return ShowPromote().m_availability == Availability.Default;
        }).ToList();
        // Across four loads, whether the offered skin is a Default one flips every time.
        Assert.Equal(new[] { rare[0], !rare[0], rare[0], !rare[0] }, rare);

        // Once every Default skin is owned, the card offers only locked skins that are neither
        // Default nor Special.
        Game.User.m_skins.AddRange(Game.Data.m_skins.Where(f => f.m_availability == Availability.Default).Select(f => f.m_id));
        for (int i = 0; i < 2; i++)
        {
            Host.Dispatch(() => SceneSystem.Load("SceneGame"));
            Host.Step();
            SkinSetting shown = ShowPromote();
            Assert.NotEqual(Availability.Default, shown.m_availability);
            Assert.NotEqual(Availability.Special, shown.m_availability);
            Assert.DoesNotContain(shown.m_id, Game.User.m_skins);
        }
    }
}
