/*
 * Authored mission definition. Its Reward depends on difficulty, and its Description localizes
 * m_text and fills [X] with the goal value and [T] with the timer.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
public class MissionData
{
	public string m_name;

	public string m_text;
	[Range(1,3)]
	public int m_difficulty;

	[Space]
	public MissionGoal m_goal;
	public int m_goalValue;

	[Space]
	public MissionType m_type;
	public int m_timer;

	[Space]
	[FormerlySerializedAs("m_conditionFish")]
	public bool m_conditionSkin;
	public bool m_conditionAction;

	public int Reward {
		get {
			// Difficulty 3 gives 500, 2 gives 300, and any other value gives 150.
			int reward = 150;
			if (m_difficulty == 3) {
				reward = 500;
			} else if (m_difficulty == 2) {
				reward = 300;
			}
			return reward;
		}
	}
	[NonSerialized]
	private string _description;
	public string Description {
		get {
			// The text is cached, but an empty localized string is rebuilt on every call.
			if (string.IsNullOrEmpty (_description)) {
				_description = LanguageManager.GetStringForKey (m_text).Replace ("[X]", m_goalValue.ToString ()).Replace ("[T]", m_timer.ToString());
			}
			return _description;
		}
	}
}
