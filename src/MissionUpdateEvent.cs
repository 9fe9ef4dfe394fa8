using UnityEngine;

/// <summary>
/// Published each time ProgressMission changes the current mission's progression.
/// </summary>
public class MissionUpdateEvent
{
	public Mission m_mission;

	public MissionUpdateEvent(Mission p_mission)
	{
		m_mission = p_mission;
	}
}
