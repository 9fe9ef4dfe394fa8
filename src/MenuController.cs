/*
 * Runs the main menu's start-up: it subscribes to notifications, refreshes missions, sets which
 * menu widgets are visible from the game state, queues special skin and background unlocks, then
 * shows at most one unlock popup. Unlocks pass through two pending lists on Game.User, filled in
 * order by CheckSpecialSkin and CheckBackground and taken from the front by UpdateSkinUnlocked.
 * Each PopupHideEvent calls UpdateSkinUnlocked again, so queued popups appear one after another.
 * Pending skins go before pending backgrounds. The two private fields hold the live popup, and
 * Unity's overloaded == null makes a destroyed popup count as absent.
 */
using System;
using Obdevel;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;


public class MenuController : MonoBehaviour
{
    public GameObject m_missionReminder;
    public GameObject m_bestScore;
    public GameObject m_currency;
    public GameObject m_score;
    public GameObject m_menu;
    public GameObject m_bottomBar;
    [FormerlySerializedAs("m_prefabFishUnlocked")]
    public GameObject m_prefabSkinSpecialUnlocked;
    public GameObject m_prefabBackgroundUnlocked;
    /// <summary>
    /// Popup instance currently on screen; while it exists, no further popup of either kind is
    /// opened.
    /// </summary>
    private GameObject _skinUnlocked;
    private GameObject _backgroundUnlocked;

    private void Start()
    {
        NotificationSystem.Subscribe(this);
        UpdateMission();
        UpdateDisplay();
        // Both checks run before UpdateSkinUnlocked so that ids queued here can get a popup in
        // this same Start.
        CheckSpecialSkin();
        CheckBackground();
        UpdateSkinUnlocked();
        AudioSystem.EnableMixer(false);
        AudioSystem.StopMusic();
    }

    /// <summary>
    /// Each block queues one fixed skin id when its user counter reaches its threshold, e.g.
    /// m_minigameFailCount of 20 or more. An id is skipped if the user already owns it or it is
    /// already pending, so repeated menu visits never queue it twice.
    /// </summary>
    private void CheckSpecialSkin()
    {
        if (!Game.User.m_skins.Contains(31) && !Game.User.m_animationSkinUnlocked.Contains(31) && Game.User.m_minigameFailCount >= 20)
        {
            int id = 31;
            Game.User.m_animationSkinUnlocked.Add(id);
            NotificationSystem.Publish(new NewSkinEvent(SkinUnlockType.Special, id));
        }

        if (!Game.User.m_skins.Contains(66) && !Game.User.m_animationSkinUnlocked.Contains(66) && Game.User.m_adWatchCount >= 50)
        {
            int id = 66;
            Game.User.m_animationSkinUnlocked.Add(id);
            NotificationSystem.Publish(new NewSkinEvent(SkinUnlockType.Special, id));
        }

        if (!Game.User.m_skins.Contains(67) && !Game.User.m_animationSkinUnlocked.Contains(67) && Game.User.m_shareCount >= 5)
        {
            int id = 67;
            Game.User.m_animationSkinUnlocked.Add(id);
            NotificationSystem.Publish(new NewSkinEvent(SkinUnlockType.Special, id));
        }

        if (!Game.User.m_skins.Contains(65) && !Game.User.m_animationSkinUnlocked.Contains(65) && Game.User.m_playTime >= 3000)
        {
            int id = 65;
            Game.User.m_animationSkinUnlocked.Add(id);
            NotificationSystem.Publish(new NewSkinEvent(SkinUnlockType.Special, id));
        }

        if (!Game.User.m_skins.Contains(30) && !Game.User.m_animationSkinUnlocked.Contains(30) && Game.User.m_currencyCount >= 20000)
        {
            int id = 30;
            Game.User.m_animationSkinUnlocked.Add(id);
            NotificationSystem.Publish(new NewSkinEvent(SkinUnlockType.Special, id));
        }

        if (!Game.User.m_skins.Contains(32) && !Game.User.m_animationSkinUnlocked.Contains(32) && Game.User.m_deadCount >= 200)
        {
            int id = 32;
            Game.User.m_animationSkinUnlocked.Add(id);
            NotificationSystem.Publish(new NewSkinEvent(SkinUnlockType.Special, id));
        }

        if (!Game.User.m_skins.Contains(68) && !Game.User.m_animationSkinUnlocked.Contains(68) && Game.User.m_giftCounter >= 20)
        {
            int id = 68;
            Game.User.m_animationSkinUnlocked.Add(id);
            NotificationSystem.Publish(new NewSkinEvent(SkinUnlockType.Special, id));
        }

        if (!Game.User.m_skins.Contains(29) && !Game.User.m_animationSkinUnlocked.Contains(29) && Game.User.m_missionCount >= 30)
        {
            int id = 29;
            Game.User.m_animationSkinUnlocked.Add(id);
            NotificationSystem.Publish(new NewSkinEvent(SkinUnlockType.Special, id));
        }
    }

