/*
 * Message carrying the mission that has just reached its goal value.
 */
using UnityEngine;

public class MissionSuccessEvent
{
	public Mission m_mission;

	public MissionSuccessEvent(Mission p_mission)
	{
		m_mission = p_mission;
	}
}
