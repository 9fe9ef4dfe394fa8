/*
 * Message published through NotificationSystem carrying the mission that has just failed.
 */
using UnityEngine;

public class MissionFailureEvent
{
	public Mission m_mission;

	public MissionFailureEvent(Mission p_mission)
	{
		m_mission = p_mission;
	}
}
