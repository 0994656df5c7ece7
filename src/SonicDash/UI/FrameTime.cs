/*
 * Keeps the game's target frame rate. A debug override can cap it (60, 30, 20 fps); resetting puts
 * the normal rate back.
 */
using UnityEngine;

public class FrameTime : MonoSingleton<FrameTime>
{
    [SerializeField]
    private int m_targetFrameRate = 60;

    protected override void Awake()
    {
        base.Awake();
        ResetTargetFrameRates();
    }

    public void DebugOverrideTargetFrameRates(int framesPerSecond)
    {
        Application.targetFrameRate = framesPerSecond;
    }

    public void ResetTargetFrameRates()
    {
        Application.targetFrameRate = m_targetFrameRate;
    }
}
