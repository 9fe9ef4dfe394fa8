/*
 * Shows the time left until the next mission, recomputed every frame from m_nextMissionTimestamp,
 * and lets the player skip the wait by watching a video ad.
 */
using UnityEngine;
using UnityEngine.UI;
using Obdevel;

public class NextMissionTimer : MonoBehaviour
{
	public Text m_text;
	
	private void Start()
	{
		NotificationSystem.Subscribe(this);
		UpdateDisplay();
	}
	
	private void UpdateDisplay()
	{
		int currentTimestamp = Utils.Timestamp();
		int remainingTime = Game.User.m_nextMissionTimestamp - currentTimestamp;
		
		if (m_text != null)
		{
			m_text.text = LanguageManager.GetStringForKey("mission.next").Replace("[T]", Obdevel.Utils.FormatTime(remainingTime));
		}
	}
	
	private void Update()
	{
		UpdateDisplay();
	}
	
	public void WatchAd()
	{
		AdSystem.DisplayAdVideo(this);
	}
	
	public void HandleEvent(VideoAdCompleteEvent p_event)
	{
		if (p_event.m_sender == this && p_event.m_complete)
        {
            // Setting the deadline to now makes MissionSystem.Update treat the cooldown as
            // expired. Only a completed video sent by this component does this.
            Game.User.m_nextMissionTimestamp = Utils.Timestamp();
            NotificationSystem.Publish(new MissionStackUpdateEvent());
            NotificationSystem.Publish(new WatchAdEvent(AdType.NewMission, 0, 0));
        }
	}
}
