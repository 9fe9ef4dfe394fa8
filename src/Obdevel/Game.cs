/*
 * Keeps one persistent game object that owns the saved user data and the shared game data. Awake
 * creates an empty UserData, overlays it with the decrypted save, then refreshes missions, so
 * mission setup sees the loaded data. Saves go to a file and to the keychain as the same encrypted
 * JSON, and loading prefers the file. Event handlers update counters, purchases and scores, and
 * most of them write the whole save right away.
 */
using UnityEngine;
using System;
using System.IO;
using System.Linq;

namespace Obdevel
{
    public class Game : MonoBehaviour
    {
        static Game Instance;
        static UserData _user;

        public GameData m_data;

        public static UserData User { get { return _user; } }
        /// <summary>
        /// Throws if no Game has run Awake yet, since Instance is only set there.
        /// </summary>
        public static GameData Data { get { return Instance.m_data; } }

        public GameObject m_prefabAnalytics;

        void Awake()
        {
            // A later copy, for example from reloading the scene, destroys itself so the first
            // instance and its loaded data stay in use.
            if (Instance == null)
            {
                Instance = this;
                Application.targetFrameRate = 60;

                DontDestroyOnLoad(gameObject);

                NotificationSystem.Subscribe(this);

                // Created before LoadUser because FromJsonOverwrite fills an existing object;
                // fields absent from the JSON keep their defaults.
                _user = new UserData();
                LoadUser();

                MissionSystem.RefreshMission();

                if (m_prefabAnalytics != null) Instantiate(m_prefabAnalytics);

                LanguageManager.Init();
            }
            else
            {
                Destroy(gameObject);
            }
        }

        public static void LoadUser()
        {
            string text = string.Empty;
            if (File.Exists(UserData.Path))
            {
                text = File.ReadAllText(UserData.Path);
            }
            else
            {
                text = KeychainWrapper.GetValue("save");
            }


            // With no file and no keychain value, the new default user is left as it is.
            if (!string.IsNullOrEmpty(text))
            {
                string json = CryptoSystem.Decryption(text);
                JsonUtility.FromJsonOverwrite(json, _user);
            }
        }

        public static void ResetUser()
        {
            _user = new UserData();
            MissionSystem.RefreshMission();
            SaveUser();
        }

        public static void SaveUser()
        {
            if (File.Exists(UserData.Path))
            {
                File.Delete(UserData.Path);
            }


            string json = JsonUtility.ToJson(_user);
            string text = CryptoSystem.Encryption(json);

            File.WriteAllText(UserData.Path, text);
            // Mirrors the save under the "save" key that LoadUser reads when the file is missing.
            KeychainWrapper.SetValue(text, "save");
        }

        void OnApplicationPause(bool pauseStatus)
        {
            // Saves only when pausing, not on resume.
            if (pauseStatus)
            {
                SaveUser();
            }
        }

        public static void AddSkin(SkinSetting p_setting)
        {
            // Ignores a null setting, an already owned skin or a missing Game, and saves only when
            // a skin is actually added.
            if (Instance != null && p_setting != null && !_user.m_skins.Contains(p_setting.m_id))
            {
                _user.m_skins.Add(p_setting.m_id);
                SaveUser();
            }
        }

        /* Notifications */

        public void HandleEvent(PurchaseEvent p_event)
        {
            // Checked in this order, so an id containing both "bg" and "noads" counts as a
            // background; any other id must parse as an int or int.Parse throws.
            if (p_event.m_id.Contains("bg"))
            {
                // An already owned item changes nothing: no count, no save and no scene reload.
                if (User.m_backgrounds.Contains(p_event.m_id) == false)
                {
                    User.m_purchaseCount += 1;
                    User.m_backgrounds.Add(p_event.m_id);
                    User.m_animationBackgroundUnlocked.Add(p_event.m_id);
                    SaveUser();

                    NotificationSystem.Publish(new NewBackgroundEvent(p_event.m_id));

                    SceneSystem.Load("SceneGame");
                }
            }
            else if (p_event.m_id.Contains("noads"))
            {
                User.m_purchaseCount += 1;
                SaveUser();
            }
            else
            {
                int skin = int.Parse(p_event.m_id);

                if (User.m_skins.Contains(skin) == false)
                {
                    User.m_purchaseCount += 1;
                    User.m_skins.Add(skin);
                    User.m_animationSkinUnlocked.Add(skin);
                    SaveUser();

                    NotificationSystem.Publish(new NewSkinEvent(SkinUnlockType.Pay, skin));

                    SceneSystem.Load("SceneGame");
                }
            }
        }

        public void HandleEvent(WatchAdEvent p_event)
        {
            User.m_adWatchCount += 1;
            SaveUser();
        }

        public void HandleEvent(ShareScoreEvent p_event)
        {
            User.m_shareCount += 1;
            SaveUser();
        }

        public void HandleEvent(ShareSkinEvent p_event)
        {
            User.m_shareCount += 1;
            SaveUser();
        }

        public void HandleEvent(PurchaseCurrencyEvent p_event)
        {

            SaveUser();
        }

        public void HandleEvent(GameOverEvent p_event)
        {
            if (p_event.m_displayForcedAd)
            {
                AdSystem.DisplayAdSkippableVideo();
            }

            User.m_gameCounter += 1;
            User.m_playTime += p_event.m_timer;

            // The event decides whether this is a best score; the value is not compared with the
            // stored one here.
            if (p_event.m_newBestScore == true)
            {
                _user.m_bestScore = p_event.m_score;
            }
            SaveUser();
        }

        public void HandleEvent(SkinSelectionEvent p_event)
        {
            SaveUser();
        }

        public void HandleEvent(BackgroundSelectionEvent p_event)
        {
            SaveUser();
        }

        public void HandleEvent(NewSkinEvent p_event)
        {
            SaveUser();
        }

        public void HandleEvent(NewBackgroundEvent p_event)
        {
            SaveUser();
        }

        public void HandleEvent(CurrencyUpdateEvent p_event)
        {
            // During a run, currency changes are not saved here but by later saves, such as the
            // one on game over.
            if (GameController.IsGameOver == true)
            {
                SaveUser();
            }
        }

        public void HandleEvent(MissionStackUpdateEvent p_event)
        {
            SaveUser();
        }

        public void HandleEvent(DisplayCollectionEvent p_event)
        {
            SaveUser();
        }

        public void HandleEvent(AudioMuteEvent p_event)
        {
            SaveUser();
        }
    }
}
