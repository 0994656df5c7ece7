/*
 * The debug menu pages (reached from the landing page through settings) and the debug
 * status overlay of a development build.
 */
using System.Reflection;
using SonicDash;
using SonicDash.Constants;
using SonicDash.DebugMenu;
using SonicDash.Inventory;
using SonicDash.Player;
using SonicDash.Track;
using SonicDash.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives the debug pages of a development build through their button handlers and checks what each
/// one changes: player currency, XP, multiplier, character unlocks and slots, frame cap, gyro, the
/// level-up interstitial queue, and the debug status overlay's FPS and server-time text.
/// OpenDebugPage gets from a fresh boot to the debug page through settings, and FollowLink steps
/// from there to a sub-page. Click fires a handler's Button.onClick directly and advances one frame
/// so its effects land before the asserts. Every test boots on its own, but within a test each
/// assert depends on the clicks made before it.
/// </summary>
public class PagesDebugTests
{
    /// <summary>
    /// The path a player takes: the first OpenMenuPage tap opens settings from landing and the
    /// second opens debug from settings. Waiting on OnPage between the taps matters, because OnPage
    /// also requires the page transition to have finished, so the second tap lands on the settings
    /// page and not mid-change.
    /// </summary>
    private static void OpenDebugPage(MenuPageIdentifier page)
    {
        PagesTests.BootToLanding();
        Game.Tap<OpenMenuPage>(open => open.OpenPage());
        Game.Until(() => PagesTests.OnPage(MenuPageIdentifier.settings), 100);
        Game.Tap<OpenMenuPage>(open => open.OpenPage());
        Game.Until(() => PagesTests.OnPage(MenuPageIdentifier.debug), 100);
        // The debug page itself needs no link; any other debug page is one more tap away from it.
        if (page != MenuPageIdentifier.debug)
        {
            FollowLink(page);
        }
    }

