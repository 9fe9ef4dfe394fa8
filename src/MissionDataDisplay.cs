/*
 * Renders a Mission as text, a progress bar or a success check. It refreshes only when SetMission
 * receives another mission or a changed progress value.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionDataDisplay : MonoBehaviour
{
	public Text m_text = null;
	public Text m_currency = null;
	public GameObject m_check = null;
	public Text m_progressText = null;
	public Slider m_progressBar = null;
	public GameObject m_progressFill = null;
	
	private Mission _mission = null;
	/// <summary>
	/// Last progress value drawn; set to -1 when no mission is shown.
	/// </summary>
	private float _lastProgress = -1.0f;
	
	public void SetMission(Mission p_mission)
	{
		if (_mission != p_mission || (p_mission != null && p_mission.m_progression != _lastProgress)) {
			_mission = p_mission;
			_lastProgress = _mission != null ? _mission.m_progression : -1.0f;
			UpdateDisplay ();

			if (_mission != null) {
				// Cleared after drawing, so the first refresh shows the "new" label and later
				// refreshes show the count.
				_mission.m_new = false;
			}
		}
	}
	private void UpdateDisplay()
	{
		if (_mission != null) 
		{
			if (m_progressFill != null) {
				m_progressFill.SetActive (_mission.m_progression > 0.0f);
			}

			if (m_progressBar != null) {
				if (_mission.Success) {
					m_progressBar.gameObject.SetActive (false);
				} else {
					m_progressBar.gameObject.SetActive (true);
				}
				// Clamped to 0.1 so some bar is always visible, even at zero progress.
				m_progressBar.value = Mathf.Max (0.1f, _mission.Percent);
			}
			if (m_check != null) {
				m_check.SetActive (_mission.Success);
			}
			if (m_progressText != null) {
				if (_mission.Success) {
					m_progressText.text = LanguageManager.GetStringForKey("mission.success");
				} else if (_mission.m_new) {
					m_progressText.text = LanguageManager.GetStringForKey("info.new");
				} else {
					// Progress is truncated, so 2.7 out of 5 reads 2/5.
					m_progressText.text = ((int)_mission.m_progression).ToString() + "/" + _mission.Data.m_goalValue;
				}
			}
			if (m_text != null) {
				m_text.text = _mission.Description;
			}
			if (m_currency != null) {
				m_currency.text = _mission.m_reward.ToString();
			}
		}
	}
}
