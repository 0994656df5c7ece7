/*
 * Boots the game through the Game and Scene helpers, drives its singletons and checks the saved
 * player state, settings and managers, often across a restart that boots again from the same save
 * folder. Boot waits for the menu and dialog stacks to settle, Restart boots from Game.SaveFolder,
 * and Edit commits changes through a scoped PlayerStateWriter. Several tests change process-wide
 * values, such as advert fill, memory size or a social sign-in, and put them back in a finally
 * block so later tests start from the defaults.
 */
using System;
using System.Reflection;
using SonicDash;
using SonicDash.AgeLimit;
using SonicDash.Constants;
using SonicDash.FTUE;
using SonicDash.Inventory;
using SonicDash.Missions;
using SonicDash.Progress;
using SonicDash.Sprites;
using SonicDash.UI;
using SonicDash.UI.Content;
using SonicDash.Utils;
using SonicDash.Vip;
using SocialSignIn;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

// The saved player, settings, tickets, VIP, rewards, characters, sprites, missions, XP and the store.
public class StateTests
{
    /// <summary>
    /// Counts the player state events it receives; the tests register it by event name and read the
    /// counters after a boot or restart.
    /// </summary>
    private class Listener
    {
        public int Created;
        public int Loaded;
        public int Migrated;

        private void Event_PlayerStateCreated(PlayerStateWriter writer)
        {
            Created++;
        }

        private void Event_PlayerStateLoadComplete(PlayerState state)
        {
            Loaded++;
        }

        private void Event_PlayerStateMigrated(PlayerStateWriter writer, PlayerState old, int version)
        {
            Migrated++;
        }
    }

    /// <summary>
    /// Reads a non-public instance field by name; a wrong name gives a null FieldInfo, so GetValue
    /// throws, and a wrong T throws on the cast.
    /// </summary>
    private static T Field<T>(object target, string name)
    {
        return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }

    /// <summary>
    /// Reads an exposed parameter of the settings' master mixer; the bool that GetFloat returns is
    /// ignored.
    /// </summary>
    private static float Mixer(string parameter)
    {
        float value;
        Field<AudioMixer>(GlobalSettings.Instance, "m_masterMixer").GetFloat(parameter, out value);
        return value;
    }

    /// <summary>
    /// The writer is disposed when the using block ends, before the caller checks anything, and the
    /// tests read PlayerState.Instance straight afterwards.
    /// </summary>
    private static void Edit(Action<PlayerState.EditablePlayerState> edit)
    {
        using (PlayerStateWriter writer = new PlayerStateWriter("Test"))
        {
            edit(writer.PlayerState);
        }
    }

    /// <summary>
    /// Waits until the page is current and can be left, so the next tap does not land on a page
    /// that is still opening.
    /// </summary>
    private static void OpenMenu(MenuPageIdentifier page)
    {
        MenuSystem.Instance.MoveToPage(page);
        Game.Until(() => MenuSystem.Instance.CurrentPageID == (int)page && MenuSystem.Instance.CanLeaveCurrentPage(), 300);
    }

    // Boots once the page systems have finished what they were showing (a restart keeps their
    // static state, and one stuck in a transition would never show the first page).
    private static void Boot(string folder = null)
    {
        // After 300 frames the boot goes ahead whether or not both stacks have settled.
        for (int i = 0; i < 300 && !(Settled(MenuSystem.Instance) && Settled(DialogSystem.Instance)); i++)
        {
            Game.Frames(1);
        }
        // With no folder the game boots as a new install; Restart passes the folder the running
        // game saved to, so that save is read back.
        if (folder == null)
        {
            Game.Boot();
        }
        else
        {
            Game.Boot(folder);
        }
    }

    /// <summary>
    /// Any state other than Open or Closed means the stack is still moving.
    /// </summary>
    private static bool Settled<T>(PageStackSystem<T> pages) where T : GuiPage
    {
        return pages.CurrentState == PageStackSystem<T>.State.Open || pages.CurrentState == PageStackSystem<T>.State.Closed;
    }

    private static void Restart()
    {
        Boot(Game.SaveFolder);
    }

