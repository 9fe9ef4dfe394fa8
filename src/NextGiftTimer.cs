/*
 * Refreshes a countdown label every frame with the time left until the next gift, placed into the
 * [T] placeholder of the "gift.next" string.
 */
using UnityEngine;
using UnityEngine.UI;

public class NextGiftTimer : MonoBehaviour {

	public Text m_text;

	// Use this for initialization
	void Start () {
		NotificationSystem.Subscribe(this);
	    UpdateDisplay();
	}

	void UpdateDisplay()
	{
		int timeStamp = Obdevel.Utils.Timestamp();
        // Gives the same value as GiftSystem.RemainingTime, and goes negative once the gift is
        // available.
        int remainingTime = Obdevel.Game.User.m_nextGiftTimestamp - timeStamp;
		if (m_text != null)
		m_text.text = LanguageManager.GetStringForKey("gift.next").Replace("[T]", Obdevel.Utils.FormatTime(remainingTime));
	}
	
	// Update is called once per frame
	void Update () {
		UpdateDisplay();
	}
}
