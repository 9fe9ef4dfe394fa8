/*
 * Runs one round of the game. Awake registers the static instance and picks a skin, and StartGame
 * resets the round and starts a four-second intro. Update then spawns waves of falling items,
 * counts elapsed real time and decays the combo. Split, collect and kill notifications arrive
 * through NotificationSystem and drive score, currency and the death sequence, which ends in
 * GameOver publishing the round's results. Other classes read the round through static properties
 * that fall back to neutral values when no controller exists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and read by every static property, so the most recently woken controller wins.
    /// </summary>
    private static GameController Instance;
    public AnimationCurve m_curve;
    public float m_maxSpeedTime;
    public SkinDisplay m_playerSkin;
    public GameObject m_player;
    public GameObject m_armLeft;
    public List<GameObject> m_items;
    public GameObject m_bomb;
    public GameObject m_goldCoin;
    public GameObject m_feedbackDeath;
    public GameObject m_flashDeath;
    /// <summary>
    /// Seconds between item waves; the first wave comes one second after StartGame.
    /// </summary>
    public float m_itemCooldown = 3f;
    /// <summary>
    /// Window in seconds during which another non-player split keeps Combo growing.
    /// </summary>
    private float _comboCooldown;
    /// <summary>
    /// Truncated to a whole item count per wave; each item takes a distinct one of five columns, so
    /// it must stay at five or below.
    /// </summary>
    public float m_nbItem;
    public Transform m_wallLeft;
    public Transform m_wallRight;
    public Animation m_timeline;
    public Image m_tuto;
    private float _itemCooldown;
    public GameObject m_gameOver;
    /// <summary>
    /// Intro countdown in seconds; when it crosses zero Update publishes StartGameEvent(false).
    /// </summary>
    private float _delayStart;
    private float _currentTime;
    private int _score;
    private bool _resuming;
    private bool _paused;
    private bool _gameOver;
    private bool _bestScore;
    private SkinSetting _currentSkin;
    private int _currencyEarned;
    private int _currencyAtStart;
    private int _itemCount;
    /// <summary>
    /// Frames counted while the round runs; GameOver divides it by elapsed time to pick the target
    /// frame rate.
    /// </summary>
    private static int _frameCount;
    /// <summary>
    /// Decided in GameOver and exposed through DisplayForcedAd for the game-over screen.
    /// </summary>
    public bool _displayForcedAd;

    public static int ComboPlayer
    {
        get;

        set;
    }

    public static int Combo
    {
        get;

        set;
    }

    public static bool Started
    {
        get;

        set;
    }

    public static int PreviousBestScore
    {
        get;

        set;
    }

    public static bool DisplayForcedAd
    {
        get
        {
            if (Instance != null)
            {
                return Instance._displayForcedAd;
            }

            return false;
        }
    }

    public static SkinSetting Skin
    {
        get
        {
            if (Instance != null)
            {
                return Instance._currentSkin;
            }

            return null;
        }
    }

    public static int Score
    {
        get
        {
            if (Instance == null)
            {
                return 0;
            }

            return Instance._score;
        }
    }

    public static int CurrencyEarned
    {
        get
        {
            if (Instance == null)
            {
                return 0;
            }

            return Instance._currencyEarned;
        }
    }

    public static bool IsResuming
    {
        get
        {
            if (Instance == null)
            {
                return false;
            }

            return Instance._resuming;
        }

        set
        {
            if (Instance != null)
            {
                Instance._resuming = value;
            }
        }
    }

    public static bool IsPaused
    {
        get
        {
            if (Instance == null)
            {
                return false;
            }

            return Instance._paused;
        }

        set
        {
            if (Instance != null)
            {
                Instance._paused = value;
            }
        }
    }

    public static bool IsBestScore
    {
        get
        {
            if (Instance == null)
            {
                return false;
            }

            return Instance._bestScore;
        }
    }

    public static float CurrentTime
    {
        get
        {
            if (Instance == null)
            {
                return 0;
            }

            return Instance._currentTime;
        }
    }

    /// <summary>
    /// With no controller the game counts as over, so callers stop acting.
    /// </summary>
    public static bool IsGameOver
    {
        get
        {
            if (Instance == null)
            {
                return true;
            }

            return Instance._gameOver;
        }
    }

    public static int ItemCount
    {
        get
        {
            if (Instance == null)
            {
                return 0;
            }

            return Instance._itemCount;
        }
    }

    /// <summary>
    /// Speed factor is 0 while paused; otherwise it samples the curve at elapsed time over
    /// m_maxSpeedTime. For example, 30 s with m_maxSpeedTime 60 samples the curve at 0.5.
    /// </summary>
    public static float SpeedCoef
    {
        get
        {
            if (Instance == null)
            {
                return 1f;
            }

            if (Instance._paused)
            {
                return 0f;
            }

            return Instance.m_curve.Evaluate(Instance._currentTime / Instance.m_maxSpeedTime);
        }
    }

    private void Awake()
    {
        // Restores normal speed for the new scene, since Update divides frame time by timeScale.
        Time.timeScale = 1f;
        Started = false;
        Instance = this;
        NotificationSystem.Subscribe(this);
        _frameCount = 0;
        _currentSkin = Obdevel.Game.User.SkinSelected;
        if (_currentSkin == null)
        {
            // Falls back to a random skin when the user has none selected.
            _currentSkin = RandomSkin.GetRandom(false, false);
        }
    }

    private void AdjustWalls()
    {
        // Walls go to plus and minus the half-width of the main camera's view, which treats the
        // view as centred on x 0.
        Bounds l_bounds = Camera.main.OrthographicBounds();

        Vector3 l_wallPos = m_wallLeft.position;
        l_wallPos.x = -l_bounds.extents.x;
        m_wallLeft.position = l_wallPos;

        l_wallPos = m_wallRight.position;
        l_wallPos.x = l_bounds.extents.x;
        m_wallRight.position = l_wallPos;
    }

    private void Start()
    {
        // Runs in Start so the skin chosen in Awake is ready to apply below.
        AdjustWalls();

        if (m_playerSkin != null)
        {
            m_playerSkin.SetSkin(_currentSkin);
        }
    }

    public static void StartGame()
    {
        // The Started check stops a second call from resetting a round in progress.
        if (Instance != null && !Started)
        {
            AudioSystem.PlayMusic("MusicGame");
            Instance.m_timeline.Play();
            Instance._itemCooldown = 1f;
            Instance._delayStart = 4f;
            Started = true;
            // Captured before the round so the game-over screen can tell a first-ever best from a
            // beaten one.
            PreviousBestScore = Obdevel.Game.User.m_bestScore;
            ComboPlayer = 0;
            Combo = 0;
            Instance._bestScore = false;
            Instance._itemCount = 0;
            Instance._score = 0;
            Instance._currentTime = 0f;
            Instance._gameOver = false;
            Instance._paused = false;
            // This round's earned currency is measured against this snapshot.
            Instance._currencyAtStart = Obdevel.Game.User.m_currency;
            NotificationSystem.Publish(new StartGameEvent(true));
        }
    }

    public void GenerateItem()
    {
        // Each spawned item removes its column, so one wave never puts two items in the same
        // column.
        List<float> columns = new List<float>
        {
            -6f,
            -3f,
            0f,
            3f,
            6f
        };
        int nbItem = (int)m_nbItem;
        // One more prefab unlocks every 30 whole seconds, capped at the list size. At 65 s, 65/30
        // is 2, so maxIndex is 3 and indexes 0 to 2 can spawn.
        int maxIndex = 1 + Mathf.Min(m_items.Count - 1, (int)CurrentTime / 30);
        for (int i = 0; i < nbItem; i++)
        {
            float posX = columns[UnityEngine.Random.Range(0, columns.Count)];
            columns.Remove(posX);
            Vector3 position = new Vector3(posX, UnityEngine.Random.Range(18f, 21f), 0f);
            int index = UnityEngine.Random.Range(0, maxIndex);
            GameObject prefab = m_items[index];
            // After 15 s, each item has a 5 in 100 chance to become a bomb instead.
            if (CurrentTime > 15f && UnityEngine.Random.Range(0, 100) < 5)
            {
                prefab = m_bomb;
            }
            GameObject item = Instantiate(prefab, position, Quaternion.identity);
            RandomForce randomForce = item.GetComponent<RandomForce>();
            if (randomForce != null)
            {
                randomForce.enabled = true;
            }
        }
    }

    /// <summary>
    /// Player splits build ComboPlayer for the whole round; other splits build Combo, which Update
    /// clears after 0.2 s without another.
    /// </summary>
    public void HandleEvent(SplitEvent p_event)
    {
        if (p_event.m_player)
        {
            ++ComboPlayer;
        }
        else
        {
            ++Combo;
            _comboCooldown = 0.2f;
        }
        // Each split scores both combos, e.g. Combo 2 and ComboPlayer 1 add 3 points.
        _score += Combo + ComboPlayer;
        NotificationSystem.Publish(new ScoreUpdateEvent(Score > Obdevel.Game.User.m_bestScore));
        // About one split in ten drops a gold coin where it happened.
        if (UnityEngine.Random.Range(0f, 100f) < 10f)
        {
            Instantiate(m_goldCoin, p_event.m_pos, Quaternion.identity);
        }
    }

    /// <summary>
    /// Setting _gameOver before GameOver makes repeated calls do nothing.
    /// </summary>
    public static void EndGame()
    {
        if (Instance != null && Started && !Instance._gameOver)
        {
            Instance._gameOver = true;
            Instance.GameOver();
        }
    }

    public void Resume()
    {
        PauseMenu.DisablePause();
    }

    public void HandleEvent(MissionSuccessEvent p_event)
    {
        InfoBar.DisplayMessage(p_event.m_mission.Description, InfoIcon.Success);
    }

    public void HandleEvent(MissionFailureEvent p_event)
    {
        InfoBar.DisplayMessage(p_event.m_mission.Description, InfoIcon.Fail);
    }

    public void HandleEvent(CollectEvent p_event)
    {
        AudioSystem.PlaySFX("Currency");
        // Adds one unit and publishes CurrencyUpdateEvent, which this class also handles to
        // refresh the round's earnings.
        Obdevel.Game.User.AddCurrency(1);
        NotificationSystem.Publish(new CurrencyUpdateEvent());
    }

    public void HandleEvent(CurrencyUpdateEvent p_event)
    {
        _currencyEarned = Obdevel.Game.User.m_currency - _currencyAtStart;
    }

    private void GameOver()
    {
        // Average frames per second over the round: above 45 targets 60, otherwise 30.
        if (_frameCount / _currentTime > 45f)
        {
            Application.targetFrameRate = 60;
        }
        else
        {
            Application.targetFrameRate = 30;
        }
        // Compared with the stored best score as it stands when the round ends.
        _bestScore = Score > Obdevel.Game.User.m_bestScore;
        Destroy(m_player);
        // Every game over raises the forced-ad count. The ad shows only for users with no
        // purchases, once the count reaches four and a skippable video is ready. m_forcedAdCounter
        // then drives the game-over screen's offer.
        Obdevel.Game.User.m_forcedAd++;
        if (Obdevel.Game.User.m_purchaseCount == 0 && Obdevel.Game.User.m_forcedAd >= 4 && AdSystem.IsReadySkippableVideo())
        {
            _displayForcedAd = true;
            Obdevel.Game.User.m_forcedAdCounter++;
        }
        Instantiate(m_gameOver);
        NotificationSystem.Publish(new GameOverEvent(_score, _bestScore, _currencyEarned, _itemCount, _currentTime, _displayForcedAd));
    }

    private void Update()
    {
        // The intro countdown runs even while paused.
        if (_delayStart > 0f)
        {
            _delayStart -= Time.deltaTime;
            if (_delayStart <= 0f)
            {
                NotificationSystem.Publish(new StartGameEvent(false));
            }
        }
        // Spawning, timing and combo decay run only during an active, unpaused round.
        if (!IsPaused && !IsResuming && Started && !IsGameOver)
        {
            // No waves spawn while the Gold bonus is active, and the cooldown is held.
            if (_itemCooldown <= 0f && BonusController.CurrentBonus != BonusType.Gold)
            {
                GenerateItem();
                _itemCooldown = m_itemCooldown;
            }
            else
            {
                // Dividing by timeScale turns scaled frame time back into real time, so slow
                // motion does not stretch wave spacing or the round clock.
                _itemCooldown -= Time.deltaTime / Time.timeScale;
            }
            if (m_tuto.gameObject.activeSelf)
            {
                Color color = m_tuto.color;
                // The tutorial fades out over about one second of scaled time, then hides.
                color.a -= Time.deltaTime;
                m_tuto.color = color;
                if (color.a <= 0f)
                {
                    m_tuto.gameObject.SetActive(false);
                }
            }
            _currentTime += Time.deltaTime / Time.timeScale;
            _frameCount++;
            if (_comboCooldown > 0f)
            {
                _comboCooldown -= Time.deltaTime / Time.timeScale;
            }
            if (_comboCooldown <= 0f)
            {
                Combo = 0;
            }
        }
    }

    /// <summary>
    /// Ignored once the round is over or while the player is invincible.
    /// </summary>
    public void HandleEvent(KillEvent p_event)
    {
        if (!_gameOver && !PlayerController.Invincibility)
        {
            AudioSystem.StopMusic();
            _paused = true;
            Destroy(m_armLeft);
            Obdevel.Game.User.m_deadCount++;
            Instantiate(m_feedbackDeath, p_event.m_contact, Quaternion.identity);
            m_flashDeath.SetActive(true);
            NotificationSystem.Publish(new PauseEvent(PauseState.Pause));
            NotificationSystem.Publish(new DeathEvent(p_event.m_contact));
            Background.RandomBackground();
            // Set here directly, so a later EndGame call cannot trigger a second GameOver.
            _gameOver = true;
            // The freeze lasts half a second and results appear at two seconds; Invoke looks both
            // methods up by name.
            Invoke("ResumeFreeze", 0.5f);
            Invoke("GameOver", 2f);
        }
    }

    private void ResumeFreeze()
    {
        m_flashDeath.SetActive(false);
        _paused = false;
        NotificationSystem.Publish(new PauseEvent(PauseState.Game));
    }

    /// <summary>
    /// Game restores the level timeline to speed 1 and replays it; any other state freezes it at
    /// speed 0.
    /// </summary>
    public void HandleEvent(PauseEvent p_event)
    {
        if (p_event.m_state == PauseState.Game)
        {
            m_timeline["Level"].speed = 1f;
            m_timeline.Play();
            return;
        }
        m_timeline["Level"].speed = 0f;
    }
}
