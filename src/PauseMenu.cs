/*
 * Pauses the game and resumes it after a three-step countdown. Pause blurs the screen, sets
 * GameController.IsPaused and spawns the menu once. Resume removes the menu, freezes time and runs
 * Resuming, which counts down in real time, then restores time and clears IsResuming. Each change
 * is announced as a PauseEvent, and the pause button is shown only while a game runs unpaused and
 * is not over.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PauseMenu : MonoBehaviour
{
    /// <summary>
    /// Set by the most recent Awake, so DisablePause resumes through the last created menu.
    /// </summary>
    private static PauseMenu Instance;

	public GameObject m_pauseButton;
    
	public Text m_resume;
    private int _count;
	
	public GameObject m_pauseMenu;
	private GameObject _pauseMenu;

    public static void DisablePause()
    {
        if (Instance != null)
            Instance.Resume();
    }
	
	public void Awake()
	{
        Instance = this;
		NotificationSystem.Subscribe(this);
	}
	
	public void HandleEvent(StartGameEvent p_event)
	{
		if (p_event.m_delay)
			UpdateDisplay();
	}
	
	public void HandleEvent(GameOverEvent p_event)
	{
		UpdateDisplay();
	}
	
	public void Start()
	{
		UpdateDisplay();
	}
	
	private void UpdateDisplay()
	{
		if (m_pauseButton != null)
			m_pauseButton.SetActive(GameController.Started && !GameController.IsPaused && !GameController.IsGameOver);
	}

    public void Pause()
    {
		if (!GameController.IsGameOver)
		{
            BlurSystem.BlurScreen(BlurMode.Normal);
			GameController.IsPaused = true;
			
			// The _pauseMenu check stops repeated Pause calls from spawning a second menu.
			if (m_pauseMenu != null && _pauseMenu == null)
				_pauseMenu = Instantiate (m_pauseMenu);
			
			NotificationSystem.Publish(new PauseEvent(PauseState.Pause));
		}
    }

    public void Resume()
    {
        BlurSystem.BlurStop();
        GameController.IsPaused = false;
        GameController.IsResuming = true;
		
		if (_pauseMenu != null)
			Destroy(_pauseMenu);

        // Time stays frozen for the countdown. Resuming sets it back to 1, not to any earlier
        // scale.
        Time.timeScale = 0;

        _count = 3;

        StartCoroutine(Resuming());
		NotificationSystem.Publish(new PauseEvent(PauseState.Resuming));
    }

    public IEnumerator Resuming()
    {
        
        // Each pass shows one digit, waits one real second and restarts itself. At zero it clears
        // the text, restores normal time and ends resuming, about three seconds in total.
        if (_count == 0)
        {
            m_resume.text = string.Empty;
            Time.timeScale = 1;
            GameController.IsResuming = false;

			NotificationSystem.Publish(new PauseEvent(PauseState.Game));
        }
        else
        {
			AudioSystem.PlaySFX("TimerPause");
            m_resume.text = _count.ToString();
            _count--;

            yield return StartCoroutine(WaitForRealTime(1.0f));

            StartCoroutine(Resuming());
        }
    }

    public IEnumerator WaitForRealTime(float delay)
    {
        while (true)
        {
            // Real time is used because scaled time does not advance while timeScale is 0. The
            // outer loop runs only once.
            float pauseEndTime = Time.realtimeSinceStartup + delay;

            while (Time.realtimeSinceStartup < pauseEndTime)
            {
                yield return 0;
            }

            break;
        }
    }
}
