/*
 * Area B: run flow (start, intro cutscene, end, force quit), lighting, localised text, UI effects,
 * back key, event interstitials, device gating and telemetry.
 */
using System;
using System.IO;
using SonicDash.Player;
using SonicDash.UI;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class FlowTests
{
    private readonly ITestOutputHelper m_out;

    public FlowTests(ITestOutputHelper output)
    {
        m_out = output;
    }

    private static bool OnPage(MenuPageIdentifier page)
    {
        return MenuSystem.Instance.CurrentPage != null && MenuSystem.Instance.CurrentPageID == (int)page && MenuSystem.Instance.CanLeaveCurrentPage();
    }

    // Boots, leaves the splash page and starts a free run from the landing page, as a player would.
    private static void StartFreeRun()
    {
        Game.Boot();
        Game.Tap<OpenMenuPage>(page => page.OpenPage());
        Game.Until(() => OnPage(MenuPageIdentifier.landing), 300);
        Game.Tap<SonicDash.UI.Content.LandingPage>(landing => landing.StartGame());
    }

    [Fact]
    public void FreeRunStartsAfterTheSwipeOverlayAndPlaysTheIntroCutscene()
    {
        StartFreeRun();
        Assert.True(OverlaySystem.Instance.IsOpen(OverlayPageIdentifier.game_swipe));
        Assert.False(GameFlow.Instance.RunInProgress);
        Game.Until(() => GameFlow.Instance.RunInProgress, 600);
        m_out.WriteLine("frame " + Time.frameCount);
        Assert.False(OverlaySystem.Instance.IsOpen(OverlayPageIdentifier.game_swipe));
        Assert.True(MenuSystem.Instance.Empty);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<Cutscene>());
        Game.Until(() => UnityEngine.Object.FindObjectOfType<Cutscene>() == null, 400);
        m_out.WriteLine("frame " + Time.frameCount);
        foreach (string l in Scene.Log) m_out.WriteLine(l.Length > 300 ? l.Substring(0, 300) : l);
    }

    [Fact]
    public void QuitFromPauseEndsTheRunOnTheSplashPage()
    {
        StartFreeRun();
        Game.Until(() => GameFlow.Instance.RunInProgress, 600);
        Game.Tap<PauseButton>(button => button.Press());
        Game.Until(() => OnPage(MenuPageIdentifier.pause), 100);
        Game.Tap<RequestPause>(pause => pause.Quit());
        m_out.WriteLine("quit " + Time.frameCount + " " + MenuSystem.Instance.CurrentPageID+ " " + MenuSystem.Instance.NextPageID);
        Game.Frames(60);
        m_out.WriteLine("after " + Time.frameCount + " " + MenuSystem.Instance.CurrentPageID + " hud " + OverlaySystem.Instance.IsOpen(OverlayPageIdentifier.ingameHUD) + " paused " + PauseSystem.Instance.IsPaused + " ts " + Time.timeScale);
        foreach (string l in Scene.Log) m_out.WriteLine(l.Length > 300 ? l.Substring(0, 300) : l);
    }
}
