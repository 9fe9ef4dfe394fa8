/*
 * Holds one saved mission: its progress, reward and randomly drawn conditions. Data resolves its
 * MissionData by name, and Description fills the [Z] skin name and [Y] action text placeholders.
 */
using UnityEngine;
using UnityEngine.Serialization;
using System;
using Obdevel;

[Serializable]
public class Mission
{
	public int m_gameCount;
	public string m_missionData;
	public float m_progression;
	public bool m_new;
	[FormerlySerializedAs("m_conditionFish")]
	public int m_conditionSkin;
	public int m_conditionAction;
	public int m_reward;

	/// <summary>
	/// Private and not serialized, so after loading it is null until Data looks it up again by
	/// m_missionData.
	/// </summary>
	private MissionData _data = null;

	public Mission(MissionData p_data)
	{
		m_new = true;
		m_missionData = p_data.m_name;
		_data = p_data;
		if (_data.m_conditionSkin && m_conditionSkin <= 0) {
			// Integer Random.Range excludes its upper bound, so this picks any owned skin id; the
			// <= 0 check keeps a value that is already set.
			m_conditionSkin = Game.User.m_skins [UnityEngine.Random.Range (0, Game.User.m_skins.Count)];
		}
		if (_data.m_conditionAction && m_conditionAction <= 0) {
			// Yields an action index from 1 to 4.
			m_conditionAction = UnityEngine.Random.Range (1,5);
		}
		m_reward = p_data.Reward;
	}

	public bool Failed { get; set; }
	public bool Success { get; set; }
	public bool Finished {
		get { return Success || Failed; }
	}
	public string Description
	{
		get {
			string mission = Data.Description;

			if (Data.m_conditionSkin) {
				string value = string.Empty;

				SkinSetting setting = Game.Data.m_skins.Find (f => f.m_id == m_conditionSkin);
				if (setting != null) {
					value = setting.m_name;
				}

				mission = mission.Replace ("[Z]", value);
			}
			if (Data.m_conditionAction) {
				string value = LanguageManager.GetStringForKey ("item.type" + m_conditionAction.ToString());
				mission = mission.Replace ("[Y]", value);
			}

			return mission;
		}
	}

	public MissionData Data
	{
		get {
			if (_data == null) {
				_data = Game.Data.m_missions.Find (m => m.m_name == m_missionData);
			}
			return _data;
		}
	}

	public float Percent
	{
		get {
			return m_progression / Data.m_goalValue;
		}
	}
}
