/*
 * Runs the hook minigame. Start pays the entry price and prepares the skin pieces, then Update
 * sweeps the hook left and right between x = -15 and 15 until TriggerDive sends it down. On the
 * way down CheckSnap grabs the first skin within reach. When the hook is back at its starting
 * height, SkinReward either ends the round with the new-skin popup or offers a retry by coins, ad
 * video or free retry, and every retry goes through Reset. The field _hookCoef is shared: it is
 * the horizontal direction while sweeping and the vertical direction while diving.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;
using Obdevel;

public class MinigameSystem : MonoBehaviour
{
	public static int m_loopDisplay = 0;

	private static MinigameSystem Instance = null;

	public static float MinigameItemSpeedMin = 8.0f;
	public static float MinigameItemSpeedMax = 14.0f;

	public Animator		m_animatorButton		= null;
	public Animator		m_animatorHook			= null;

	public ButtonDisplay m_retryAdButtonDisplay = null;
	public ButtonDisplay m_retryButtonDisplay = null;
	public GameObject	m_menu					= null;
	public GameObject	m_retry					= null;
	[FormerlySerializedAs("m_popupNewFish")]
	public GameObject	m_popupNewSkin			= null;

	public GameObject	m_retryFree = null;

	public GameObject	m_retryButtons = null;
	public Text			m_retryCounter			= null;
	public Text			m_retryPrice			= null;
	/// <summary>
	/// Set by any retry path; once true, the next SkinReward ends the round instead of offering
	/// another retry.
	/// </summary>
	private bool		_retryUsed				= false;
	/// <summary>
	/// Seconds left on the retry panel; it is reset to 9 only when SkinReward opens the panel.
	/// </summary>
	private float		_retryTimer				= 9.0f;

	public float		m_hookSpeedX			= 0.0f;
	public float		m_hookSpeedY			= 0.0f;

	public Transform	m_hook					= null;
	public GameObject	m_hookNet				= null;
	public GameObject	m_hookNet2				= null;
	public SpriteRenderer m_hookSpriteRenderer	= null;
	public Image		m_hookIcon				= null;

	public ButtonDisplay m_hookButtonDisplay	= null;

	//Membres
	public List<Transform> m_hookSnap			= null;
	public Transform	m_hookRoot				= null;
	public AudioSource	m_hookSound				= null;
	[FormerlySerializedAs("m_fishes")]
	public List<MinigameSkin>	m_skins	    	    = null;
	private Vector3		_pos					= Vector3.zero;
	private bool		_snapped				= false;
	private bool		_diving					= false;
	/// <summary>
	/// Dive depth relative to the dive start, set to -40 in Start; the hook turns back up at
	/// _hookDiveOriginY + _hookDive.
	/// </summary>
	private float		_hookDive				= 0.0f;
	private float		_hookDiveOriginY    	= 0.0f;
	private float		_hookCoef				= 1.0f;
	/// <summary>
	/// Pay sets this to one second; while it is positive the hook neither sweeps nor accepts a
	/// dive.
	/// </summary>
	private float		_displayDelay			= 0.0f;
	private Vector3		_target					= Vector3.zero;
	private SkinSetting _skinCatched    	    = null;
	private GameObject	_popup					= null;
	/// <summary>
	/// Keeps SkinReward from running more than once while the hook sits at the top after a catch.
	/// </summary>
	private bool		_catch				    = false;
	private bool		_freeRetry				= false;

	/// <summary>
	/// Cycled by m_minigameCount modulo its length to choose the one 1-based skin position that
	/// gets the GetRandom(true, true) setting.
	/// </summary>
	private static int[]	newSkinTemplate		= {3,4,3,4,3,4,2,3,4,4,3,4,4,2,4,4,3,4,4,4,2,3,4,4,3,4,4,2};

    public static bool SkinAvailable ()
    {
		// True while at least one skin with Default availability is not yet owned.
		int count = Game.Data.m_skins.FindAll (f => f.m_availability == Availability.Default && Game.User.m_skins.Contains (f.m_id) == false).Count;
		return count > 0;
    }

	void Start ()
	{
		m_loopDisplay = 0;

		NotificationSystem.Subscribe (this);
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Instance = this;

		AudioSystem.EnableMixer (false);
		AudioSystem.PlayMusic ("MusicMinigame");

		if (m_animatorButton != null) {
			m_animatorButton.SetBool ("Blink", true);
		}

		if (m_retryPrice != null) {
			m_retryPrice.text = Game.Data.m_priceMinigame.ToString ();
		}

		m_hook.gameObject.SetActive (false);
		_hookDive = -40.0f;

		List<int> randomIndex = new List<int>();
		List<int> skinIndex = new List<int>();
		// The number of owned skins decides which positions are removed (randomIndex) and which
		// get the GetRandom(true, true) setting (skinIndex). With one or no skins owned, positions
		// 1, 2, 4 and 5 are removed, which leaves 3 as the only special skin in play.
		if ( Game.User.m_skins.Count <= 1)
		{	//Premier fish obtenu
			randomIndex.Add(1);
			randomIndex.Add(2);
			randomIndex.Add(4);
			randomIndex.Add(5);
			skinIndex.Add(1);
			skinIndex.Add(2);
			skinIndex.Add(3);
			skinIndex.Add(4);
			skinIndex.Add(5);
		}
		else if ( Game.User.m_skins.Count <= 2)
		{	//Second fish obtenu
			randomIndex.Add(1);
			randomIndex.Add(5);
			skinIndex.Add(2);
			skinIndex.Add(4);
		}
		else if ( Game.User.m_skins.Count <= 10)
		{	//Randoms communs
			randomIndex.Add(1);
			randomIndex.Add(5);
			skinIndex.Add(newSkinTemplate[Game.User.m_minigameCount % newSkinTemplate.Length]);
		}
		else if ( Game.User.m_skins.Count <= 30)
		{	//Randoms communs
			randomIndex.Add(5);
			skinIndex.Add(newSkinTemplate[Game.User.m_minigameCount % newSkinTemplate.Length]);
		}
		else
		{	//Randoms communs
			skinIndex.Add(newSkinTemplate[Game.User.m_minigameCount % newSkinTemplate.Length]);
		}

		//Setting
		for (int i = m_skins.Count - 1; i >= 0; --i) {
			MinigameSkin skin = m_skins [i];
			if (randomIndex.Contains (i + 1)) {
				m_skins.Remove (skin);
				Destroy (skin.gameObject);
			}
			else if (skinIndex.Contains (i + 1)) {
				skin.SetSetting (RandomSkin.GetRandom(true,true));
			} else {
				skin.SetSetting (RandomSkin.GetRandom());
			}
		}

		// Pay starts the round only when the user can afford it; otherwise the hook object stays
		// inactive.
		Pay ();
	}

	public void CloseRetry()
	{
		m_retry.SetActive (false);
		NewSkin ();
	}
	public void RetryPay()
	{
		// Does nothing when the user cannot afford the price; SkinReward also disables the retry
		// button in that case.
		if (Game.User.m_currency >= Game.Data.m_priceMinigame) {
			_retryUsed = true;
			Game.User.m_currency -= Game.Data.m_priceMinigame;
			NotificationSystem.Publish (new CurrencyUpdateEvent ());
			NotificationSystem.Publish (new RetryMinigamePayEvent ());
			Reset ();
		}
	}
	public void RetryAd()
	{
		AdSystem.DisplayAdVideo (this);
	}

	public void HandleEvent (VideoAdCompleteEvent p_event)
	{
		// The sender check ignores completions of ads requested by other subscribers, such as
		// MissionController, which also passes itself to DisplayAdVideo.
		if (p_event.m_sender == this && p_event.m_complete) {
			_retryUsed = true;
			NotificationSystem.Publish (new WatchAdEvent (AdType.HookRetry, 0, 0));
			Reset ();
		}
	}
	public void RetryFree()
	{
		_retryUsed = true;
		NotificationSystem.Publish (new RetryMinigameFreeEvent ());
		Reset (true);
	}
	/// <summary>
	/// Returns to the sweeping state for another try. It destroys the popup and the caught skin,
	/// puts the hook back at the height it dove from, and sets _hookCoef to 1 so sweeping resumes
	/// to the right. A free retry swaps in the double hook sprites and the second net, and the look
	/// stays for the round because Update's empty-dive path passes _freeRetry back in.
	/// </summary>
	public void Reset(bool p_freeRetry = false)
	{
		BlurSystem.BlurStop ();

		_freeRetry = p_freeRetry;
		m_menu.SetActive (true);

		if (_popup != null) {
			Destroy (_popup);
		}

		//Destroy catched skin :
		if (_skinCatched != null) {
			for (int i = m_skins.Count - 1; i >= 0; --i) {
				MinigameSkin skin = m_skins [i];
				if (skin.m_catched) {
					Destroy (skin.gameObject);
					m_skins.Remove (skin);
				}
			}
		}

		_pos = m_hook.position;
		_pos.y = _hookDiveOriginY;
		m_hook.position = _pos;
		_diving = false;
		_skinCatched = null;
		_snapped = false;
		_hookCoef = 1.0f;
		m_retry.SetActive (false);
		_catch = false;

		if (m_animatorHook != null) {
			m_animatorHook.SetBool ("Blink", true);
		}

		if (m_hookIcon != null) {
			m_hookIcon.sprite = _freeRetry ? Game.Data.m_hookIconDouble : Game.Data.m_hookIconNormal;
		}
		if (m_hookSpriteRenderer != null) {
			m_hookSpriteRenderer.sprite = _freeRetry ? Game.Data.m_hookDouble : Game.Data.m_hookNormal;
		}

		if (m_hookNet != null) {
			m_hookNet.SetActive (p_freeRetry == false);
		}
		if (m_hookNet2 != null) {
			m_hookNet2.SetActive (p_freeRetry);
		}
	}
	public void Pay ()
	{
		if (Game.User.m_currency >= Game.Data.m_priceMinigame) {
			//Pay
			_displayDelay = 1.0f;
			// The count is increased before the check below, so a value of 1 means this is the
			// user's first paid round.
			Game.User.m_minigameCount++;

			// Missions are only set properly if the player has actually played the minigame once,
			if(Game.User.m_minigameCount == 1 && Game.User.MissionCurrent == null)
				Game.User.m_nextMissionTimestamp = Utils.Timestamp();


			m_hook.gameObject.SetActive (true);
			m_animatorHook.CrossFade ("Display", 0.0f, 0, 0.0f);
			Game.User.m_currency -= Game.Data.m_priceMinigame;

			if (m_animatorHook != null) {
				m_animatorHook.SetBool ("Blink", true);
			}

			NotificationSystem.Publish (new MinigameStartEvent ());
			NotificationSystem.Publish (new CurrencyUpdateEvent ());
		}
	}

	/// <summary>
	/// Ignored while a dive is running or during the one-second delay after Pay; it records the
	/// start height that the return trip and Reset use.
	/// </summary>
	public void TriggerDive ()
	{
		if (_diving == false && _displayDelay <= 0.0f) {
			_hookDiveOriginY = m_hook.position.y;
			_diving = true;
			_hookCoef = -1.0f;
			AudioSystem.PlaySFX ("HookMoveDown", m_hookSound);

			if (m_animatorHook != null) {
				m_animatorHook.SetBool ("Blink", false);
			}
		}
	}

	private void CheckSnap ()
	{
		// The outer condition stops the search once a snap is found, because the break below only
		// leaves the inner loop over snap points.
		for (int i = 0; i < m_skins.Count && _snapped == false; ++i) {
			MinigameSkin snap = m_skins [i];

			for (int j = 0; j < m_hookSnap.Count; ++j) {
				Transform snapTr = m_hookSnap [j];

				_target = snap.m_transform.position;
				// Copying the snap point's z means only x and y are compared, so a skin counts as
				// caught within 2.5 units whatever its depth.
				_target.z = snapTr.position.z;
				float distance = Vector3.Distance (_target, snapTr.position);
				if (distance <= 2.5f) {
					//Get a skin :
					AudioSystem.PlaySFX ("HookCatching");
					_skinCatched = snap.m_setting;
					_snapped = true;

					if (m_hookRoot != null) {
						// When m_hookRoot is set, it is the transform passed to Catch instead of
						// the snap point that matched.
						snapTr = m_hookRoot;
					}
					snap.Catch (snapTr);

					if (m_hookSpriteRenderer != null && Game.Data.m_hookCatch != null) {
						m_hookSpriteRenderer.sprite = _freeRetry ? Game.Data.m_hookDoubleCatch : Game.Data.m_hookCatch;
					}
					break;
				}
			}
		}
	}

	private void NewSkin()
	{
		m_menu.SetActive (false);

		// The _popup check lets NewSkin run once per round; Reset destroys the popup, which clears
		// the guard.
		if (_popup == null) {
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
			AudioSystem.PlaySFX ("SkinUnlock");
			BlurSystem.BlurScreen (BlurMode.Normal);
			NotificationSystem.Publish (new PopupDisplayEvent());
			_popup = GameObject.Instantiate (m_popupNewSkin);
			_popup.GetComponent<Canvas> ().worldCamera = Camera.main;
			_popup.GetComponent<SkinSelection> ().SetSetting (_skinCatched);
			_popup.GetComponent<SkinSettingDisplay> ().SetSetting(_skinCatched);

			// Only a skin the user lacks is granted and announced; a duplicate still gets the
			// popup.
			if (Game.User.m_skins.Contains (_skinCatched.m_id) == false) {
				Game.User.m_newSkin = _skinCatched.m_id;
				Game.User.m_skins.Add (_skinCatched.m_id);

				NotificationSystem.Publish (new NewSkinEvent (SkinUnlockType.Minigame, _skinCatched.m_id));
			}
		}
	}
	void Update ()
	{
		if (_displayDelay > 0.0f) {
			_displayDelay -= Time.deltaTime;
		}
		if (m_retry.activeSelf && _retryTimer > 0.0f) {
			_retryTimer -= Time.deltaTime;
			if (_retryTimer <= 0.0f) {
				CloseRetry ();
			}
			// (int)(1 + timer) gives a rounded-up countdown: 8.4 s shows 9 and 0.3 s shows 1.
			m_retryCounter.text = ((int)(1.0f + _retryTimer)).ToString ();
		}

		if (_diving) {
			if (m_hookButtonDisplay != null) {
				m_hookButtonDisplay.SetEnable (false);
			}

			float speed = m_hookSpeedY;
			if (_snapped) {
				// A caught skin makes the hook move twice as fast on its way back.
				speed *= 2.0f;
			}

			_pos = m_hook.position;
			_pos.y += _hookCoef * Time.deltaTime * speed;
			m_hook.position = _pos;
			if (_snapped == false) {
				CheckSnap ();
			}

			// The hook turns upward once it catches a skin or reaches the dive depth, and the
			// return skips the top-of-dive checks for this frame.
			if (_snapped || m_hook.position.y <= _hookDiveOriginY + _hookDive) {
				if (_hookCoef < 0.0f) {
					m_hookSound.Stop ();
					AudioSystem.PlaySFX ("HookMoveUp", m_hookSound);
					_hookCoef = 1.0f;
					return;
				}
			}
			// Once the rising hook is back at or above its start height, a catch goes to
			// SkinReward once and an empty hook resets straight away.
			if (m_hook.position.y >= _hookDiveOriginY && _hookCoef > 0.0f) {
				if (m_hookSound != null) {
				m_hookSound.Stop ();
				}

				if (_skinCatched != null) {
					if (_catch == false) {
						_catch = true;
						SkinReward ();
					}
				} else {
					Reset (_freeRetry);
				}
			}
		} else if (_displayDelay <= 0.0f) {
			if (m_hookButtonDisplay != null) {
				m_hookButtonDisplay.SetEnable (true);
			}

			_pos = m_hook.position;
			_pos.x += _hookCoef * Time.deltaTime * m_hookSpeedX;
			m_hook.position = _pos;

			// Direction flips only when moving outward past ±15, so an overshoot cannot make the
			// hook flip back and forth each frame.
			if ((m_hook.position.x >= 15.0f && _hookCoef > 0.0f) || (m_hook.position.x <= -15.0f && _hookCoef < 0.0f)) {
				_hookCoef *= -1.0f;
			}
		}
	}

	private void SkinReward()
	{
		// Owning the skin with id 37 enables the free retry.
		bool freeRetry = Game.User.m_skins.Contains (37);
		bool readyAdVideo = AdSystem.IsReadyAdVideo ();
		bool canNewSkin = freeRetry||readyAdVideo||Game.User.m_currency >= Game.Data.m_priceMinigame;
		bool unlockSkin = !Game.User.m_skins.Contains (_skinCatched.m_id);

		// The round ends when the skin is new, when no retry is possible (no free retry, no ready
		// ad and too little currency), or when a retry was already used. Only a duplicate catch
		// with a retry option left opens the retry panel.
		if(unlockSkin || !canNewSkin || _retryUsed)
		{	// Fin du jeu
				NewSkin ();
		}
		else
		{
			Game.User.m_minigameFailCount++;

			// The panel is opened only when it is hidden, so the 9-second timer and the ad event
			// are not restarted.
			if (m_retry.activeSelf == false) {
				_retryTimer = 9.0f;

				BlurSystem.BlurScreen (BlurMode.Normal);
				m_retry.SetActive (true);
				m_menu.SetActive (false);
				if (freeRetry == false && readyAdVideo == true) {
					NotificationSystem.Publish (new DisplayAdEvent (AdType.HookRetry, 0, 0));
				}
			}

			m_retryFree.SetActive (freeRetry);
			m_retryButtons.SetActive (freeRetry==false);

			if (m_retryButtonDisplay != null) {
				m_retryButtonDisplay.SetEnable (Game.User.m_currency >= Game.Data.m_priceMinigame);
			}
			if (m_retryAdButtonDisplay != null) {
				m_retryAdButtonDisplay.SetEnable (readyAdVideo);
			}
		}
	}
}
