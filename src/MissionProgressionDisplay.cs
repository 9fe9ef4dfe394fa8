/*
 * Shows a short-lived progress popup and a countdown for the current mission. A mission update
 * plays a sound and opens the popup, and Update hides the popup once its timer runs out. A reset
 * while the mission is not yet won shows an InfoBar message, and game over hides the popup. Every
 * frame Update also decides whether the countdown is visible and rewrites its text only when the
 * whole-number value changes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class MissionProgressionDisplay : MonoBehaviour
{
	public Text m_text;
	public GameObject m_root;
	public Animator m_animator;
	
	private float _timer;
	
	public Text m_textTimer;
	public GameObject m_rootTimer;
	
	private int _lastTimer = -1;
	
	private void Start()
	{
		NotificationSystem.Subscribe(this);
		m_root.SetActive(false);
	}
	
	public void Display(int p_progress, int p_total)
	{
		if (m_animator != null)
			m_animator.CrossFade("Score Up", 0);
		
		// A reached goal keeps the popup up for 2 seconds and anything less keeps it for 3,
		// counted down in Update.
		if (p_progress >= p_total)
			_timer = 2;
		else
			_timer = 3;
		
		m_root.SetActive(true);
		m_text.text = p_progress + "/" + p_total;
	}
	
	public void HandleEvent(MissionUpdateEvent p_event)
	{
		AudioSystem.PlaySFX("MissionPoint");
		Display((int)p_event.m_mission.m_progression, p_event.m_mission.Data.m_goalValue);
	}
	
	public void HandleEvent(MissionResetEvent p_event)
	{
		if (Obdevel.Game.User.MissionCurrent != null && !Obdevel.Game.User.MissionCurrent.Success)
		{
			InfoBar.DisplayMission(4);
		}
	}
	
	public void HandleEvent(GameOverEvent p_event)
	{
		m_root.SetActive(false);
	}
	
	private void Update()
	{
		if (_timer > 0)
		{
			_timer -= Time.deltaTime;
			
			if (_timer <= 0)
				m_root.SetActive(false);
		}
		
		Mission mission = Obdevel.Game.User.MissionCurrent;
		m_rootTimer.SetActive(mission != null && !mission.Finished && GameController.Started && !GameController.IsGameOver && (mission.Data.m_type == MissionType.SessionWithTimer || ((mission.Data.m_goal == MissionGoal.Play && mission.m_progression > 0))));
		
		if (mission != null && !mission.Finished && GameController.Started)
		{
			// Timed missions show the seconds left, so m_timer 60 and CurrentTime 12.7 give 48.
			// Play missions show 1 + goal − progression, truncated, so 30 and 12.4 give 18.
			int display = 0;
			if (mission.Data.m_type == MissionType.SessionWithTimer)
				display = mission.Data.m_timer - (int)GameController.CurrentTime;
			else
				display = (int)(1 + mission.Data.m_goalValue - mission.m_progression);
			
			if (_lastTimer != display)
			{
				m_textTimer.text = string.Format ("{0:##0}s", display);
				_lastTimer = display;
			}
		}
	}
}
