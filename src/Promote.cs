/*
 * Shows one locked skin to promote and the ways to unlock it. Start picks the skin with a static
 * counter that alternates between rare Default skins and unowned skins of other non-Special
 * availability. UpdateButtons then sets lock overlays, info text and prices to match that skin's
 * availability. Unlock opens the skin's link, Pay starts a store purchase and PayCurrency spends
 * in-game currency; the link and currency paths reload the game scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class Promote : MonoBehaviour
{
    /// <summary>
    /// Static, so the alternation carries over between rounds.
    /// </summary>
    private static int _loopPromote;
    public SkinSettingDisplay m_display;
    public GameObject m_lockedFacebook;
    public GameObject m_lockedGame;
    public GameObject m_lockedPay;
    public GameObject m_lockedPayCurrency;
    public GameObject m_infoDownloadGame;
    public GameObject m_infoRateGame;
    public GameObject m_infoFacebook;
    public ButtonDisplay m_buttonPayCurrency;
    [FormerlySerializedAs("m_doubleFishing")]
    public GameObject m_doubleMinigame;
    [FormerlySerializedAs("m_doubleEggs")]
    public GameObject m_doubleCurrency;
    public Text m_lockedCurrencyPrice;
    public Text m_lockedPrice;
    public Image m_iconGame;
    private SkinSetting _setting;

    /// <summary>
    /// True when the store is initialized and some unowned skin is neither Special nor Common;
    /// InfoStack uses it to skip the promotion slot.
    /// </summary>
    public static bool HasPromoteSkin()
    {
        var promoteSkins = Obdevel.Game.Data.m_skins.FindAll(delegate (SkinSetting f) {
            return f.m_availability != Availability.Special && f.m_rarity != Rarity.Common && !Obdevel.Game.User.m_skins.Contains(f.m_id);
        });
        return IAPSystem.IsInitialized() && promoteSkins.Count > 0;
    }

    /// <summary>
    /// Returns null only when both candidate lists are empty. Otherwise the loop skips an empty
    /// side, e.g. with no rare Default skins every call returns a non-Default one.
    /// </summary>
    private static SkinSetting PromoteSkin()
    {
        SkinSetting result = null;
        var nonDefaultPromote = Obdevel.Game.Data.m_skins.FindAll(delegate (SkinSetting f) {
            return f.m_availability != Availability.Default && f.m_availability != Availability.Special && !Obdevel.Game.User.m_skins.Contains(f.m_id);
        });
        var rarePromote = Obdevel.Game.Data.m_skins.FindAll(delegate (SkinSetting f) {
            return f.m_availability == Availability.Default && f.m_rarity == Rarity.Rare && !Obdevel.Game.User.m_skins.Contains(f.m_id);
        });
        // These filters differ from HasPromoteSkin's. An unowned Default skin that is neither
        // Common nor Rare can make that method true while this one yields null.
        if (rarePromote.Count > 0 || nonDefaultPromote.Count > 0)
        {
            while (result == null)
            {
                if (_loopPromote % 2 == 0 && rarePromote.Count > 0)
                {
                    result = rarePromote[Random.Range(0, rarePromote.Count)];
                }
                else if (_loopPromote % 2 == 1 && nonDefaultPromote.Count > 0)
                {
                    result = nonDefaultPromote[Random.Range(0, nonDefaultPromote.Count)];
                }
                _loopPromote++;
            }
        }
        return result;
    }
    private void Start()
    {
        _setting = PromoteSkin();
        UpdateDisplay();
    }

    public void UpdateDisplay()
    {
        // When no candidate was found, nothing is set on the display.
        if (_setting != null)
        {
            m_display.SetSetting(_setting);
            UpdateButtons();
        }
    }

    private void UpdateButtons()
    {
        m_lockedFacebook.SetActive(_setting.m_availability == Availability.Facebook);
        m_lockedGame.SetActive(_setting.m_availability == Availability.PromotedGame || _setting.m_availability == Availability.RateGame);
        // Pay, PayCurrency and MiniGame skins share the locked-pay overlay; the currency-price
        // overlay also needs a price above zero.
        m_lockedPay.SetActive(_setting.m_availability == Availability.Pay || _setting.m_availability == Availability.PayCurrency || _setting.m_availability == Availability.MiniGame);
        m_lockedPayCurrency.SetActive(_setting.m_availability == Availability.PayCurrency && _setting.m_currencyPrice > 0);
        m_infoDownloadGame.SetActive(_setting.m_availability == Availability.PromotedGame);
        m_infoRateGame.SetActive(_setting.m_availability == Availability.RateGame);
        m_infoFacebook.SetActive(_setting.m_availability == Availability.Facebook);
        // Ids 37 and 35 each switch on their own extra badge.
        m_doubleMinigame.SetActive(_setting.m_id == 37);
        m_doubleCurrency.SetActive(_setting.m_id == 35);
        m_buttonPayCurrency.SetEnable(Obdevel.Game.User.m_currency >= _setting.m_currencyPrice);
        if (_setting.m_icon != null)
        {
            m_iconGame.sprite = _setting.m_icon;
        }
        // The store price is looked up with the skin id as the product id.
        if (_setting.m_availability == Availability.Pay || _setting.m_availability == Availability.PayCurrency || _setting.m_availability == Availability.Default)
        {
            m_lockedPrice.text = IAPSystem.Price(_setting.m_id.ToString());
        }
        if (_setting.m_availability == Availability.PayCurrency)
        {
            m_lockedCurrencyPrice.text = Obdevel.Utils.FormatNumber(_setting.m_currencyPrice);
        }
    }
	
    public void Unlock()
    {
        // Does nothing for an owned skin. Otherwise it opens the skin's Android URL and, after
        // half a second, announces a promotion unlock and reloads the game scene.
        if (!Obdevel.Game.User.m_skins.Contains(_setting.m_id))
        {
            Application.OpenURL(_setting.m_urlAndroid);
            StartCoroutine(Unlocking(0.5f, _setting));
        }
    }

    private IEnumerator Unlocking(float p_delay, SkinSetting p_setting)
    {
        yield return new WaitForSeconds(p_delay);
        // Ownership is checked again after the delay before the unlock is announced.
        if (!Obdevel.Game.User.m_skins.Contains(p_setting.m_id))
        {
            // Queues the unlock animation at most once per skin.
            if (!Obdevel.Game.User.m_animationSkinUnlocked.Contains(_setting.m_id))
            {
                Obdevel.Game.User.m_animationSkinUnlocked.Add(_setting.m_id);
            }
            NotificationSystem.Publish(new NewSkinEvent(SkinUnlockType.Promotion, _setting.m_id));
            SceneSystem.Load("SceneGame");
        }
        yield break;
    }

    public void Pay()
    {
        if (!Obdevel.Game.User.m_skins.Contains(_setting.m_id))
        {
            // The purchase source is announced before the store flow starts.
            NotificationSystem.Publish(new BuyProductEvent("Promote"));
            IAPSystem.BuyProduct(_setting.m_id.ToString());
        }
    }

    public void PayCurrency()
    {
        // Requires an unowned skin and a balance that covers the price; for example, 1200 against
        // a price of 1000 leaves 200.
        if (!Obdevel.Game.User.m_skins.Contains(_setting.m_id) && Obdevel.Game.User.m_currency >= _setting.m_currencyPrice)
        {
            if (!Obdevel.Game.User.m_animationSkinUnlocked.Contains(_setting.m_id))
            {
                Obdevel.Game.User.m_animationSkinUnlocked.Add(_setting.m_id);
            }
            Obdevel.Game.User.m_currency -= _setting.m_currencyPrice;
            // Publishes the balance change, then the currency purchase tagged with the skin id and
            // "Promote", before reloading the game scene.
            NotificationSystem.Publish(new CurrencyUpdateEvent());
            NotificationSystem.Publish(new PurchaseCurrencyEvent(_setting.m_id.ToString(), "Promote"));
            SceneSystem.Load("SceneGame");
        }
    }
}