    // A tap on the debug page's button to another debug page.
    private static void FollowLink(MenuPageIdentifier page)
    {
        // m_pageToOpen is private, so it is read by reflection; every link whose target equals the
        // page gets OpenPage, not just the first one found.
        foreach (OpenMenuPage link in Object.FindObjectsOfType<OpenMenuPage>())
        {
            if ((MenuPageIdentifier)typeof(OpenMenuPage).GetField("m_pageToOpen", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(link) == page)
            {
                link.OpenPage();
            }
        }
        // The wait ends only once the target page is current and its transition is done.
        Game.Until(() => PagesTests.OnPage(page), 100);
    }

    // A tap on the debug button: its onClick, as the handler's Awake wired it.
    private static void Click<T>() where T : Component
    {
        // FindObjectOfType takes the first instance it finds, so each handler type is expected
        // once on the page; the frame after lets the handler's state and button text update before
        // the caller asserts.
        Object.FindObjectOfType<T>().GetComponent<Button>().onClick.Invoke();
        Game.Frames(1);
    }

    [Fact]
    public void DebugMenuGivesCurrencyXpMultiplierAndCharactersAndWipesTheSave()
    {
        OpenDebugPage(MenuPageIdentifier.debug);
        Click<DebugGainRingsHandler>();
        Click<DebugModifyXP>();
        Click<DebugModifyGM>();
        // Comparing all three values in one array makes a single failure report rings, red star
        // rings and XP together.
        Assert.Equal(new[] { 500, 15, 100 }, new[] { PlayerState.Instance.Rings, PlayerState.Instance.RedStarRings, PlayerState.Instance.XP });
        Assert.Equal(2.0f, PlayerState.Instance.GlobalMultiplier);
        // Run after the gains, so the reset visibly takes XP from 100 to 0.
        Click<DebugResetAllXP>();
        Assert.Equal(0, PlayerState.Instance.XP);

        Click<DebugUnlockCharsHandler>();
        Assert.True(CharacterUnLocks.Instance.GetIsUnlocked(CharacterDefines.Type.Shadow));
        // After the unlock-all click Tails is unlocked, so one toggle locks Tails, and both Tails
        // buttons then offer their unlock and purchase wording.
        Click<ToggleTAILSLockButtonHandler>();
        Assert.False(CharacterUnLocks.Instance.GetIsUnlocked(CharacterDefines.Type.Tails));
        Assert.Equal("UNLOCK TAILS - for FREE!!!", Object.FindObjectOfType<ToggleTAILSLockButtonHandler>().ButtonText);
        Assert.Equal("PURCHASE TAILS", Object.FindObjectOfType<ToggleTAILSPurchaseButtonHandler>().ButtonText);
        Click<DebugResetToOneChar>();
        // Only slot 1, the middle of the three, keeps a character, and that character is Sonic.
        Assert.Equal(new[] { CharacterDefines.Type.None, CharacterDefines.Type.Sonic, CharacterDefines.Type.None }, new[] { PlayerState.Instance.GetCharacterSlot(0), PlayerState.Instance.GetCharacterSlot(1), PlayerState.Instance.GetCharacterSlot(2) });

        Click<ResetSaveButtonHandler>();
        // The wipe must undo the earlier 500, 15 and 100 and leave 0 rings, 5 red star rings and 0
        // XP.
        Assert.Equal(new[] { 0, 5, 0 }, new[] { PlayerState.Instance.Rings, PlayerState.Instance.RedStarRings, PlayerState.Instance.XP });
        // Covers every click above, so a handler that throws fails the test even if its state
        // asserts passed.
        Assert.False(Game.ExceptionLogged());
    }

    [Fact]
    public void DebugTogglesSwitchFrameCapGyroDifficultyResetInvincibilityAndTheCrasher()
    {
        OpenDebugPage(MenuPageIdentifier.debug);
        // The cap cycles 60, 30, 20 and back to 60, so after four clicks targetFrameRate is 60 and
        // the button reads its default label.
        foreach (int rate in new[] { 60, 30, 20, 60 })
        {
            Click<ToggleFPSDebug>();
            Assert.Equal(rate, Application.targetFrameRate);
        }
        Assert.Equal("FPS: Default", Object.FindObjectOfType<ToggleFPSDebug>().ButtonText);
        // The gyro's starting state varies, so only the change is checked, not a fixed value.
        bool gyro = Input.gyro.enabled;
        Click<ToggleGyroDebug>();
        Assert.NotEqual(gyro, Input.gyro.enabled);
        Click<ToggleResetDifficultyHelper>();
        Assert.True(TracksManager.Instance.m_debugAutoRunResetDiffAndAutoSelectChar);
        Click<DebugCrash>();
        // Only the crasher object becoming active is checked here.
        Assert.True(Object.FindObjectOfType<DebugCrash>().m_crasher.activeSelf);

        // Invincibility is on the abilities sub-page, reached straight from the debug page without
        // going back through landing.
        FollowLink(MenuPageIdentifier.debug_abilities);
        Click<ToggleInvincibilityHandler>();
        Assert.True(CharacterDefaultParameters.Instance.m_characterParameters.m_debugInvincible);
        Assert.Equal("Invincibility: ON", Object.FindObjectOfType<ToggleInvincibilityHandler>().ButtonText);
    }

    [Fact]
    public void DebugPopupsAddInboxRewardsAndQueueTheLevelUpInterstitialsInOrder()
    {
        OpenDebugPage(MenuPageIdentifier.debug_popups);
        Click<DebugAddInboxRewards>();
        Assert.Equal(2, InboxManager.Instance.NumItems);

        // One launch queues five interstitials; each must become the current dialog in the order
        // Character, Feature, MultiplierUpgrade, PrizeBox, Combo and be continued before the next
        // one shows.
        Click<LaunchLevelUpRewardInterstitial>();
        foreach (LevelUpInterstitialDialog.InterstitialRewardType type in new[] { LevelUpInterstitialDialog.InterstitialRewardType.Character,
            LevelUpInterstitialDialog.InterstitialRewardType.Feature, LevelUpInterstitialDialog.InterstitialRewardType.MultiplierUpgrade,
            LevelUpInterstitialDialog.InterstitialRewardType.PrizeBox, LevelUpInterstitialDialog.InterstitialRewardType.Combo })
        {
            Game.Until(() => DialogSystem.Instance.CanLeaveCurrentPage(), 100);
            Assert.Equal(type, ((LevelUpInterstitialDialog)DialogSystem.Instance.CurrentPage).Info.m_type);
            Assert.False(MenuSystem.Instance.CurrentPage.IsInteractable);
            Game.Tap<LevelUpInterstitialDialog>(dialog => dialog.Continue());
        }
        // After the last Continue the dialog system must be empty and the landing page current
        // again before interactivity is checked.
        Game.Until(() => DialogSystem.Instance.Empty && PagesTests.OnPage(MenuPageIdentifier.landing), 100);
        Assert.True(MenuSystem.Instance.CurrentPage.IsInteractable);
    }

    [Fact]
    public void DebugStatusShowsTheFrameRateEvenAfterAPauseAndTheTrustedServerTime()
    {
        Game.Boot();
        // The green colour asserted at the end depends on the server time having become trusted
        // first.
        Game.Until(() => HLTime.GetCurrentTime().IsTrustedTime, 300);
        // Twenty frames at time scale zero pass no game time, the case that could give a NaN frame
        // rate in the loop below.
        Time.timeScale = 0.0f;
        Game.Frames(20);
        Time.timeScale = 1.0f;
        Text fps = Object.FindObjectOfType<FPSText>().GetComponent<Text>();
        Text time = Object.FindObjectOfType<HLTimeText>().GetComponent<Text>();
        // Checking each of the 31 frames, not only the last, catches a NaN that shows briefly
        // after the pause.
        for (int frame = 0; frame < 31; frame++)
        {
            Game.Frames(1);
            Assert.DoesNotContain("NaN", fps.text);
        }
        Assert.Equal("30.00 FPS", fps.text);
        // Only the prefix "HLTime: " plus the date as MM/dd/yy is compared, since the time part
        // moves on between reads.
        Assert.StartsWith("HLTime: " + HLTime.GetCurrentTime().CurrentTime.ToString("MM/dd/yy"), time.text);
        Assert.Equal(Color.green, time.color);
    }
}