    [Fact]
    public void PlayerAndVolumesAreKeptAcrossARestart()
    {
        // The listener is registered before the first boot, so the creation of the new profile is
        // counted.
        Listener listener = new Listener();
        HLEventDispatch.RegisterInterest("PlayerStateCreated", listener);
        HLEventDispatch.RegisterInterest("PlayerStateLoadComplete", listener);
        Boot();
        Assert.Equal(1, listener.Created);
        Assert.Equal(1.0f, PlayerState.Instance.MusicVolume);

        Game.Tap<OpenMenuPage>(p => p.OpenPage());
        Game.Until(() => MenuSystem.Instance.CurrentPageID == (int)MenuPageIdentifier.landing && MenuSystem.Instance.CanLeaveCurrentPage(), 300);
        Game.Tap<OpenMenuPage>(p => p.OpenPage());
        Game.Until(() => MenuSystem.Instance.CurrentPageID == (int)MenuPageIdentifier.settings && MenuSystem.Instance.CanLeaveCurrentPage(), 300);
        Game.Tap<GlobalSettingsHelper>(h => h.ChangeMusicVolume(0.5f));
        Game.Tap<GlobalSettingsHelper>(h => h.ChangeSfxVolume(0.25f));
        // Two sample points of the volume mapping: 0.5 music gives -40 and 0.25 effects gives -60
        // on the mixer.
        Assert.Equal(-40.0f, Mixer("musicVolume"));
        Assert.Equal(-60.0f, Mixer("sfxVolume"));
        Edit(state => state.AddRings(300));
        // Waits for the player id to be logged, then sends the pause message before the restart.
        Game.Until(() => Game.Logged("\"PlayerId\":1001"), 300);
        EngineLoop.SendApplicationMessage("OnApplicationPause", true);
        Restart();
        HLEventDispatch.UnregisterAllInterests(listener);

        // Created stays at 1 while Loaded reaches 2, so the second boot loaded the saved profile
        // and made no new one.
        Assert.Equal(1, listener.Created);
        Assert.Equal(2, listener.Loaded);
        Assert.Equal(0.5f, GlobalSettings.Instance.MusicVolume);
        Assert.Equal(-40.0f, Mixer("musicVolume"));
        Assert.Equal(-60.0f, Mixer("sfxVolume"));
        Assert.Equal(300, PlayerState.Instance.Rings);
        Game.Until(() => Game.Logged("\"OldPlayerId\":1001"), 300);
        Assert.False(Game.ExceptionLogged());
    }

    [Fact]
    public void OlderProfileIsMigratedOnLoad()
    {
        // The profile is marked as API version 5 with FTUE mission 2 and then reloaded; one
        // migration event is expected, the version raised to the current one and the character
        // purchase phase done.
        Boot();
        Edit(state =>
        {
            state.SetProfileAPIVersion(5);
            state.SetFTUEMission(2);
        });
        Listener listener = new Listener();
        HLEventDispatch.RegisterInterest("PlayerStateMigrated", listener);
        Restart();
        HLEventDispatch.UnregisterAllInterests(listener);

        Assert.Equal(1, listener.Migrated);
        Assert.Equal(PlayerState.CurrentProfileAPIVersion, PlayerState.Instance.ProfileAPIVersion);
        Assert.True(FTUEManager.Instance.IsPhaseComplete(FTUEManager.Phase.FTUE_Character_Purchase));
    }

    [Fact]
    public void MutedAudioComesBackWithMusicFadingInOverASecond()
    {
        Boot();
        GlobalSettings.Instance.ChangeMusicVolume(0.5f);
        // Muting drops both mixer groups to -80 but leaves the saved music volume at 0.5.
        GlobalSettings.Instance.TemporarilyMuteAudio();
        Assert.Equal(-80.0f, Mixer("musicVolume"));
        Assert.Equal(-80.0f, Mixer("sfxVolume"));
        Assert.Equal(0.5f, PlayerState.Instance.MusicVolume);

        // Effects come back at once, while music is still between the limits after 15 frames and
        // reaches -40 only after 35.
        GlobalSettings.Instance.RestoreMutedAudio();
        Assert.Equal(0.0f, Mixer("sfxVolume"));
        Game.Frames(15);
        Assert.InRange(Mixer("musicVolume"), -79.0f, -41.0f);
        Game.Frames(20);
        Assert.Equal(-40.0f, Mixer("musicVolume"), 3);
    }