    private void CheckBackground()
    {
        for (int i = 0; i < Game.Data.m_backgrounds.Count; i++)
        {
            BackgroundSetting setting = Game.Data.m_backgrounds[i];
            // A threshold of 0 or less never unlocks by skin count. With a threshold of 10, a user
            // who owns 10 skins gets this id queued. A skin granted by the popup further down
            // raises this count only for a later run.
            if (!Game.User.m_backgrounds.Contains(setting.m_id) && !Game.User.m_animationBackgroundUnlocked.Contains(setting.m_id) && setting.m_unlockThreshold > 0 && Game.User.m_skins.Count >= setting.m_unlockThreshold)
            {
                Game.User.m_animationBackgroundUnlocked.Add(setting.m_id);
                NotificationSystem.Publish(new NewBackgroundEvent(setting.m_id));
            }
        }
    }

    private void UpdateSkinUnlocked()
    {
        // Only the head of the pending list is handled. Its id is removed before the lookup, so an
        // id with no matching SkinSetting is dropped and no popup is shown for it.
        if (!GameController.Started && Game.User.m_animationSkinUnlocked.Count > 0 && m_prefabSkinSpecialUnlocked != null && _skinUnlocked == null)
        {
            int skinId = Game.User.m_animationSkinUnlocked[0];
            Game.User.m_animationSkinUnlocked.RemoveAt(0);
            SkinSetting setting = Game.Data.m_skins.Find(f => f.m_id == skinId);
            if (setting != null)
            {
                AudioSystem.PlaySFX("SkinUnlock");
                BlurSystem.BlurScreen(BlurMode.Normal);
                NotificationSystem.Publish(new PopupDisplayEvent());
                _skinUnlocked = GameObject.Instantiate(m_prefabSkinSpecialUnlocked);
                _skinUnlocked.GetComponent<Canvas>().worldCamera = Camera.main;
                _skinUnlocked.GetComponent<SkinSettingDisplay>().SetSetting(setting);
                _skinUnlocked.GetComponent<SkinSelection>().SetSetting(setting);
                // The skin is granted here, when its popup opens, not when it is queued.
                if (!Game.User.m_skins.Contains(skinId))
                {
                    Game.User.m_skins.Add(skinId);
                }
            }
        }

        // Requiring _skinUnlocked == null holds back backgrounds while a skin popup is open. This
        // includes one created a few lines above, so a single call never opens both popups.
        if (!GameController.Started && _skinUnlocked == null && Game.User.m_animationBackgroundUnlocked.Count > 0 && m_prefabBackgroundUnlocked != null && _backgroundUnlocked == null)
        {
            string backgroundId = Game.User.m_animationBackgroundUnlocked[0];
            Game.User.m_animationBackgroundUnlocked.RemoveAt(0);
            BackgroundSetting setting = Game.Data.m_backgrounds.Find(f => f.m_id == backgroundId);
            if (setting != null)
            {
                AudioSystem.PlaySFX("SkinUnlock");
                BlurSystem.BlurScreen(BlurMode.Normal);
                NotificationSystem.Publish(new PopupDisplayEvent());
                _backgroundUnlocked = GameObject.Instantiate(m_prefabBackgroundUnlocked);
                _backgroundUnlocked.GetComponent<Canvas>().worldCamera = Camera.main;
                _backgroundUnlocked.GetComponent<BackgroundSettingDisplay>().SetSetting(setting);
                _backgroundUnlocked.GetComponent<BackgroundSelection>().SetSetting(setting);
                if (!Game.User.m_backgrounds.Contains(backgroundId))
                {
                    Game.User.m_backgrounds.Add(backgroundId);
                }
            }
        }
    }

    private void UpdateMission()
    {
        MissionSystem.RefreshMission();
    }

    private void UpdateDisplay()
    {
        // Examples: on the menu before any game, only the menu is visible. During a running game,
        // the score and currency show. At game over, currency and score are hidden.
        m_menu.SetActive(!GameController.Started);
        m_missionReminder.SetActive(false);
        m_bestScore.SetActive(Game.User.m_gameCounter > 0 && !GameController.Started);
        m_currency.SetActive(!GameController.IsGameOver && (GameController.Started || Game.User.m_gameCounter > 0));
        m_score.SetActive(GameController.Started && !GameController.IsGameOver);
        m_bottomBar.SetActive(Game.User.m_gameCounter > 0);
    }

    /// <summary>
    /// Closing one popup opens the next pending unlock, if any.
    /// </summary>
    public void HandleEvent(PopupHideEvent p_event)
    {
        UpdateSkinUnlocked();
    }

    public void HandleEvent(StartGameEvent p_event)
    {
        // Only delayed starts refresh the widgets. Other starts leave the display unchanged.
        if (p_event.m_delay)
        {
            UpdateDisplay();
        }
    }

    public void HandleEvent(GameOverEvent p_event)
    {
        UpdateDisplay();
    }
}
