/*
 * Offers currency for a rewarded video and shows the payout. On Awake the label is filled. When an
 * Animation is assigned, an intro plays with effects and a reward sound while the continue button
 * is hidden; a currency update is published at 1.5 s and the button returns at 2.5 s. Watch hands
 * this component to AdSystem as the sender. A completed VideoAdCompleteEvent addressed back to it
 * spawns the popup, blurs the screen, claims one reward from AdRewardSystem and publishes a
 * WatchAdEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;

/// <summary>
/// AdRewardController leaves both amount fields at 0, while DoubleReward puts the extra currency in
/// m_currency and a stage flag in m_value.
/// </summary>
public class WatchAdEvent
{
    public int m_value;
    public int m_currency;
    public AdType m_type;
    public WatchAdEvent(AdType p_type, int p_currency = 0, int p_value = 0)
    {
        this.m_type = p_type;
        this.m_currency = p_currency;
        this.m_value = p_value;
    }
}

public class DisplayAdEvent
{
    public int m_value;
    public int m_currency;
    public AdType m_type;

    public DisplayAdEvent(AdType p_type, int p_currency = 0, int p_value = 0)
    {
        this.m_type = p_type;
        this.m_currency = p_currency;
        this.m_value = p_value;
    }
}

public class AdRewardController : MonoBehaviour
{
    public Text m_label;
    public GameObject m_popup;
    public Animation m_animation;
    public GameObject m_buttonContinue;
    public GenerateItem m_rewardFX;

    void Awake()
    {
        NotificationSystem.Subscribe(this);
        UpdateDisplay();
        StartAnimation();
    }

    void Start()
    {
        UpdateDisplay();
    }

    void StartAnimation()
    {
        if (m_animation != null)
        {
            m_animation.Play();
            if (m_rewardFX != null)
            {
                m_rewardFX.Generate();
            }

            AudioSystem.PlaySFX("Reward");
            if (m_buttonContinue != null)
            {
                m_buttonContinue.SetActive(false);
            }
            // Invoke finds these methods by their name strings, so renaming either one breaks the
            // call at runtime rather than at compile time.
            Invoke("SendNotification", 1.5f);
            Invoke("EnableButtons", 2.5f);
        }
    }

    public void SendNotification()
    {
        NotificationSystem.Publish(new CurrencyUpdateEvent());
    }

    void EnableButtons()
    {
        if (m_buttonContinue != null)
        {
            m_buttonContinue.SetActive(true);
        }
    }

    public void HandleEvent(GameOverEvent p_event)
    {
        UpdateDisplay();
    }

    public void UpdateDisplay()
    {
        if (m_label != null)
        {
            m_label.text = LanguageManager.GetStringForKey("info.morecurrency");
        }
    }

    public void Watch()
    {
        AdSystem.DisplayAdVideo(this);
    }

    public void HandleEvent(VideoAdCompleteEvent p_event)
    {
        // DoubleReward also requests videos, so the sender check ignores results meant for other
        // requesters, and skipped or failed views pay nothing.
        if (p_event.m_sender == this && p_event.m_complete)
        {
            GameObject popup = Instantiate(m_popup);
            BlurSystem.BlurScreen(BlurMode.Normal);
            CurrencyDisplay currencyDisplay = popup.GetComponent<CurrencyDisplay>();
            currencyDisplay.m_text.text = Obdevel.Utils.FormatNumber(Obdevel.Game.User.m_currency);

            // Claim runs after the popup's balance is written, so the popup counts up to the
            // reward.
            int adReward = AdRewardSystem.Claim();

            NotificationSystem.Publish(new WatchAdEvent(AdType.Currency));

            RewardDisplay rewardDisplay = popup.GetComponent<RewardDisplay>();
            rewardDisplay.SetReward(adReward);
        }
    }
}