    [Theory]
    [InlineData(20, true)]
    [InlineData(10, false)]
    public void RecordingIsAllowedOnlyForPlayersOldEnough(int age, bool allowed)
    {
        // The age check is applied at once and again after a restart, so the result comes from
        // saved state.
        Boot();
        MonoSingleton<AgeLimitManager>.Instance.SetPlayersAge(age);
        Assert.Equal(allowed, GlobalSettings.Instance.KamcordEnabled);
        Restart();
        Assert.Equal(allowed, GlobalSettings.Instance.KamcordEnabled);
    }

    [Fact]
    public void TicketsRegenerateOnePerIntervalUpToTheCap()
    {
        Boot();
        // The refresh time is set two 420 second intervals plus 100 seconds back; after a frame it
        // moves forward by exactly 840, leaving 100 seconds spent, so about 320 seconds (less the
        // time taken) remain until the next ticket.
        DateTime start = PlayerState.Instance.LastTicketRefresh.AddSeconds(-2 * 420 - 100);
        Edit(state => state.SetLastTicketRefresh(start));
        Game.Frames(1);
        Assert.Equal(3, PlayerState.Instance.Tickets);
        Assert.Equal(start.AddSeconds(2 * 420), PlayerState.Instance.LastTicketRefresh);
        Assert.InRange(TicketManager.Instance.GetTimeUntilNextTicket().TotalSeconds, 310, 320);

        // A day back is far more than eight intervals, and tickets stop at the cap of 8.
        Edit(state => state.SetLastTicketRefresh(start.AddDays(-1)));
        Game.Frames(1);
        Assert.Equal(8, PlayerState.Instance.Tickets);
        Assert.True(TicketManager.Instance.TicketsFull());
    }

    [Fact]
    public void RefillFromTheTicketsDialogPaysRedStarRingsForEachMissingTicket()
    {
        Boot();
        OpenMenu(MenuPageIdentifier.landing);
        Game.Tap<MenuHud>(hud => hud.BuyTickets());
        Game.Until(() => DialogSystem.Instance.IsPageOpen(DialogPageIdentifier.tickets), 100);
        Assert.Equal(14, TicketManager.Instance.CalcRefillCost());
        Game.Tap<TicketsDialog>(dialog => dialog.RefillTickets());
        Assert.Equal(1, PlayerState.Instance.Tickets);
        Assert.Equal(5, PlayerState.Instance.RedStarRings);

        // With 10 more free red star rings the refill tops up to the cap of 8 and leaves 1 ring;
        // spending 3 then leaves 5 tickets.
        Edit(state => state.AddFreeRedStarRings(10));
        Game.Tap<MenuHud>(hud => hud.BuyTickets());
        Game.Until(() => DialogSystem.Instance.IsPageOpen(DialogPageIdentifier.tickets), 100);
        Game.Tap<TicketsDialog>(dialog => dialog.RefillTickets());
        Assert.Equal(8, PlayerState.Instance.Tickets);
        Assert.Equal(1, PlayerState.Instance.RedStarRings);
        Game.Until(() => DialogSystem.Instance.IsPageOpen(DialogPageIdentifier.ticketsconfirm), 100);
        using (PlayerStateWriter writer = new PlayerStateWriter("Event Run Start"))
        {
            TicketManager.Instance.SpendTickets(writer, 3);
        }
        Assert.Equal(5, PlayerState.Instance.Tickets);
    }

    [Fact]
    public void AnAdvertGivesATicketOncePerDay()
    {
        // Advert fill is a static switch, reset in finally so other tests see no fill.
        MoPub.HasFill = true;
        try
        {
            Boot();
            // The player is made old enough first, as the age setting also gates adverts in the
            // recording test.
            MonoSingleton<AgeLimitManager>.Instance.SetPlayersAge(20);
            OpenMenu(MenuPageIdentifier.landing);
            Game.Tap<MenuHud>(hud => hud.BuyTickets());
            Game.Until(() => DialogSystem.Instance.IsPageOpen(DialogPageIdentifier.tickets), 100);
            Game.Tap<TicketsDialog>(dialog => dialog.WatchAdvert());
            Assert.Equal(2, PlayerState.Instance.Tickets);
            Assert.Equal(1, PlayerState.Instance.NumTicketAdsUsed);
            Assert.False(TicketManager.Instance.IsAllowedToWatchAdvert());

            // Moving the last watched time 25 hours back resets the daily advert count on the next
            // frame.
            Edit(state => state.SetWatchedLastTicketRefresh(DateTime.Now.AddHours(-25)));
            Game.Frames(1);
            Assert.Equal(0, PlayerState.Instance.NumTicketAdsUsed);
            Assert.True(TicketManager.Instance.IsAllowedToWatchAdvert());
        }
        finally
        {
            MoPub.HasFill = false;
        }
    }

