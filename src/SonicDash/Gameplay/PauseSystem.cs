/*
 * Pauses and resumes a run. A pause stops game time, optionally opens the pause page, and raises
 * OnGamePause; OnGameUnpause (raised here on resume, or by GameFlow after a forced quit) restores
 * the time scale and closes the pause page.
 */
using SonicDash.UI;
using UnityEngine;

public class PauseSystem : MonoSingleton<PauseSystem>
{
    private float m_timeScaleBeforePause = 1.0f;

    public bool IsPaused { get; private set; }

    private void Start()
    {
        HLEventDispatch.RegisterInterest("OnGameUnpause", this);
    }

    private void OnDestroy()
    {
        HLEventDispatch.UnregisterAllInterests(this);
    }

    public void RequestPause(bool showPausePage)
    {
        if (IsPaused)
        {
            return;
        }

        IsPaused = true;
        m_timeScaleBeforePause = Time.timeScale;
        Time.timeScale = 0.0f;

        if (showPausePage)
        {
            MenuSystem.Instance.MoveToPage(MenuPageIdentifier.pause);
        }

        HLEventDispatch.GenerateEvent("OnGamePause");
    }

    public void RequestUnpause()
    {
        if (IsPaused)
        {
            HLEventDispatch.GenerateEvent("OnGameUnpause");
        }
    }

    // Ends the run while paused; GameFlow raises OnGameUnpause once EndRunning is handled.
    public void RequestQuit()
    {
        GameFlow.Instance.ForceQuitRun();
    }

    private void Event_OnGameUnpause()
    {
        if (!IsPaused)
        {
            return;
        }

        IsPaused = false;
        Time.timeScale = m_timeScaleBeforePause;

        // After a quit GameFlow has already asked for the splash page: only that one stays.
        if (MenuSystem.Instance.CurrentPageID == (int)MenuPageIdentifier.pause)
        {
            if (MenuSystem.Instance.IsPageInStack((int)MenuPageIdentifier.splash))
            {
                MenuSystem.Instance.CloseAllPagesExcept((int)MenuPageIdentifier.splash);
            }
            else
            {
                MenuSystem.Instance.CloseAllPages();
            }
        }
    }
}
