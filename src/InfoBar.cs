/*
 * Shows a timed banner that slides in and fades in. The banner holds either a text message with an
 * optional success or fail icon, or the current mission. Callers use static methods on the one
 * instance registered in Start. DisplayMessage and DisplayMission choose which root is shown, set
 * a countdown and set the show targets. Update eases toward those targets, and when the countdown
 * ends it switches them to the mode's hidden height and zero alpha.
 */
using UnityEngine;
using UnityEngine.UI;
using Obdevel;

public class InfoBar : MonoBehaviour
{
	/// <summary>
	/// Set only in Start, so until then both static display calls do nothing.
	/// </summary>
	private static InfoBar Instance;

	public CanvasGroup m_canvasGroup;
	public GameObject m_rootMessage;
	public GameObject m_rootMission;
	public MissionDataDisplay m_missionDisplay;
	public Animator		m_animator				= null;
	public Text			m_text;
	public GameObject	m_success;
	public GameObject	m_fail;

	private float		_yTarget				= 0.0f;
	private float		_time					= 0.0f;
	private float		_alphaTarget			= 0.0f;
	private RectTransform _transform            = null;
	private Vector2     _pos					= Vector2.zero;

	private InfoType	_type = InfoType.Message;

	void Start ()
	{
		Debug.Log (Screen.safeArea);
		InfoBar.Instance = this;
		_transform = GetComponent<RectTransform> ();
	}

	public static void DisplayMessage(string p_message, InfoIcon p_info = InfoIcon.None)
	{
		if (InfoBar.Instance != null) {
			InfoBar.Instance.m_rootMission.SetActive(false);
			InfoBar.Instance.m_rootMessage.SetActive(true);
			InfoBar.Instance.m_text.text = p_message;
			if( InfoBar.Instance.m_success != null )
				InfoBar.Instance.m_success.SetActive(p_info==InfoIcon.Success);
			if( InfoBar.Instance.m_fail != null )
				InfoBar.Instance.m_fail.SetActive(p_info==InfoIcon.Fail);

			if (InfoBar.Instance._type != InfoType.Message) {
				InfoBar.Instance._type = InfoType.Message;
				// The bar snaps to the hidden height only when the mode changes. It then slides in
				// from that mode's own offset (80 for messages, 128 for missions) rather than from
				// where the other mode left it.
				InfoBar.Instance._pos = InfoBar.Instance._transform.anchoredPosition;
				InfoBar.Instance._pos.y = 80.0f;
				InfoBar.Instance._transform.anchoredPosition = InfoBar.Instance._pos;
			}
			InfoBar.Instance._time = 3.0f;
			InfoBar.Instance._yTarget = 0.0f;
			InfoBar.Instance._alphaTarget = 1.0f;
		}
	}

	public static void DisplayMission(float p_time = 2.0f)
	{
		if (InfoBar.Instance != null) {
			InfoBar.Instance.m_rootMission.SetActive(true);
			InfoBar.Instance.m_rootMessage.SetActive(false);
			InfoBar.Instance.m_missionDisplay.SetMission (Game.User.MissionCurrent);

			if (InfoBar.Instance._type != InfoType.Mission) {
				InfoBar.Instance._type = InfoType.Mission;
				InfoBar.Instance._pos = InfoBar.Instance._transform.anchoredPosition;
				InfoBar.Instance._pos.y = 128.0f;
				InfoBar.Instance._transform.anchoredPosition = InfoBar.Instance._pos;
			}

			InfoBar.Instance._time = p_time;
			InfoBar.Instance._yTarget = 0.0f;
			InfoBar.Instance._alphaTarget = 1.0f;
		}
	}

	void Update ()
	{
		if (_time > 0.0f) {
			_pos = _transform.anchoredPosition;
			// Each frame closes 5 * deltaTime of the remaining gap, so at 60 fps the bar covers
			// about 8% of the distance to its target per frame.
			_pos.y = Mathf.Lerp (_pos.y, _yTarget, 5.0f * Time.deltaTime);
			m_canvasGroup.alpha = Mathf.Lerp (m_canvasGroup.alpha, _alphaTarget, 5.0f * Time.deltaTime);

			_transform.anchoredPosition = _pos;

			_time -= Time.deltaTime;

			if (_time <= 0.0f) {
				// When the countdown runs out, the bar gets three more seconds to ease back to its
				// mode's hidden height and to zero alpha.
				_time = 3.0f;

				_yTarget = _type== InfoType.Mission? 128.0f : 80.0f;
				_alphaTarget = 0.0f;
			}
		}
	}
}
