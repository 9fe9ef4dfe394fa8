/*
 * Lists the current mission under m_root, plus the next-mission countdown when no mission is
 * active. Each subscribed mission event destroys every spawned entry and rebuilds the list from
 * Game.User, so nothing is kept between updates apart from the spawned objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Obdevel;

public class MissionStackDisplay : MonoBehaviour 
{
	public GameObject m_prefabMission;
	public GameObject m_prefabNextMissionTimer;
	
	public Transform m_root;
	public Text m_title;
	public bool m_disableTitleHide;
	private List<GameObject> _stack;
	private List<MissionDataDisplay> _missions;
	private int _index;
	
	private void Awake()
	{
		NotificationSystem.Subscribe(this);
		_missions = new List<MissionDataDisplay>();
		_stack = new List<GameObject>();
	}
	
	private void Start()
	{
		UpdateDisplay();
	}
	
	public void HandleEvent(MissionSuccessEvent p_event)
	{
		UpdateDisplay();
	}
	
	public void HandleEvent(MissionStackUpdateEvent p_event)
	{
		UpdateDisplay();
	}
	
	public void HandleEvent(MissionUpdateEvent p_event)
	{
		UpdateDisplay();
	}
	
	private void UpdateDisplay()
	{
		for (int i = 0; i < _stack.Count; i++)
		{
			Destroy(_stack[i]);
		}
		_stack.Clear();
		_missions.Clear();
		
		Mission mission = Game.User.MissionCurrent;
		// One mission entry is always created, even when MissionCurrent is null, and that null is
		// passed on to SetMission.
		GameObject display = Instantiate(m_prefabMission, Vector3.zero, Quaternion.identity, m_root);
		MissionDataDisplay missionDataDisplay = display.GetComponent<MissionDataDisplay>();
		missionDataDisplay.SetMission(mission);
		_missions.Add(missionDataDisplay);
		_stack.Add(display);
		
		if (m_title != null)
		{
			m_title.gameObject.SetActive(m_disableTitleHide || _stack.Count > 0);
			m_title.text = LanguageManager.GetStringForKey("title.mission");
		}
		
		// A positive m_nextMissionTimestamp means a cooldown is running, while MissionSystem
		// stores -1 for none. The timer entry is added only while no mission is active.
		if (Game.User.m_nextMissionTimestamp > 0 && m_prefabNextMissionTimer != null)
		{
			if (Game.User.MissionCurrent == null)
			{
				GameObject timer = Instantiate(m_prefabNextMissionTimer, Vector3.zero, Quaternion.identity, m_root);
				_stack.Add(timer);
			}
		}
	}
}
