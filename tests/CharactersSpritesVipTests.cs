/*
 * Character select and its info dialog, the sprite pages, VIP: each reached from the landing page
 * by its buttons, as a player would.
 */
using System;
using System.Linq;
using SonicDash;
using SonicDash.Constants;
using SonicDash.Inventory;
using SonicDash.Player;
using SonicDash.Sprites;
using SonicDash.UI;
using SonicDash.UI.Content;
using SonicDash.Vip;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CharactersSpritesVipTests
{
    // Taps the handler of the active component of that type on the object of that name.
    private static void Tap<T>(string name, Action<T> handler) where T : MonoBehaviour
    {
        // Array.Find takes the first match, so the name must be unique among the components of
        // that type; with no match the handler is given null.
        handler(Array.Find(UnityEngine.Object.FindObjectsOfType<T>(), button => button.name == name));
        // Five frames let the tap's effects settle before the caller asserts on them.
        Game.Frames(5);
    }

    private static void OpenFromLanding(MenuPageIdentifier page)
    {
        PagesTests.BootToLanding();
        // The landing page's buttons are named after the page they open, so the enum name finds
        // the button, e.g. "characterselect".
        Tap<OpenMenuPage>(page.ToString(), button => button.OpenPage());
        Game.Until(() => PagesTests.OnPage(page), 200);
    }

    private static string Label(Component page, string name)
    {
        // Passing true also searches inactive children, so labels on hidden rows are found; First
        // throws if no text has that name.
        return page.GetComponentsInChildren<Text>(true).First(text => text.name == name).text;
    }

    private static void Give(int rings, int redStarRings)
    {
        // Both amounts go through one writer under the label "Test currency".
        using (PlayerStateWriter writer = new PlayerStateWriter("Test currency"))
        {
            writer.PlayerState.AddRings(rings);
            writer.PlayerState.AddFreeRedStarRings(redStarRings);
        }
    }

    private static DialogPage InfoDialog
    {
        // Looked up on each read, so it reflects whichever info dialog is loaded at that moment.
        get { return GuiPageRegistry.Instance.GetGuiPageIfLoaded<DialogPage>((int)DialogPageIdentifier.character_select_info); }
    }

    [Fact]
    public void ACharacterIsBoughtPutInTheTeamAndUpgradedForItsXP()
    {
        OpenFromLanding(MenuPageIdentifier.characterselect);
        Assert.Equal("Reach level 1 to unlock", Label(CharacterSelectPage.Instance, "UnlocksAt"));
        // Every player owns the first character from the start.
        Assert.True(CharacterSelectPage.Instance.transform.Find("Sonic/Owned").GetComponent<Image>().enabled);
        // A new player holds 5 red star rings (see the next test), so giving 5 more makes 10, the
        // price shown for Tails.
        Give(500, 5);
        Tap<CharacterSelectButton>("Tails", entry => entry.Select());
        Assert.Equal("Tails", Label(InfoDialog, "NameString"));
        Assert.Equal("10", Label(InfoDialog, "PurchaseCharacterCost"));
        Assert.Equal("+0%", Label(InfoDialog.transform.Find("Levels/Content/Level1"), "ScoreBonusValue"));
        Assert.Equal("250", Label(InfoDialog.transform.Find("Levels/Content/Level2"), "XPBonusValue"));
        // Only the rows in view are drawn.
        Assert.Equal(new[] { true, true, false }, Enumerable.Range(1, 3).Select(level => InfoDialog.transform.Find("Levels/Content/Level" + level + "/Labels").gameObject.activeSelf));

        // Game.Tap is used here because there is only one such display to find; the named Tap is
        // needed only to pick among buttons.
        Game.Tap<CharacterSelectedInfoDisplay>(display => display.PurchaseCharacter());
        Game.Tap<CharacterSelectPage>(page => page.PutInTeam());
        // Tails goes into slot 0, whereas the next test shows Sonic in slot 1 with slots 0 and 2
        // empty.
        Assert.Equal(CharacterDefines.Type.Tails, PlayerState.Instance.GetCharacterSlot(0));
        Assert.True(CharacterSelectPage.Instance.transform.Find("Tails/Owned").GetComponent<Image>().enabled);

        Game.Tap<CharacterSelectPage>(page => page.UpgradeAbilityLevel());
        Assert.Equal(1, PlayerState.Instance.GetCharacterState(CharacterDefines.Type.Tails).UpgradableLevel);
        Assert.Equal(250, PlayerState.Instance.XP);
        // Rings start at 0, so the upgrade used up all 500 rings given.
        Assert.Equal(0, PlayerState.Instance.Rings);
        Assert.False(Game.ExceptionLogged());
    }

    [Fact]
    public void ACharacterShortOfFundsStaysLockedAndALockedOneNeitherJoinsNorUpgrades()
    {
        OpenFromLanding(MenuPageIdentifier.characterselect);
        // Only rings are given, so red star rings stay at the 5 a new player holds, too few for
        // Knuckles.
        Give(5000, 0);
        Tap<CharacterSelectButton>("Knuckles", entry => entry.Select());
        Game.Tap<CharacterSelectedInfoDisplay>(display => display.PurchaseCharacter());
        Assert.False(CharacterUnLocks.Instance.GetIsUnlocked(CharacterDefines.Type.Knuckles));
        Assert.Equal(5, PlayerState.Instance.RedStarRings);

        Game.Tap<CharacterSelectPage>(page => page.PutInTeam());
        Game.Tap<CharacterSelectPage>(page => page.UpgradeAbilityLevel());
        // The team stays as it was at the start: Sonic alone in the middle slot.
        Assert.Equal(new[] { CharacterDefines.Type.None, CharacterDefines.Type.Sonic, CharacterDefines.Type.None },
            Enumerable.Range(0, 3).Select(slot => PlayerState.Instance.GetCharacterSlot(slot)));
        Assert.Equal(0, PlayerState.Instance.GetCharacterState(CharacterDefines.Type.Knuckles).UpgradableLevel);
        // None of the 5000 rings are spent on a character that isn't owned.
        Assert.Equal(5000, PlayerState.Instance.Rings);
    }

    // From the sprite page to the sprite store, where a durable sprite is bought, and back.
    private static DurableSpriteInstance BuySprite()
    {
        Tap<OpenMenuPage>("sprite_drop", button => button.OpenPage());
        Game.Until(() => PagesTests.OnPage(MenuPageIdentifier.sprite_drop), 200);
        // The purchase is made on the store page, which is left with the back button to land on
        // the sprite select page again.
        Tap<ProductPurchaseHelper>("SpriteRingBuddy", item => item.AttemptPurchase());
        Game.Tap<OpenPreviousMenuPage>(back => back.OpenPage());
        Game.Until(() => PagesTests.OnPage(MenuPageIdentifier.sprite_select), 200);
        // "sprite0" is the first grid item; the cast assumes the bought sprite is a durable one.
        Tap<SpriteGridItem>("sprite0", item => item.Select());
        return (DurableSpriteInstance)SpriteSelectPage.Instance.SelectedSprite;
    }

    [Fact]
    public void ASpriteIsBoughtEquippedUpgradedAndEvolvedAndItsAbilityActsInARun()
    {
        OpenFromLanding(MenuPageIdentifier.sprite_select);
        Give(5000, 0);
        DurableSpriteInstance sprite = BuySprite();
        // The purchase took the 5 red star rings a new player holds.
        Assert.Equal(0, PlayerState.Instance.RedStarRings);
        Tap<OpenDialogPage>("sprite_slot", button => button.OpenPage());
        Tap<SpriteSlotImageSelector>("slot1", slot => slot.Equip());
        // Equipping into slot 1 records inventory index 0, the only sprite owned.
        Assert.Equal(0, PlayerState.Instance.GetSpriteInventoryIndexInSlot(1));
        Game.Until(() => DialogSystem.Instance.Empty, 100);
        Assert.Equal("250", Label(SpriteSelectPage.Instance, "SpriteUpgrade"));

        // Four upgrades and then one evolve take the sprite to Level6, spending all 5000 rings
        // given.
        for (int i = 0; i < 4; i++)
        {
            Game.Tap<SpriteSelectPage>(page => page.Upgrade());
        }
        Game.Tap<SpriteSelectPage>(page => page.Evolve());
        Assert.Equal(DurableSprite.Level.Level6, sprite.GetLevel());
        Assert.Equal(50, PlayerState.Instance.XP);
        Assert.Equal(0, PlayerState.Instance.Rings);
        Game.Until(() => DialogSystem.Instance.CurrentPageID == (int)DialogPageIdentifier.sprite_evolve_results, 100);

        DialogSystem.Instance.CloseCurrentPage();
        Game.Tap<OpenPreviousMenuPage>(back => back.OpenPage());
        Game.Until(() => PagesTests.OnPage(MenuPageIdentifier.landing), 200);
        Game.Tap<LandingPage>(landing => landing.StartGame());
        Game.Until(() => GameFlow.Instance.RunInProgress, 600);
        int held = SonicDash.Gameplay.Scoring.Instance.CurrentHeldRings;
        // 10 collected rings raise the held rings by 13; the 3 beyond the 10 come from the
        // equipped sprite's ability.
        SonicDash.Gameplay.Scoring.Instance.AddScore(SonicDash.Gameplay.Scoring.ScoreCriteria.RingsCollected, 10);
        Assert.Equal(held + 13, SonicDash.Gameplay.Scoring.Instance.CurrentHeldRings);
        Assert.False(Game.ExceptionLogged());
    }

    [Fact]
    public void ASpriteShortOfRingsKeepsItsLevelAndEvolvesOnlyAtAnEvolveLevel()
    {
        OpenFromLanding(MenuPageIdentifier.sprite_select);
        // No rings are given first, so the upgrade below cannot be paid for.
        DurableSpriteInstance sprite = BuySprite();
        Game.Tap<SpriteSelectPage>(page => page.Upgrade());
        Assert.Equal(DurableSprite.Level.Level1, sprite.GetLevel());
        Give(5000, 0);
        // Even with 5000 rings, evolving from Level1 does nothing, and no rings are taken.
        Game.Tap<SpriteSelectPage>(page => page.Evolve());
        Assert.Equal(DurableSprite.Level.Level1, sprite.GetLevel());
        Assert.Equal(5000, PlayerState.Instance.Rings);
    }

    private static bool OnDialog(DialogPageIdentifier dialog)
    {
        // The dialog must also report that it can be left, not merely be the current page.
        return DialogSystem.Instance.CurrentPageID == (int)dialog && DialogSystem.Instance.CanLeaveCurrentPage();
    }

    private static void Die()
    {
        Team.Instance.CurrentCharacter.MainTrackMovementController.Die(true);
    }

    [Fact]
    public void VipIsOfferedByTheTicketsDialogAwardedWithItsDialogAndRevivesOnceInARun()
    {
        PagesTests.BootToLanding();
        Game.Tap<MenuHud>(hud => hud.BuyTickets());
        Game.Until(() => OnDialog(DialogPageIdentifier.tickets), 100);
        Tap<OpenDialogPage>("VipMode", button => button.OpenPage());
        Game.Until(() => OnDialog(DialogPageIdentifier.vip_main), 100);
        DialogPage offer = DialogSystem.Instance.CurrentPage;
        // The "BecomeVip" text shows that the offer is for a player who is not yet VIP.
        Assert.True(offer.transform.Find("BecomeVip").GetComponent<Text>().enabled);
        Tap<ProductPurchaseHelper>("VIPModeSubscription", item => item.AttemptPurchase());
        // The purchase attempt alone does not make the player VIP.
        Assert.False(VipManager.Instance.IsVip);
        DialogSystem.Instance.CloseAllPages();
        Game.Until(() => DialogSystem.Instance.Empty, 100);

        Tap<OpenMenuPage>("settings", button => button.OpenPage());
        Game.Until(() => PagesTests.OnPage(MenuPageIdentifier.settings), 100);
        // The settings page's button to the debug page is named "OpenMenuPage", the name of its
        // component type.
        Tap<OpenMenuPage>("OpenMenuPage", button => button.OpenPage());
        Game.Until(() => PagesTests.OnPage(MenuPageIdentifier.debug), 100);
        Tap<SonicDash.DebugMenu.DebugGainRingsHandler>("GainRingsAndVip", button => button.Click());
        Game.Until(() => OnDialog(DialogPageIdentifier.won_VIP), 100);
        Assert.Equal("You won 720 hours of VIP!", Label(DialogSystem.Instance.CurrentPage, "Description"));
        // VIP is granted here through the debug button, after the dialog announcing 720 hours.
        Assert.True(VipManager.Instance.IsVip);

        DialogSystem.Instance.CloseAllPages();
        MenuSystem.Instance.MoveToPage(MenuPageIdentifier.landing);
        Game.Until(() => PagesTests.OnPage(MenuPageIdentifier.landing), 200);
        Game.Tap<LandingPage>(landing => landing.StartGame());
        Game.Until(() => GameFlow.Instance.RunInProgress && Team.Instance.CurrentCharacter.EnableInput, 600);
        Die();
        // The first death uses the free VIP revive, counted in the per-run stat.
        Game.Until(() => PlayerStats.Instance.GetStat(PlayerStats.Stat.FreeVIPRevive_Run) == 1, 300);
        // Waits until the resurrection is over and input is back, so the second death happens in
        // normal play.
        Game.Until(() => !Team.Instance.CurrentCharacter.MainTrackMovementController.IsResurrecting() && Team.Instance.CurrentCharacter.EnableInput, 300);
        Assert.True(GameFlow.Instance.RunInProgress);
        Die();
        // The second death ends the run, so the free revive is given only once per run.
        Game.Until(() => !GameFlow.Instance.RunInProgress, 300);
        Assert.False(Game.ExceptionLogged());
    }

    [Fact]
    public void TheDailyVipOfferComesBackWithTheLandingPageAfterEnoughRuns()
    {
        PagesTests.BootToLanding();
        // Completing this FTUE phase and adding six runs to the count lets the offer be shown once
        // this run ends.
        SonicDash.FTUE.FTUEManager.Instance.CompletePhase(SonicDash.FTUE.FTUEManager.Phase.FTUE_Events, true);
        PlayerStats.Instance.IncreaseStatBy(PlayerStats.GenericStat.NumberOfRuns, 6);
        Game.Tap<LandingPage>(landing => landing.StartGame());
        Game.Until(() => GameFlow.Instance.RunInProgress && Team.Instance.CurrentCharacter.EnableInput, 600);
        Die();
        Game.Until(() => PagesTests.OnPage(MenuPageIdentifier.results), 300);
        Tap<OpenMenuPage>("landing", button => button.OpenPage());
        // Going back to the landing page brings up the VIP offer dialog.
        Game.Until(() => OnDialog(DialogPageIdentifier.vip_main), 200);
    }
}
