/*
 * Shows the current-mission panel while a mission is active, and otherwise the next-mission panel
 * while its cooldown has time left. Refreshes at start and on stack updates.
 */
using Obdevel;
using UnityEngine;

public class PauseDisplay : MonoBehaviour
{
	public GameObject m_missionCurrent;
	public GameObject m_missionNext;

	private void Start()
	{
		NotificationSystem.Subscribe(this);
		UpdateDisplay();
	}
	
	public void HandleEvent(MissionStackUpdateEvent p_event)
	{
		UpdateDisplay();
	}
	
	private void UpdateDisplay()
	{
		if (m_missionCurrent != null)
			m_missionCurrent.SetActive(Game.User.MissionCurrent != null);
		
		if (m_missionNext != null)
			m_missionNext.SetActive(Game.User.MissionCurrent == null && MissionSystem.RemainingTime > 0);
	}
}
