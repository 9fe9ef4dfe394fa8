/*
 * Keeps the player's current mission, refills the stack it is drawn from and moves its progress.
 * Gameplay events (collect, score, split) and Update raise m_progression, and CheckMissionSuccess
 * marks success once it reaches m_goalValue. Claim pays the reward and clears the mission, and
 * RefreshMission then starts a cooldown in m_nextMissionTimestamp. When that time passes,
 * NextMissionTimerExpired draws the next mission through NewMission. Events reach only the first
 * instance that awoke.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Obdevel;
using System.Linq;
using System.Xml.Serialization;

public class MissionSystem : MonoBehaviour
{
	private static MissionSystem Instance;

	/// <summary>
	/// Difficulty for each slot of a refilled stack, indexed by how many missions the stack already
	/// holds: five easy, two medium and one hard.
	/// </summary>
	private static int[] missionNormalTemplate = new int[] { 1, 1, 1, 1, 1, 2, 2, 3 };

	public static int Timer
	{
		get
		{
			int result = 0;
			// Until more than two missions have succeeded the cooldown is 0, so the next mission
			// follows at once. After that it is three times Utils.HOUR.
			if (Game.User.m_missionCount > 2)
				result = 3 * Utils.HOUR;
			
			return result;
		}
	}
	
	public static int RemainingTime
	{
		get
		{
			int currentTimestamp = Utils.Timestamp();
	        return Game.User.m_nextMissionTimestamp - currentTimestamp;
		}
	}
	
	public static int LastReward;
	
	private void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
			NotificationSystem.Subscribe(this);
		}
	}
	
	public static void NewMissionStack()
	{
		// Early players get three fixed missions in this order. Any that is not found or is
		// already stacked gets skipped, and NewMission takes them from the front.
		if (Game.User.m_missionCount < 3)
		{
			MissionData data = Game.Data.m_missions.Find(m => m.m_name == "Mission 13");
			if (data != null && !Game.User.m_missionStack.Contains(data))
				Game.User.m_missionStack.Add(data);
			data = Game.Data.m_missions.Find(m => m.m_name == "Mission 07");
			if (data != null && !Game.User.m_missionStack.Contains(data))
				Game.User.m_missionStack.Add(data);
			data = Game.Data.m_missions.Find(m => m.m_name == "Mission 01");
			if (data != null && !Game.User.m_missionStack.Contains(data))
				Game.User.m_missionStack.Add(data);
		}
		else
		{
			List<MissionData> missionsEasy = Game.Data.m_missions.FindAll(m => m.m_difficulty == 1);
			List<MissionData> missionsMedium = Game.Data.m_missions.FindAll(m => m.m_difficulty == 2);
			List<MissionData> missionsHard = Game.Data.m_missions.FindAll(m => m.m_difficulty == 3);
			
			// Each pass fills the slot whose index equals the current stack size. A duplicate pick
			// is not added, so the same slot is drawn again.
			while (Game.User.m_missionStack.Count < missionNormalTemplate.Length)
			{
				MissionData data = null;
				
				if (missionNormalTemplate[Game.User.m_missionStack.Count] == 1)
					data = missionsEasy[UnityEngine.Random.Range(0, missionsEasy.Count)];
				else if (missionNormalTemplate[Game.User.m_missionStack.Count] == 2)
				{
					// Medium slots stay easy below a best score of 300, and hard slots drop to
					// medium below 600. A best score of 450 gives 5 easy and 3 medium.
					if (Game.User.m_bestScore < 300)
						data = missionsEasy[UnityEngine.Random.Range(0, missionsEasy.Count)];
					else
						data = missionsMedium[UnityEngine.Random.Range(0, missionsMedium.Count)];
				}
				else if (missionNormalTemplate[Game.User.m_missionStack.Count] == 3)
				{
					if (Game.User.m_bestScore < 600)
						data = missionsMedium[UnityEngine.Random.Range(0, missionsMedium.Count)];
					else
						data = missionsHard[UnityEngine.Random.Range(0, missionsHard.Count)];
				}
				
				if (data != null && !Game.User.m_missionStack.Contains(data))
					Game.User.m_missionStack.Add(data);
			}
		}
	}
	
	public static void RefreshMission()
	{
		// Fix mission already complete
		if (Game.User.MissionCurrent != null)
		{
			// A Percent at or above 1 counts as complete, so an unflagged mission that reached its
			// goal is marked succeeded.
			if (Game.User.MissionCurrent.Percent >= 1)
			{
				Game.User.MissionCurrent.Success = true;
			}
			if (!Game.User.MissionCurrent.Success && Game.User.MissionCurrent.Data != null)
			{
				if (Game.User.MissionCurrent.Data.m_type == MissionType.Session || Game.User.MissionCurrent.Data.m_type == MissionType.SessionWithTimer)
				{
					Game.User.MissionCurrent.m_progression = 0;
					Game.User.MissionCurrent.Failed = false;
				}
			}
		}
		// A negative timestamp means no cooldown is running. One is started only when no mission
		// is active and at least one minigame has been played.
		if (Game.User.m_nextMissionTimestamp < 0 && Game.User.MissionCurrent == null && Game.User.m_minigameCount > 0)
		{
			Game.User.m_nextMissionTimestamp = Utils.Timestamp() + Timer;
		}
	}
	
	public static void NextMissionTimerExpired()
	{
		int currentTimestamp = Utils.Timestamp();
		
		// Each pass moves the deadline one Timer ahead and tries a draw. NewMission fills
		// MissionCurrent, so this normally takes one pass: deadline 100, now 150 and Timer 10800
		// give 10900 and a new mission.
		while (Game.User.m_nextMissionTimestamp <= currentTimestamp && Game.User.MissionCurrent == null)
        {
			Game.User.m_nextMissionTimestamp += Timer;
            NewMission();
        }
        
		if (Game.User.MissionCurrent != null)
		{
			Game.User.m_nextMissionTimestamp = -1;
		}
	}
	
	public static void Replace()
	{
		// NewMission acts only on an empty slot, so clearing it first forces a fresh draw, and the
		// old mission does not go back on the stack.
		Game.User.m_mission = null;
		NewMission();
	}
	
	public static void NewMission()
	{
		if (Game.User.MissionCurrent == null)
		{
			if (Game.User.m_missionStack.Count == 0)
				NewMissionStack();
			
			MissionData data = Game.User.m_missionStack[0];
			// Below three successes the front entry is used, which keeps the fixed early order;
			// after that any stacked mission is picked at random.
			if (Game.User.m_missionCount >= 3)
				data = Game.User.m_missionStack[UnityEngine.Random.Range(0, Game.User.m_missionStack.Count)];
			
			Game.User.m_mission = new Mission(data);
			Game.User.m_missionStack.Remove(data);
			
			NotificationSystem.Publish(new MissionStackUpdateEvent());
		}
	}
	
	public void HandleEvent(StartGameEvent p_event)
	{
		if (p_event.m_delay)
			ResetMissions();
	}
	
	private void ResetMissions()
	{
		Mission mission = Game.User.MissionCurrent;
		if (mission != null && !mission.Success && mission.Data != null)
		{
			// Unwon session missions restart from zero on each delayed game start, while other
			// types keep their progress.
			if (mission.Data.m_type == MissionType.Session || mission.Data.m_type == MissionType.SessionWithTimer)
			{
				mission.m_progression = 0;
				mission.Failed = false;
			}
		}

		NotificationSystem.Publish(new MissionResetEvent());
	}
	
	private void ProgressMission(Mission p_mission, float p_newProgression)
	{
		if (p_mission != null && !p_mission.Finished && p_mission.m_progression != p_newProgression)
		{
			// Progress is capped at the goal, so goal 500 and score 620 store 500. An unchanged
			// value publishes nothing, and the update event goes out before any success event.
			p_mission.m_progression = Mathf.Min(p_newProgression, p_mission.Data.m_goalValue);
			NotificationSystem.Publish(new MissionUpdateEvent(p_mission));
			CheckMissionSuccess(p_mission);
		}
	}
	
	private static void CheckMissionSuccess(Mission p_mission)
	{
		// The Success guard makes m_missionCount rise only once per mission.
		if (p_mission.m_progression >= p_mission.Data.m_goalValue && !p_mission.Success)
		{
			p_mission.Success = true;
			p_mission.Failed = false;
			Game.User.m_missionCount++;
			NotificationSystem.Publish(new MissionSuccessEvent(p_mission));
		}
	}
	
	private void Update()
	{
		Mission mission = Game.User.MissionCurrent;
		// Play goals add Time.deltaTime / Time.timeScale, which is real seconds. The IsResuming
		// check keeps this from running while PauseMenu holds timeScale at 0.
		if (mission != null && !mission.Finished && mission.Data != null)
		{
			// Mission with time have ended
			if (mission.Data.m_type == MissionType.SessionWithTimer &&
			    GameController.CurrentTime >= mission.Data.m_timer)
			{
				// Mission progress is already complete ? Success
				if (mission.m_progression == mission.Data.m_goalValue)
					CheckMissionSuccess(mission);
				else
				{
					// At the time limit anything short of the goal fails. Progress is capped, so
					// equality means the goal was reached.
					NotificationSystem.Publish(new MissionFailureEvent(mission));
					mission.Failed = true;
					mission.Success = false;
				}
			}
			// Mission accumulate ?
			if (mission.Data.m_goal == MissionGoal.Play && GameController.Started && !GameController.IsPaused && !GameController.IsResuming && !GameController.IsGameOver)
			{
				// Check if correct skin
				if (!mission.Data.m_conditionSkin || GameController.Skin.m_id == mission.m_conditionSkin)
				{
					// Update progress
					if (mission.m_progression < mission.Data.m_goalValue)
						mission.m_progression += Time.deltaTime / Time.timeScale;
					else
						CheckMissionSuccess(mission);
				}
			}
		}
		
		// Fires once the deadline is positive and not later than the current timestamp, so -1
		// never triggers it.
		if (Game.User.m_nextMissionTimestamp > 0 && Game.User.m_nextMissionTimestamp.CompareTo(Utils.Timestamp()) <= 0)
			NextMissionTimerExpired();
	}
	
	public static void Claim(Mission p_mission)
	{
        LastReward = p_mission.m_reward;
        Game.User.AddCurrency(LastReward);
        Game.User.m_mission = null;
        RefreshMission();
	}
	
	public void HandleEvent(CollectEvent p_event)
	{
		Mission mission = Game.User.MissionCurrent;
		// Each collect adds one. When the data requires a skin, the current skin id must equal the
		// mission's m_conditionSkin.
		if (mission != null && mission.Data != null && mission.Data.m_goal == MissionGoal.Collect)
		{
			// Check if correct skin
			if (!mission.Data.m_conditionSkin || GameController.Skin.m_id == mission.m_conditionSkin)
				ProgressMission(mission, mission.m_progression + 1);
		}
	}
	
	public void HandleEvent(ScoreUpdateEvent p_event)
	{
		Mission mission = Game.User.MissionCurrent;
		if (mission != null && mission.Data != null && mission.Data.m_goal == MissionGoal.Score)
		{
			// Check if correct skin
			if (!mission.Data.m_conditionSkin || GameController.Skin.m_id == mission.m_conditionSkin)
				ProgressMission(mission, GameController.Score);
		}
	}
	
	public void HandleEvent(SplitEvent p_event)
	{
		// Only the player's splits count. Action goals add one per matching split id, while a Play
		// goal with an action condition fails on any player split.
		if (p_event.m_player)
		{
			Mission mission = Game.User.m_mission;
			if (mission != null && mission.Data != null && !mission.Finished)
			{
				// Mission requires action ? Check if correct action
				if (mission.Data.m_goal == MissionGoal.Action && (!mission.Data.m_conditionAction || p_event.m_id == mission.m_conditionAction))
				{
					// Check if correct skin
					if (!mission.Data.m_conditionSkin || GameController.Skin.m_id == mission.m_conditionSkin)
						ProgressMission(mission, mission.m_progression + 1);
				}
				
				// Mission requires action ? Check if action was the condition to failure
				if (mission.Data.m_goal == MissionGoal.Play && mission.Data.m_conditionAction)
				{
					NotificationSystem.Publish(new MissionFailureEvent(mission));
					mission.Failed = true;
					mission.Success = false;
				}
			}
		}
	}
}
