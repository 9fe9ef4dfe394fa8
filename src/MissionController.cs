/*
 * Drives the mission screen. UpdateDisplay shows either the offer of a new mission or the current
 * one with its claim and replace buttons. Claim pays out a finished mission behind a popup, and
 * Replace swaps the mission after a completed ad video. StartAnimation plays the reward animation,
 * then uses Invoke to publish the currency update after 1.5 s and reveal the buttons after 2.5 s.
 * Incoming WatchAdEvent and MissionStackUpdateEvent refresh the display, and a watched
 * double-reward ad replays the animation.
 */
using UnityEngine;
using Obdevel;

public class MissionController : MonoBehaviour
{
	public GameObject	m_rootCurrent	= null;
	public GameObject	m_rootNew		= null;
	public GameObject	m_buttonReplace	= null;
	public GameObject	m_buttonClaim	= null;
	public GameObject 	m_buttonNew		= null;
	public GameObject	m_popup			= null;
	public MissionDataDisplay m_missionDisplay = null;
	public Animation	m_animation		= null;
	public GameObject	m_buttonContinue = null;
	public GameObject	m_buttonDoubleReward = null;
	public GameObject	m_buttonRoot		= null;
	public GameObject	m_next				= null;
	public GenerateItem	m_rewardFX			= null;
	public GameObject	m_nextMinigame		= null;
	public GameObject	m_nextTimer			= null;
	
	private bool		_doubleRewardUsed	= false;
	private bool		_replaceUsed		= false;
	private bool		_claimUsed			= false;
	private bool		_init				= false;

	void Start()
	{
		NotificationSystem.Subscribe (this);
		UpdateDisplay ();
		StartAnimation ();
	}
	private void EnableButtons()
	{
		// Once the double-reward ad has been watched, its button stays hidden on this screen.
		bool readyAdVideo = _doubleRewardUsed == false && AdSystem.IsReadyAdVideo ();
		bool enableNext = MissionSystem.RemainingTime > 0;

		if (m_buttonContinue != null) {
			m_buttonContinue.SetActive (true);
		}
		if (m_buttonRoot != null) {
			m_buttonRoot.SetActive (enableNext || readyAdVideo);
		}
		if (m_next != null) {
			m_next.SetActive (enableNext);
		}
		if (m_buttonDoubleReward != null) {
			m_buttonDoubleReward.SetActive ( readyAdVideo );
			if (m_buttonDoubleReward.activeInHierarchy) {
				NotificationSystem.Publish (new DisplayAdEvent (AdType.DoubleReward, MissionSystem.LastReward, 0));
			}
		}

		if (m_nextMinigame != null) {
			// miss is how many coins the user lacks for a minigame. For example, a price of 500
			// and currency of 450 give 50, which is within 1 to 100, so the next-minigame button
			// can show.
			int miss = Game.Data.m_priceMinigame - Game.User.m_currency;
			const int maxValue = 100;

			m_nextMinigame.SetActive (m_buttonDoubleReward!= null && m_buttonDoubleReward.activeInHierarchy && MinigameSystem.SkinAvailable() && miss > 0 && miss <= maxValue);
		}
		if (m_nextTimer != null) {
			// The timer shows instead of the next-minigame button, and only while MissionSystem
			// reports time left.
			m_nextTimer.SetActive (m_nextMinigame.activeInHierarchy == false && MissionSystem.RemainingTime > 0);
		}
	}

	private void StartAnimation()
	{
		if (m_animation != null) {
			m_animation.Play ();
			if (m_rewardFX != null) {
				m_rewardFX.Generate ();
			}
			AudioSystem.PlaySFX ("Reward");

			if (m_buttonContinue != null) {
				m_buttonContinue.SetActive (false);
			}
			if (m_buttonRoot != null) {
				m_buttonRoot.SetActive (false);
			}
		
			// Invoke finds these methods by name, so renaming SendNotification or EnableButtons
			// breaks the delayed calls.
			Invoke ("SendNotification", 1.5f);
			Invoke ("EnableButtons", 2.5f);
		}
	}
	public void SendNotification()
	{
		NotificationSystem.Publish (new CurrencyUpdateEvent ());
	}
	public void UpdateDisplay()
	{
		bool readyAdVideo = AdSystem.IsReadyAdVideo ();

		if (m_rootNew != null) {
			m_rootNew.SetActive ((Game.User.MissionCurrent == null) && MissionSystem.RemainingTime > 0);
		}
		if (m_buttonNew != null) {
			m_buttonNew.SetActive (readyAdVideo);
		}
		if (m_rootCurrent != null) {
			m_rootCurrent.SetActive ((Game.User.MissionCurrent != null));
		}
		if (Game.User.MissionCurrent != null) {
			Mission mission = Game.User.MissionCurrent;

			if (m_missionDisplay != null) {
				m_missionDisplay.SetMission (mission);
			}
			if (m_buttonClaim != null) {
				m_buttonClaim.SetActive ((mission.Success == true));
			}
			if (m_buttonReplace != null) {
				// Replacing needs an unfinished mission, a ready ad, no replace used yet on this
				// screen, and m_gameCount above 1.
				m_buttonReplace.SetActive (mission.Success == false && _replaceUsed == false && readyAdVideo && mission.m_gameCount > 1);
			}
		}

		// _init makes the ad-offer event fire at most once per controller, and only when both ad
		// buttons are wired.
		if (_init == false && isActiveAndEnabled && readyAdVideo && 
			m_buttonNew != null && m_buttonReplace != null) {

			if (Game.User.MissionCurrent == null) {
				_init = true;
				NotificationSystem.Publish (new DisplayAdEvent (AdType.NewMission, 0, 0));
			} 
			else if (Game.User.MissionCurrent.Success == false) {
				_init = true;
				NotificationSystem.Publish (new DisplayAdEvent (AdType.ReplaceMission, 0, 0));
			}
		}
	}

	public void HandleEvent(WatchAdEvent p_event)
	{
		if (p_event.m_type == AdType.NewMission) {
			UpdateDisplay ();
		}
		if (p_event.m_type == AdType.DoubleReward) {
			_doubleRewardUsed = true;
			StartAnimation ();
		}
	}
	public void HandleEvent(MissionStackUpdateEvent p_event)
	{
		UpdateDisplay ();
	}

	public void Replace()
	{
		AdSystem.DisplayAdVideo (this);
	}
	public void HandleEvent(VideoAdCompleteEvent p_event)
	{
		// The sender check ignores completions of ads started by other objects.
		if (p_event.m_sender == this && p_event.m_complete) {
			_replaceUsed = true;
			MissionSystem.Replace ();
			NotificationSystem.Publish (new WatchAdEvent(AdType.ReplaceMission, 0, 0));
		}
	}
	public void Claim()
	{
		if (Game.User.MissionCurrent != null) {
			Mission mission = Game.User.MissionCurrent;
			if (mission.Success) {
				_claimUsed = true;
				BlurSystem.BlurScreen (BlurMode.Normal);
				NotificationSystem.Publish (new PopupDisplayEvent ());
	
				GameObject display = GameObject.Instantiate (m_popup);
				CurrencyDisplay currency = display.GetComponent<CurrencyDisplay> ();
				// Filled before MissionSystem.Claim is called, so the popup shows the balance as
				// read beforehand.
				currency.m_text.text = Utils.FormatNumber(Game.User.m_currency);

				MissionSystem.Claim (mission);
				NotificationSystem.Publish (new MissionStackUpdateEvent ());

				MissionDataDisplay data = display.GetComponent<MissionDataDisplay> ();
				data.SetMission (mission);
			}
		}
	}
}
