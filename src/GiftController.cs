/*
 * Runs the gift panel. Every frame it uses the gift system's remaining time to show or hide the
 * countdown text and the claim and next objects. On Claim it spawns the reward popup and claims
 * the gift. Start subscribes to notifications and plays the reward animation. The animation hides
 * the buttons, publishes a currency update after 1.5 seconds and turns the buttons back on after
 * 2.5 seconds. A double-reward ad event sets a flag and replays the same animation, so the
 * double-reward button stays hidden afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftController : MonoBehaviour {

	public Text m_text;
	public GameObject m_claim;
	public GameObject m_next;
	public GameObject m_reminder;
	public GameObject m_popup;
	public Animation m_animation;
	public GameObject m_buttonRoot;
	public GameObject m_buttonContinue;
	public GameObject m_buttonDoubleReward;
	public GameObject m_reward;
	public GenerateItem m_rewardFX;
	public GameObject m_nextMinigame;
	public GameObject m_nextTimer;

	/// <summary>
	/// Set once a double-reward ad has been watched and never cleared in this component, so each
	/// instance offers the double reward at most once.
	/// </summary>
	bool _doubleRewardUsed = false;
	
	// Use this for initialization
	void Start () {
		NotificationSystem.Subscribe(this);
		UpdateDisplay();

		StartAnimation();
	}

	void StartAnimation()
	{
		if (m_animation != null)
		{
			m_animation.Play();
			if (m_rewardFX != null)
				m_rewardFX.Generate();
			AudioSystem.PlaySFX("Reward");

			if (m_buttonContinue != null)
				m_buttonContinue.SetActive(false);
			if (m_buttonRoot != null)
				m_buttonRoot.SetActive(false);
			
			// Invoke calls these methods by name, so renaming either method silently stops the
			// delayed calls.
			Invoke("SendNotification", 1.5f);
			Invoke("EnableButtons", 2.5f);
		}
	}

	public void HandleEvent(WatchAdEvent p_event)
	{
		if (p_event.m_type == AdType.DoubleReward)
		{
			_doubleRewardUsed = true;
			StartAnimation();
		}
	}

	public void SendNotification()
	{
		NotificationSystem.Publish(new CurrencyUpdateEvent());
	}

	void EnableButtons()
	{
		if (m_buttonContinue != null)
			m_buttonContinue.SetActive(true);
		if (m_buttonRoot != null)
			m_buttonRoot.SetActive(true);
		if (m_buttonDoubleReward != null)
		{
			// The double-reward offer needs the flag unused, an ad video ready and a game counter
			// above 1. When the offer is shown, an ad display event is published with the last
			// claimed reward.
			m_buttonDoubleReward.SetActive(!_doubleRewardUsed && AdSystem.IsReadyAdVideo() && Obdevel.Game.User.m_gameCounter > 1);
			if (m_buttonDoubleReward.activeInHierarchy)
				NotificationSystem.Publish(new DisplayAdEvent(AdType.DoubleReward, GiftSystem.LastReward, 1));
		}
		if (m_nextMinigame != null)
		{
			// Example: a price of 500 and a currency of 420 leave 80, which is inside the 1 to 100
			// window that shows the next-minigame hint. The hint also needs the double-reward
			// button visible and a skin available.
			int amountLeft = Obdevel.Game.Data.m_priceMinigame - Obdevel.Game.User.m_currency;
			m_nextMinigame.SetActive(m_buttonDoubleReward != null && m_buttonDoubleReward.activeInHierarchy && MinigameSystem.SkinAvailable() && amountLeft > 0 && amountLeft <= 100);
		}
		if (m_nextTimer != null)
			m_nextTimer.SetActive((m_nextMinigame == null || !m_nextMinigame.activeInHierarchy) && GiftSystem.RemainingTime > 0);
	}

	public void UpdateDisplay()
	{
		int remainingTime = GiftSystem.RemainingTime;
		if (m_text != null)
		{
			m_text.gameObject.SetActive(remainingTime > 0);
			m_text.text = LanguageManager.GetStringForKey("gift.next").Replace("[T]", Obdevel.Utils.FormatTime(remainingTime));
		}
		if (m_claim != null)
			m_claim.SetActive(remainingTime <= 0);
		if (m_next != null)
			m_next.SetActive(remainingTime > 0);
		if (m_reminder != null)
			m_reminder.SetActive(false);
	}

	// Update is called once per frame
	void Update () {
		UpdateDisplay();
	}

	public void Claim()
	{
		int remainingTime = GiftSystem.RemainingTime;
		// Does nothing before the timer runs out. The popup's currency text is filled before
		// GiftSystem.Claim adds the reward, so it shows the balance from before the claim.
		if (remainingTime <= 0)
		{
			BlurSystem.BlurScreen(BlurMode.Normal);
			NotificationSystem.Publish(new PopupDisplayEvent());
			GameObject popup = GameObject.Instantiate(m_popup);
			CurrencyDisplay popupCurrency = popup.GetComponent<CurrencyDisplay>();
			popupCurrency.m_text.text = Obdevel.Utils.FormatNumber(Obdevel.Game.User.m_currency);
			int reward = GiftSystem.Claim();
			RewardDisplay popupReward = popup.GetComponent<RewardDisplay>();
			popupReward.SetReward(reward);
			NotificationSystem.Publish(new ClaimGiftEvent());
		}
	}

	public void RegisterPush()
	{
		NotificationSystem.Publish(new ReminderGiftEvent());
		Obdevel.Game.User.m_localNotificationReminderAsked = true;
		UpdateDisplay();
		LocalNotificationSystem.RegisterPush();
	}
}