    [Fact]
    public void VipWidensTheTicketCapAndGivesAFreeReviveUntilItRunsOut()
    {
        // While VIP the ticket cap is 12 and one free revive is given; each win adds 720 hours to
        // the subscription.
        Boot();
        VipManager vip = VipManager.Instance;
        WinVip();
        Assert.True(vip.IsVip);
        Assert.Equal(12, PlayerState.Instance.Tickets);
        Assert.Equal(1, vip.CurrentVipFreeRevives);
        WinVip();
        Assert.Equal(2 * 720, PlayerState.Instance.VipDurationHours);
        // The lower bound allows 60 seconds to pass between the award and the check.
        Assert.InRange(vip.GetRemainingVIPTimeInSeconds(), 2 * 720 * 3600 - 60, 2 * 720 * 3600);

        // Backdating the subscription by one hour more than its length ends VIP at once: cap back
        // to 8, no revives, no time left, and a new win starts again from 720 hours instead of
        // adding to the old total.
        Edit(state => state.SetVipSubscriptionDate(DateTime.UtcNow.AddHours(-2 * 720 - 1)));
        Assert.False(vip.IsVip);
        Assert.Equal(8, TicketManager.Instance.MaxPlayerTickets);
        Assert.Equal(0, vip.CurrentVipFreeRevives);
        Assert.Equal(0, vip.GetRemainingVIPTimeInSeconds());
        WinVip();
        Assert.Equal(720, PlayerState.Instance.VipDurationHours);
    }

    /// <summary>
    /// Awards one VIPModePaidFirstTime prize through its own writer, as a real purchase would.
    /// </summary>
    private static void WinVip()
    {
        using (PlayerStateWriter writer = new PlayerStateWriter("Won VIP"))
        {
            MonoSingleton<PrizeManager>.Instance.AwardPrize("VIPModePaidFirstTime", 1, true, writer);
        }
    }

    [Fact]
    public void VipUpsellIsQueuedOnceADayAfterEnoughRuns()
    {
        Boot();
        DailyVipUpsellManager upsell = DailyVipUpsellManager.Instance;
        // The events phase of the FTUE is completed first; six runs are not enough, a seventh
        // queues vip_main, and a second try on the same day is refused.
        FTUEManager.Instance.CompletePhase(FTUEManager.Phase.FTUE_Events, true);
        PlayerStats.Instance.IncreaseStatBy(PlayerStats.GenericStat.NumberOfRuns, 6);
        Assert.False(upsell.TryShowVipUpsell());
        PlayerStats.Instance.IncreaseStatBy(PlayerStats.GenericStat.NumberOfRuns, 1);
        Assert.True(upsell.TryShowVipUpsell());
        Assert.True(DialogSystem.Instance.IsPageInStack((int)DialogPageIdentifier.vip_main));
        Assert.False(upsell.TryShowVipUpsell());
    }

    [Fact]
    public void AchievementProgressIsSavedAndReportedToThePlatform()
    {
        // A fake Game Center account is signed in before the boot and signed out in finally.
        SocialAccounts.MakeAvailable("GameCenter", new SocialAccount("gc1", "Player"));
        SocialAccounts.SignIn("GameCenter");
        try
        {
            Boot();
            PlayerStats.Instance.IncreaseStatBy(PlayerStats.GenericStat.DistanceRun, 500);
            Game.Frames(2);
            // 500 distance is half of the first achievement, saved as FirstSteps and reported
            // under the platform's own id; none is unlocked yet.
            Assert.Equal(50.0f, PlayerState.Instance.GetAchievementProgress("FirstSteps"));
            Assert.Equal(50.0f, SocialAccounts.Achievements["achievement_run_1km"]);
            Assert.Equal(0, AchievementsManager.Instance.CalcNumAchievementsUnlocked());

            // The reported list is cleared before the restart, so the entry found afterwards was
            // reported again from the saved progress.
            SocialAccounts.Achievements.Clear();
            Restart();
            Assert.Equal(50.0f, SocialAccounts.Achievements["achievement_run_1km"]);
        }
        finally
        {
            SocialAccounts.SignOut("GameCenter");
        }
    }

