/*
 * Message carrying the pause state that PauseMenu has just entered.
 */
using UnityEngine;

public class PauseEvent
{
	public PauseState m_state;

	public PauseEvent(PauseState p_state)
	{
		m_state = p_state;
	}
}
