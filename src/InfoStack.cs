/*
 * Chooses which single post-round info panel to show: minigame, gift, mission, currency ad, skin
 * promotion or screenshot share. Start sets one flag by priority, using static rotation counters
 * that persist across rounds. UpdateDisplay turns that flag into visible panels and lets an
 * affordable minigame take over. Gift, mission, currency and popup notifications call
 * UpdateDisplay again.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

public class InfoStack : MonoBehaviour
{
    [FormerlySerializedAs("m_fishingController")]
    public MinigameController m_minigameController;
    public GiftController m_giftController;
    public MissionController m_missionController;
    public AdRewardController m_adRewardController;
    public Promote m_promote;
    public ScreenshotController m_shareScreenshot;
    private bool _flagGift;
    private bool _flagMission;
    private bool _flagAdReward;
    private bool _flagShare;
    private bool _flagPromote;
    public ButtonBlink m_shareButton;
    /// <summary>
    /// Static, so the four-way rotation continues from round to round.
    /// </summary>
    private static int _loopInfo;
    /// <summary>
    /// Static count of eligible currency-ad chances; even values show the ad.
    /// </summary>
    private static int _loopCurrencyAd;
    private bool _loopMinigameIncr;
    private bool _loopMinigameHidden;
    
    private void Start()
	{
        // Priority order: a completed mission, then a ready gift. Only users with m_minigameCount
        // above zero then get a currency ad or the rotation.
        if (Obdevel.Game.User.MissionCurrent != null && Obdevel.Game.User.MissionCurrent.Success == true)
        {
            _flagMission = true;
        }
        else if (GiftSystem.RemainingTime <= 0)
        {
            _flagGift = true;
        }
        else if (Obdevel.Game.User.m_minigameCount > 0)
        {
            int priceDiff = Obdevel.Game.Data.m_priceMinigame - Obdevel.Game.User.m_currency;
            // Offers the ad when the user is 1 to 100 short of the minigame price, and only on
            // every other such chance. For example, price 500 and balance 450 leave a gap of 50.
            if (priceDiff > 0 && priceDiff <= 100 && AdSystem.IsReadyAdVideo())
            {
                if (_loopCurrencyAd % 2 == 0)
                {
                    _flagAdReward = true;
                    NotificationSystem.Publish(new DisplayAdEvent(AdType.Currency, 0, 0));
                }
                _loopCurrencyAd++;
            }
            if (!_flagAdReward)
            {
                bool set = false;
                // The loop advances the counter until a flag is set. Remainder 3 is skipped when
                // no promotion skin exists, so the next pass lands on the mission at 0.
                while (!set)
                {
                    if (_loopInfo % 4 == 0)
                    {
                        _flagMission = true;
                        set = true;
                    }
                    else if (_loopInfo % 4 == 1)
                    {
                        _flagShare = true;
                        set = true;
                    }
                    else if (_loopInfo % 4 == 2)
                    {
                        _flagGift = true;
                        set = true;
                    }
                    else if (_loopInfo % 4 == 3 && Promote.HasPromoteSkin())
                    {
                        _flagPromote = true;
                        set = true;
                    }
                    _loopInfo++;
                }
            }
        }
        NotificationSystem.Subscribe(this);
        UpdateDisplay();
    }

    public void UpdateDisplay()
    {
        m_minigameController.UpdateDisplay();
        m_giftController.UpdateDisplay();
        m_missionController.UpdateDisplay();
        m_adRewardController.UpdateDisplay();
        // Counts unowned skins of Default availability; the minigame is offered only while some
        // remain and the balance covers its price.
        int lockedCount = Obdevel.Game.Data.m_skins.FindAll((SkinSetting f) => f.m_availability == Availability.Default && !Obdevel.Game.User.m_skins.Contains(f.m_id)).Count;
        bool activeMinigame = lockedCount > 0 && Obdevel.Game.User.m_currency >= Obdevel.Game.Data.m_priceMinigame;
        // A completed mission or a ready gift beats the minigame when its flag was set.
        if (_flagMission && Obdevel.Game.User.MissionCurrent != null && Obdevel.Game.User.MissionCurrent.Success == true)
        {
            activeMinigame = false;
        }
        else if (_flagGift && GiftSystem.RemainingTime <= 0)
        {
            activeMinigame = false;
        }
        // The minigame rotation advances only once per stack; it hides the minigame on remainders
        // 1, 3 and 4 of five, so it shows on two in five, and a hidden minigame stays hidden on
        // later refreshes.
        if (activeMinigame && !_loopMinigameIncr)
        {
            _loopMinigameIncr = true;
            if (MinigameSystem.m_loopDisplay % 5 == 1 || MinigameSystem.m_loopDisplay % 5 == 3 || MinigameSystem.m_loopDisplay % 5 == 4)
            {
                _loopMinigameHidden = true;
            }
            MinigameSystem.m_loopDisplay++;
        }
        if (_loopMinigameHidden)
        {
            activeMinigame = false;
        }
        // Every other panel shows only while the minigame is hidden and that panel's own flag is
        // set.
        m_minigameController.gameObject.SetActive(activeMinigame);
        m_giftController.gameObject.SetActive(!activeMinigame && _flagGift);
        m_missionController.gameObject.SetActive(!activeMinigame && _flagMission);
        m_adRewardController.gameObject.SetActive(!activeMinigame && _flagAdReward);
        m_promote.gameObject.SetActive(!activeMinigame && _flagPromote);
        m_shareScreenshot.gameObject.SetActive(!activeMinigame && _flagShare);
        m_shareButton.SetEnable(!activeMinigame && _flagShare);
    }
	
    public void HandleEvent(WatchAdEvent p_event)
    {
        if (p_event.m_type == AdType.Currency)
        {
            // Watching a currency ad resets the counter, so the next eligible chance shows the ad
            // again.
            _loopCurrencyAd = 0;
        }
    }

    public void HandleEvent(ClaimGiftEvent p_event)
    {
        UpdateDisplay();
    }

    public void HandleEvent(MissionStackUpdateEvent p_event)
    {
        UpdateDisplay();
    }

    public void HandleEvent(CurrencyUpdateEvent p_event)
    {
        UpdateDisplay();
    }

    public void HandleEvent(PopupHideEvent p_event)
    {
        UpdateDisplay();
    }
}
