/*
 * Sets up the game-over screen. Start blurs the view, counts the round toward the current mission
 * and reports the score. It then shows one of three states: a new-best panel, a delayed no-ads
 * offer, or the normal menu through ClosePopups. Purchase and share notifications return the
 * screen to the menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameOver : MonoBehaviour
{
    public GameObject m_bottom;
    public GameObject m_menu;
    public GameObject m_bestScore;
    public GameObject m_noAds;
    public Text m_noAdsPrice;

    private void Start()
    {
        BlurSystem.BlurScreen(BlurMode.Normal);
        m_noAdsPrice.text = IAPSystem.Price("noads");
        // Each finished round counts toward the current mission until that mission succeeds.
        if (Obdevel.Game.User.MissionCurrent != null && Obdevel.Game.User.MissionCurrent.Success == false)
        {
            Obdevel.Game.User.MissionCurrent.m_gameCount++;
        }
        SocialGameSystem.ReportScore(GameController.Score);
        AudioSystem.EnableMixer(true);
        NotificationSystem.Subscribe(this);
        // The new-best panel needs a previous best above zero and a score over 100, so a
        // first-ever round never shows it.
        if (GameController.IsBestScore && GameController.PreviousBestScore > 0 && GameController.Score > 100)
        {
            if (m_bottom != null)
            {
                m_bottom.SetActive(false);
            }
            m_bestScore.SetActive(true);
            m_menu.SetActive(false);
            m_noAds.SetActive(false);
            return;
        }
        if (GameController.DisplayForcedAd)
        {
            // The offer appears when the forced-ad counter is 1, 4, 7 and so on; other forced-ad
            // rounds go straight to the menu.
            if ((Obdevel.Game.User.m_forcedAdCounter % 3) == 1)
            {
                if (m_bottom != null)
                {
                    m_bottom.SetActive(false);
                }
                m_bestScore.SetActive(false);
                m_menu.SetActive(false);
                Invoke("DisplayNoAds", 0.5f);
                return;
            }
            ClosePopups();
            return;
        }
        ClosePopups();
    }

    public void DisplayNoAds()
    {
        m_noAds.SetActive(true);
    }
    public void ClosePopups()
    {
        if (m_bottom != null)
        {
            // The bottom bar shows only while m_minigameCount is above zero.
            m_bottom.SetActive(Obdevel.Game.User.m_minigameCount > 0);
        }
        m_noAds.SetActive(false);
        m_bestScore.SetActive(false);
        m_menu.SetActive(true);
    }

    public void PurchaseNoAds()
    {
        IAPSystem.BuyProduct("noads");
    }

    public void HandleEvent(PurchaseEvent p_event)
    {
        // Any product id containing "noads" grants 5000 currency and saves the user; every
        // purchase closes the popups.
        if (p_event.m_id.Contains("noads"))
        {
            Obdevel.Game.User.AddCurrency(5000);
            NotificationSystem.Publish(new CurrencyUpdateEvent());
            Obdevel.Game.SaveUser();
            ClosePopups();
            return;
        }
        ClosePopups();
    }

    public void HandleEvent(ShareScoreEvent p_event)
    {
        ClosePopups();
    }
}