    [Fact]
    public void DistancePrizeIsAwardedAndInboxItemsShowTheBadgeUntilClaimed()
    {
        Boot();
        OpenMenu(MenuPageIdentifier.landing);
        DistancePrizeManager prizes = DistancePrizeManager.Instance;
        // The first distance prize from zero pays 100 rings.
        prizes.GetDistancePrizeForTarget(prizes.CalcNextDistancePrizeLevel(0)).Award(false);
        Assert.Equal(100, PlayerState.Instance.Rings);

        // The inbox badge follows the item count one frame after an item is added or claimed;
        // claiming 3 red star rings is expected to leave 8 in total.
        GameObject badge = UnityEngine.Object.FindObjectOfType<InboxNotification>().transform.Find("Badge").gameObject;
        Assert.False(badge.activeSelf);
        InboxManager.Instance.AddItem(Lorsalio.Localisation.LanguageStringIdentifier.INBOX_DEFAULT_TITLE, Lorsalio.Localisation.LanguageStringIdentifier.INBOX_DEFAULT_TITLE, "RedStarRing", 3);
        Game.Frames(1);
        Assert.True(badge.activeSelf);
        InboxManager.Instance.ClaimAllItems();
        Game.Frames(1);
        Assert.False(badge.activeSelf);
        Assert.Equal(8, PlayerState.Instance.RedStarRings);
    }

    /// <summary>
    /// A distance equal to a threshold starts its own segment: 25 runs from 25 to 50, while 7 runs
    /// from 5 to 10.
    /// </summary>
    [Theory]
    [InlineData(0, 0, 1)]
    [InlineData(7, 5, 10)]
    [InlineData(25, 25, 50)]
    public void DistanceBarSegmentRunsBetweenTheThresholdsAroundTheDistance(int km, int start, int next)
    {
        Boot();
        Assert.Equal(start, DistancePrizeManager.Instance.CalcNextDistancePrizeLevelStart(km));
        Assert.Equal(next, DistancePrizeManager.Instance.CalcNextDistancePrizeLevel(km));
    }

    [Fact]
    public void CharactersAreBoughtAndUpgradedOnlyWithEnoughCurrency()
    {
        Boot();
        CharacterUnLocks unlocks = CharacterUnLocks.Instance;
        CharacterAbilityLevels levels = CharacterAbilityLevels.Instance;
        // A purchase with no red star rings leaves Tails locked; 5 free rings buy it exactly and
        // open the purchase_confirmed dialog.
        unlocks.PurchaseCharacter(CharacterDefines.Type.Tails);
        Assert.False(unlocks.GetIsUnlocked(CharacterDefines.Type.Tails));
        Edit(state => state.AddFreeRedStarRings(5));
        unlocks.PurchaseCharacter(CharacterDefines.Type.Tails);
        Assert.True(unlocks.GetIsUnlocked(CharacterDefines.Type.Tails));
        Assert.Equal(0, PlayerState.Instance.RedStarRings);
        Assert.True(DialogSystem.Instance.IsPageInStack((int)DialogPageIdentifier.purchase_confirmed));

        // With no rings the upgrade does nothing; 500 rings pay exactly for level 1, and the next
        // level costs 1000.
        levels.Upgrade(CharacterDefines.Type.Tails);
        Assert.Equal(0, levels.GetUpgradableLevel(CharacterDefines.Type.Tails));
        Edit(state => state.AddRings(500));
        levels.Upgrade(CharacterDefines.Type.Tails);
        Assert.Equal(1, levels.GetUpgradableLevel(CharacterDefines.Type.Tails));
        Assert.Equal(0, PlayerState.Instance.Rings);
        Assert.Equal(1000, levels.CalcNextAbilityLevelCost(CharacterDefines.Type.Tails));
        // Knuckles has not been bought in this test, so it cannot be upgraded.
        Assert.False(levels.CanUpgrade(CharacterDefines.Type.Knuckles));
    }

