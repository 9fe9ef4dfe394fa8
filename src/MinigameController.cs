/*
 * Controls the menu entry to the minigame. It works out whether the minigame can be opened, writes
 * the localized price texts and shows or enables the button to match. The availability flag is
 * worked out again on Start, on every OnEnable and on each CurrencyUpdateEvent. OpenMinigame reads
 * the flag cached by the last refresh.
 */
using Obdevel;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;
using UnityEngine.UI;


public class MinigameController : MonoBehaviour
{

    public Text m_text;
    public GameObject m_button;
    public ButtonDisplay m_buttonDisplay;
    [FormerlySerializedAs("m_textFishing")]
    public Text m_textMinigame;
    [FormerlySerializedAs("m_priceFishing")]
    public Text m_priceMinigame;
    private bool _minigameAvailable;


    // Start is called before the first frame update
    void Start()
    {
        NotificationSystem.Subscribe(this);
        UpdateDisplay();
    }

    private void OnEnable()
    {
        UpdateDisplay();
    }

    public void HandleEvent(CurrencyUpdateEvent p_event)
    {
        UpdateDisplay();
    }

    public void OpenMinigame()
    {
        // Uses the flag from the last UpdateDisplay, so a currency change that sent no
        // CurrencyUpdateEvent is not seen here.
        if (_minigameAvailable)
        {
            SceneSystem.Load("SceneMinigame");
        }
    }

    public void UpdateDisplay()
    {
        // Available needs both a skin offered by MinigameSystem and enough currency. For example,
        // a price of 500 with 320 owned leaves the button hidden.
        _minigameAvailable = MinigameSystem.SkinAvailable() && Game.User.m_currency >= Game.Data.m_priceMinigame;
        if (m_text != null)
        {
            // Fills in the amount still missing: with a price of 500 and 320 owned, [X] becomes
            // 180.
            m_text.text = LanguageManager.GetStringForKey("minigame.next").Replace("[X]", (Game.Data.m_priceMinigame - Game.User.m_currency).ToString());
        }
        if (m_textMinigame != null)
        {
            m_textMinigame.text = LanguageManager.GetStringForKey("minigame.available").Replace("[X]", Game.Data.m_priceMinigame.ToString());
        }
        if (m_priceMinigame != null)
        {
            m_priceMinigame.text = Game.Data.m_priceMinigame.ToString();
        }
        if (m_button != null)
        {
            m_button.SetActive(_minigameAvailable);
        }
        if (m_buttonDisplay != null)
        {
            m_buttonDisplay.SetEnable(_minigameAvailable);
        }
    }

}
