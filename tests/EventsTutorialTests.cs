/*
 * The tutorials - the first run's jump tutorial on the track, the chain of menu tutorial
 * phases with their sequences and hints, and the debug page's tutorial buttons.
 */
using SonicDash;
using SonicDash.FTUE;
using SonicDash.Player;
using SonicDash.UI;
using SonicDash.UI.Content;
using UnityEngine;
using Xunit;

public class EventsTutorialTests
{
    /// <summary>
    /// Read through FTUEManager.Instance on every access.
    /// </summary>
    private static FTUEManager Ftue
    {
        get { return FTUEManager.Instance; }
    }

    private static void OpenMenu(MenuPageIdentifier page)
    {
        MenuSystem.Instance.MoveToPage(page);
        // Waits until the page is current and can be left, the same pair of checks the other test
        // classes use.
        Game.Until(() => MenuSystem.Instance.CurrentPageID == (int)page && MenuSystem.Instance.CanLeaveCurrentPage(), 300);
    }

    private static void BootToLanding()
    {
        Game.Boot();
        Game.Tap<OpenMenuPage>(page => page.OpenPage());
        Game.Until(() => MenuSystem.Instance.CurrentPageID == (int)MenuPageIdentifier.landing && MenuSystem.Instance.CanLeaveCurrentPage(), 300);
    }

    private static GameObject PageChild(MenuPageIdentifier page, string path)
    {
        // Transform.Find returns null for a missing path, and reading .gameObject from it then
        // throws.
        return GuiPageRegistry.Instance.LoadPage<MenuPage>((int)page).transform.Find(path).gameObject;
    }

    [Fact]
    public void FirstRunJumpTutorialHoldsTheInputUntilTheJumpAndCompletesWhenTheRunEnds()
    {
        BootToLanding();
        Game.Tap<LandingPage>(landing => landing.StartGame());
        Game.Until(() => GameFlow.Instance.RunInProgress, 900);
        // All four moves are locked when the first run starts.
        Assert.True(Ftue.JumpDisabled && Ftue.LeftDisabled && Ftue.RightDisabled && Ftue.RollDisabled);

        // The track's tutorial trigger shows the jump prompt and frees the jump alone.
        Game.Until(() => OverlaySystem.Instance.IsOpen(OverlayPageIdentifier.gesture_up), 600);
        // The prompt frees the jump alone; left stays locked until the prompt has gone.
        Assert.False(Ftue.JumpDisabled);
        Assert.True(Ftue.LeftDisabled);
        Character runner = Team.Instance.CurrentCharacter;
        // The swipe is sent only once the runner is past 0.45 of its current segment.
        Game.Until(() => runner.CurrentSegmentProgression > 0.45f, 300);
        EngineLoop.Swipe("up");
        Game.Until(() => !OverlaySystem.Instance.IsOpen(OverlayPageIdentifier.gesture_up), 300);
        Assert.False(Ftue.LeftDisabled);
        // Done in the run once the prompt has gone; written when the run ends.
        Game.Until(() => Ftue.IsPhaseComplete(FTUEManager.Phase.Tutorial_Gameplay), 300);
        // ActiveFTUEPhases is a bit mask. ANDing it with the phase's value gives non-zero while
        // the phase is still flagged active; the check after the forced quit shows the bit
        // cleared.
        Assert.NotEqual(0, PlayerState.Instance.ActiveFTUEPhases & (int)FTUEManager.Phase.Tutorial_Gameplay);
        // The prompt shows its other version next time.
        Transform prompt = GuiPageRegistry.Instance.LoadPage<OverlayPage>((int)OverlayPageIdentifier.gesture_up).transform;
        Assert.False(prompt.Find("MessageA").gameObject.activeSelf);
        Assert.True(prompt.Find("MessageB").gameObject.activeSelf);

        GameFlow.Instance.ForceQuitRun();
        Assert.True(Ftue.IsPhaseComplete(FTUEManager.Phase.Tutorial_Gameplay));
        Assert.False(Ftue.GameplayTutorialInProgress);
        Assert.Equal(0, PlayerState.Instance.ActiveFTUEPhases & (int)FTUEManager.Phase.Tutorial_Gameplay);
    }

    [Fact]
    public void CollectingTheFirstMissionsPrizeMovesTheTutorialOnToTheCharacterPurchase()
    {
        BootToLanding();
        // Arrow of the first-prize inbox hint on the landing page, hidden before the first phase
        // is completed.
        GameObject hint = PageChild(MenuPageIdentifier.landing, "FTUE_Inbox_First_PrizeHint/Arrow");
        Assert.False(hint.activeSelf);

        // The first mission's end completes the first phase; its prize waits in the inbox.
        Ftue.CompletePhase(FTUEManager.Phase.FTUE_Start);
        // Two frames let the phase change reach the hint and the inbox.
        Game.Frames(2);
        Assert.True(Ftue.IsPhaseActive(FTUEManager.Phase.FTUE_Inbox_First_Prize));
        Assert.True(hint.activeSelf);
        Assert.Equal(1, PlayerState.Instance.LocalInboxItems.Count);

        OpenMenu(MenuPageIdentifier.inbox);
        // Opening the inbox alone does not complete the phase. Collecting does, as seen on
        // returning to the landing page, where the next phase is active and the hint is hidden.
        Assert.True(Ftue.IsPhaseActive(FTUEManager.Phase.FTUE_Inbox_First_Prize));
        Game.Tap<InboxList>(list => list.CollectAll());
        OpenMenu(MenuPageIdentifier.landing);
        Assert.True(Ftue.IsPhaseComplete(FTUEManager.Phase.FTUE_Inbox_First_Prize));
        Assert.True(Ftue.IsPhaseActive(FTUEManager.Phase.FTUE_Character_Purchase));
        Assert.False(hint.activeSelf);
        // Enough red star rings to buy the second character.
        Assert.Equal(30, PlayerState.Instance.RedStarRings);
    }

    [Fact]
    public void DebugButtonsSkipResetAndReplayTutorials()
    {
        BootToLanding();
        OpenMenu(MenuPageIdentifier.debug);

        Game.Tap<FTUEHelper>(helper => helper.SkipFTUE());
        // Skipping leaves no phase active and marks the events phase complete.
        Assert.Equal(0, PlayerState.Instance.ActiveFTUEPhases);
        Assert.True(Ftue.IsPhaseComplete(FTUEManager.Phase.FTUE_Events));
        Game.Tap<FTUEDebugButtonManager>(button => button.Click());
        // The debug button then makes the events phase the only active bit and no longer complete.
        Assert.Equal((int)FTUEManager.Phase.FTUE_Events, PlayerState.Instance.ActiveFTUEPhases);
        Assert.False(Ftue.IsPhaseComplete(FTUEManager.Phase.FTUE_Events));

        Game.Tap<FTUEHelper>(helper => helper.ResetFTUETutorials());
        // Reset clears every completed bit and puts the gameplay tutorial back in progress; the
        // debug page's start button then begins a run.
        Assert.Equal(0, PlayerState.Instance.CompletedFTUEPhases);
        Assert.True(Ftue.GameplayTutorialInProgress);
        Game.Tap<FTUEHelper>(helper => helper.StartGame());
        Game.Until(() => GameFlow.Instance.RunInProgress, 900);
    }
}