    [Theory]
    [InlineData(SupportedDevices.Type.AndroidHi, SupportedFeatures.FeatureType.DetailedUI, true)]
    [InlineData(SupportedDevices.Type.AndroidUltraLo, SupportedFeatures.FeatureType.DetailedUI, false)]
    [InlineData(SupportedDevices.Type.AndroidUltraLo, SupportedFeatures.FeatureType.Ads, true)]
    public void ObjectNeedingAFeatureIsRemovedOnDevicesWithoutIt(SupportedDevices.Type device, SupportedFeatures.FeatureType feature, bool kept)
    {
        // The device class is chosen from system memory, 512 for the lowest tier and 4096
        // otherwise, and the default is put back in finally.
        SystemInfo.systemMemorySize = device == SupportedDevices.Type.AndroidUltraLo ? 512 : 4096;
        try
        {
            GameObject gated = new GameObject("Gated");
            // The object is kept inactive until the required feature is set, as Unity runs a
            // component's startup callbacks only on activation.
            gated.SetActive(false);
            Scene.Set(gated.AddComponent<GameObjectDestroyer>(), "m_requiredFeature", feature);
            gated.SetActive(true);
            Game.Frames(1);
            // Unity's overloaded null check is true for a destroyed object, which is how removal
            // is detected.
            Assert.Equal(kept, gated != null);
        }
        finally
        {
            SystemInfo.systemMemorySize = 4096;
        }
    }

    [Fact]
    public void StoreShowsPricesAndSellsForRingsWhileTheAppStoreLeavesPurchasesUnpaid()
    {
        Boot();
        OpenMenu(MenuPageIdentifier.ringstore);
        ProductPriceHelper[] prices = UnityEngine.Object.FindObjectsOfType<ProductPriceHelper>();
        ProductPriceHelper ticket = Array.Find(prices, price => price.ProductID == "Ticket");
        ProductPriceHelper pack = Array.Find(prices, price => price.ProductID == "RedStarRingPack");
        Assert.Equal("2", ticket.GetComponent<UnityEngine.UI.Text>().text);
        Assert.True(ticket.transform.Find("RedStarRingIcon").gameObject.activeSelf);
        Assert.False(ticket.transform.Find("GoldRingIcon").gameObject.activeSelf);
        // The pack has no store response, so it shows the unknown price text, while the ticket is
        // priced at 2 red star rings with the red icon shown.
        Assert.Equal(Lorsalio.Store.UnknownResponseString, pack.GetComponent<UnityEngine.UI.Text>().text);

        ticket.GetComponent<ProductPurchaseHelper>().AttemptPurchase();
        Assert.Equal(2, PlayerState.Instance.Tickets);
        Assert.Equal(3, PlayerState.Instance.RedStarRings);
        // The pack purchase and a ProvideContent event for it do not change red star rings.
        pack.GetComponent<ProductPurchaseHelper>().AttemptPurchase();
        HLEventDispatch.GenerateEvent("ProvideContent", "", 1, default(Lorsalio.ProvideContentSource), "red_star_rings_50", "t1", "", "", "", 0L, "");
        Assert.Equal(3, PlayerState.Instance.RedStarRings);
    }

    /// <summary>
    /// Starts a run from the landing page, waits up to 900 for it to begin, applies the stat
    /// change, then quits with two frames on either side so the end of the run is processed.
    /// </summary>
    private static void Run(Action during)
    {
        OpenMenu(MenuPageIdentifier.landing);
        Game.Tap<LandingPage>(page => page.StartGame());
        Game.Until(() => GameFlow.Instance.RunInProgress, 900);
        during();
        Game.Frames(2);
        GameFlow.Instance.ForceQuitRun();
        Game.Frames(2);
    }

    [Fact]
    public void MissionsCompleteFromRunStatsAndTheirChainsMoveOnWithRewardsInTheInbox()
    {
        Boot();
        int start = Time.frameCount;
        // 600 distance completes the first FTUE mission, sends 10 red star rings to the inbox and
        // counts toward chain A without finishing its first step.
        Run(() => PlayerStats.Instance.IncreaseStatBy(PlayerStats.GenericStat.DistanceRun, 600));
        Console.WriteLine("run frames " + (Time.frameCount - start));
        Assert.Equal(1, PlayerState.Instance.FTUEMission);
        Assert.Equal(1, InboxManager.Instance.NumItems);
        InboxManager.InboxItem item = PlayerState.Instance.LocalInboxItems[0];
        Assert.Equal("RedStarRing", item.ProductID);
        Assert.Equal(10, item.Quantity);
        Assert.False(string.IsNullOrEmpty(item.Description));
        Assert.Equal(0, PlayerState.Instance.ChainAMissionIndex);
        Assert.InRange(PlayerState.Instance.ChainAMissionProgress, 600, 1999);
        Assert.Equal(1, PlayerState.Instance.ChainAMissionRuns);

        // A further 1400 makes 2000 in total, which completes chain A's first mission: the index
        // moves on, progress resets, a gold ring reward is added and A_Rings becomes current.
        Run(() => PlayerStats.Instance.IncreaseStatBy(PlayerStats.GenericStat.DistanceRun, 1400));
        Console.WriteLine("run frames " + (Time.frameCount - start));
        Assert.Equal(1, PlayerState.Instance.ChainAMissionIndex);
        Assert.Equal(0, PlayerState.Instance.ChainAMissionProgress);
        Assert.Equal("GoldRing", PlayerState.Instance.LocalInboxItems[1].ProductID);
        Assert.Equal("A_Rings", MissionManager.Instance.GetCurrentMission(true).name);
        Assert.Equal(2, PlayerStats.Instance.GetStat(PlayerStats.Stat.MissionsCompleted_TotalProfile));
    }

    [Fact]
    public void BoughtSpriteUpgradesWithRingsEvolvesAndKeepsItsLevel()
    {
        Boot();
        // The sprite costs all of the player's red star rings; putting it in slot 0 gives a 1.05
        // ring multiplier.
        Vendor.Instance.AttemptPurchase("SpriteRingBuddy", 0, true, null);
        Assert.Equal(0, PlayerState.Instance.RedStarRings);
        Edit(state => state.SetSpriteSlot(0, 0));
        DurableSpriteInstance sprite = (DurableSpriteInstance)SpriteInventory.Instance.GetSpriteInSlot(0);
        Assert.Equal(1.05f, RingMultiplier());

        sprite.Upgrade();
        Assert.Equal(DurableSprite.Level.Level1, sprite.GetLevel());
        // With no rings the first upgrade fails at Level1; the added total pays exactly five
        // upgrades, taking it to Level6, the teen form, with 50 XP, one evolution counted and a
        // 1.3 multiplier.
        Edit(state => state.AddRings(250 + 500 + 750 + 1000 + 2500));
        for (int i = 0; i < 5; i++)
        {
            sprite.Upgrade();
        }
        Assert.Equal(DurableSprite.Level.Level6, sprite.GetLevel());
        Assert.True(sprite.IsTeen());
        Assert.Equal(0, PlayerState.Instance.Rings);
        Assert.Equal(50, PlayerState.Instance.XP);
        Assert.Equal(1, PlayerStats.Instance.GetStat(PlayerStats.Stat.SpritesEvolved_TotalProfile));
        Assert.Equal(1.3f, RingMultiplier());

        // The level and multiplier are checked again after loading the save.
        Restart();
        Assert.Equal(DurableSprite.Level.Level6, ((DurableSpriteInstance)SpriteInventory.Instance.GetSpriteInSlot(0)).GetLevel());
        Assert.Equal(1.3f, RingMultiplier());
    }

    /// <summary>
    /// Gets the equipped ring multiplier behaviour together with the sprite instance it belongs to.
    /// </summary>
    private static float RingMultiplier()
    {
        SpriteInstance instance;
        return SpriteInventory.Instance.GetEquippedBehaviour<SonicDash.SpriteBehaviour.RingMultiplierBehaviour>(out instance).GetMultiplier(instance);
    }

    [Fact]
    public void XPPrizeRaisesTheLevelAndItsScoreMultiplier()
    {
        Boot();
        using (PlayerStateWriter writer = new PlayerStateWriter("XP prize"))
        {
            // 300 XP is expected to give level 2 with a 1.5 global multiplier.
            MonoSingleton<PrizeManager>.Instance.AwardPrize("XP", 300, true, writer);
        }
        Assert.Equal(300, PlayerState.Instance.XP);
        Assert.Equal(2, PlayerState.Instance.GetXPLevel);
        Assert.Equal(1.5f, ProgressLadderManager.Instance.GetGlobalMultiplierForLevel(PlayerState.Instance.GetXPLevel));
    }

    /// <summary>
    /// 99 is below the first step at 100, 3999 is still level 6, and 100000 gives 7, the highest
    /// level the test expects.
    /// </summary>
    [Theory]
    [InlineData(99, 0)]
    [InlineData(100, 1)]
    [InlineData(3999, 6)]
    [InlineData(100000, 7)]
    public void XPLevelIsTheFirstLadderStepNotYetReached(int xp, int level)
    {
        Boot();
        Assert.Equal(level, ProgressLadderManager.Instance.GetLevelForXp(xp));
    }

    [Fact]
    public void SpeedFollowsTheLevelCurvesLaidEndToEnd()
    {
        // Three levels with a linear curve: minimums 10, 20, 30, maximums 20, 30, 40 and durations
        // 10, 20, 30, for a total of 60.
        SpeedDescriptor speed = new GameObject("Speed").AddComponent<SpeedDescriptor>();
        SpeedDescriptor.SpeedHolder[] levels = new SpeedDescriptor.SpeedHolder[3];
        for (int i = 0; i < levels.Length; i++)
        {
            levels[i] = new SpeedDescriptor.SpeedHolder();
            levels[i].m_ProgressCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
            levels[i].m_minSpeed = 10 * (i + 1);
            levels[i].m_MaxSpeed = 10 * (i + 2);
            levels[i].m_Duration = 10 * (i + 1);
        }
        Scene.Set(speed, "m_speeds", levels);
        float local;

        // Progress 5 is halfway through level 0, giving 15; progress 20 is 10 into level 1's 20,
        // giving 20 + 10 × 0.5 = 25.
        Assert.Equal(15.0f, speed.GetSpeedAtProgress(5), 3);
        Assert.Equal(25.0f, speed.GetSpeedAtProgress(20), 3);
        // 75 minus the 10 and 20 of the first two levels leaves 45 inside level 2.
        speed.IncreaseProgress(75);
        Assert.Equal(2, speed.GetProgressLevel(out local));
        Assert.Equal(45.0f, local);
        speed.SetProgressToLevel(1, false);
        Assert.Equal(15.0f, speed.GetProgress());
        speed.SetProgressToLevel(2, true);
        // With true, level 2 starts at 30, the sum of the two earlier durations.
        Assert.Equal(30.0f, speed.GetProgress());
        Assert.Equal(60.0f, speed.GetMaxProgress());
    }

    private class Element : Visitable
    {
        public void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }
    }

    [Fact]
    public void VisitorCallsOnlyTheHandlerOfTheElementsType()
    {
        Visitor visitor = new Visitor();
        Visitable visited = null;
        // Accepting before any handler is added must neither throw nor record anything.
        new Element().Accept(visitor);
        visitor.AddVisitor(typeof(Element), (element, by) => visited = element);
        Element accepted = new Element();
        accepted.Accept(visitor);
        Assert.Same(accepted, visited);
    }

    [Fact]
    public void MatrixGivesBackTheTranslationAndRotationItWasMadeFrom()
    {
        Vector3 position = new Vector3(1, 2, 3);
        Quaternion rotation = Quaternion.Euler(10, 20, 30);
        Matrix4x4 matrix = Matrix4x4.TRS(position, rotation, Vector3.one);
        Assert.Equal(position, Vector3Extensions.ExtractTranslationFromMatrix(ref matrix));
        Quaternion extracted = QuaternionExtensions.ExtractRotationFromMatrix(ref matrix);
        // Rotations are compared by the vectors they turn rather than by components, since a
        // quaternion and its negation are the same rotation.
        Assert.True((rotation * Vector3.forward - extracted * Vector3.forward).magnitude < 0.001f);
        Assert.True((rotation * Vector3.up - extracted * Vector3.up).magnitude < 0.001f);
    }

    [Theory]
    [InlineData(Tweens.Method.Linear)]
    [InlineData(Tweens.Method.EaseIn)]
    [InlineData(Tweens.Method.EaseOut)]
    [InlineData(Tweens.Method.EaseInOut)]
    [InlineData(Tweens.Method.BounceIn)]
    [InlineData(Tweens.Method.BounceOut)]
    public void EveryTweenRunsFromZeroToOne(Tweens.Method method)
    {
        // Inputs outside 0 to 1 are expected to clamp to the ends, and the extra true flag still
        // gives 1 at the end of the range.
        Assert.Equal(0.0f, Tweens.Sample(method, -1.0f), 2);
        Assert.Equal(1.0f, Tweens.Sample(method, 2.0f), 2);
        Assert.Equal(1.0f, Tweens.Sample(method, 1.0f, true), 2);
    }
}
