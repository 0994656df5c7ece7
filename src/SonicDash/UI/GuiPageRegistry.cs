/*
 * Turns a page id into a page object, standing in for the page scenes (s_menu_<id>, s_dialog_<id>,
 * s_overlay_<id>). A page is created on first use as a GameObject named after its identifier,
 * under the root tagged for its kind ("Menu Root", "Dialog Root", "Overlay Root"), and kept for
 * later use. Its content comes from the table below: the components of the page object (the page
 * component first), then one child object for each further list, as a scene holds its buttons and
 * widgets. A page missing from the table is a plain MenuPage, DialogPage or OverlayPage. Each
 * dialog also holds a close button.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Lorsalio.Localisation;
using SonicDash.Constants;
using SonicDash.DebugMenu;
using SonicDash.Inventory;
using SonicDash.UI.Content;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SonicDash.UI
{
    /// <summary>
    /// Pages from the menu, dialog and overlay enums share one int key space. Both tables and the
    /// cache are keyed by that int, and a page is built once and then served from the cache.
    /// </summary>
    public sealed class GuiPageRegistry
    {
        /// <summary>
        /// This is the only instance, since the constructor is private.
        /// </summary>
        public static readonly GuiPageRegistry Instance = new GuiPageRegistry();

        /// <summary>
        /// In each entry, list 0 holds the components of the page object, and each later list
        /// becomes one child named after its first type. For example, splash gives a MenuPage
        /// object with one child "OpenMenuPage" that holds an OpenMenuPage and a Button. The page
        /// component itself must be in list 0, because LoadPage looks for it with GetComponent on
        /// the page object alone.
        /// </summary>
        private static readonly Dictionary<int, Type[][]> s_pageContents = new Dictionary<int, Type[][]>
        {
            { (int)MenuPageIdentifier.splash, new[] { new[] { typeof(MenuPage) }, new[] { typeof(OpenMenuPage), typeof(Button) } } },
            { (int)MenuPageIdentifier.landing, new[] { new[] { typeof(LandingPage) },
                new[] { typeof(CharacterSlotSpecificContent) }, new[] { typeof(CharacterSlotSpecificContent) }, new[] { typeof(CharacterSlotSpecificContent) },
                new[] { typeof(SpriteSlotImageSelector), typeof(Image) }, new[] { typeof(SpriteSlotImageSelector), typeof(Image) }, new[] { typeof(SpriteSlotImageSelector), typeof(Image) },
                new[] { typeof(RedStarRingsLabel), typeof(Text) } } },
            { (int)MenuPageIdentifier.characterselect, new[] { new[] { typeof(CharacterSelectPage) },
                new[] { typeof(CharacterSlotSpecificContent) }, new[] { typeof(CharacterSlotSpecificContent) }, new[] { typeof(CharacterSlotSpecificContent) } } },
            { (int)MenuPageIdentifier.settings, new[] { new[] { typeof(MenuPage), typeof(GlobalSettingsHelper) }, new[] { typeof(OpenMenuPage), typeof(Button) } } },
            { (int)MenuPageIdentifier.Events_Info, new[] { new[] { typeof(Content.EventInfo), typeof(MonoBehaviourEvents), typeof(EventInfoThemeUpdater) } } },
            { (int)MenuPageIdentifier.progressLadder, new[] { new[] { typeof(ProgressLadder) }, new[] { typeof(XPProgress) } } },
            { (int)MenuPageIdentifier.events, new[] { new[] { typeof(EventsMenu) } } },
            { (int)MenuPageIdentifier.leaderboards, new[] { new[] { typeof(LeaderboardsMenu) } } },
            { (int)MenuPageIdentifier.results, new[] { new[] { typeof(MenuPage) }, new[] { typeof(DistanceBarHandler), typeof(MonoBehaviourEvents) }, new[] { typeof(CloseOverlayPage), typeof(MonoBehaviourEvents) },
                new[] { typeof(DistanceBarHandler), typeof(MonoBehaviourEvents) }, new[] { typeof(DistanceBarHandler), typeof(MonoBehaviourEvents) } } },
            { (int)MenuPageIdentifier.pause, new[] { new[] { typeof(MenuPage) }, new[] { typeof(RequestPause) }, new[] { typeof(PauseScreenEventInfo) } } },
            { (int)MenuPageIdentifier.debug, new[] { new[] { typeof(MenuPage) },
                new[] { typeof(DebugGainRingsHandler) }, new[] { typeof(DebugModifyXP) }, new[] { typeof(DebugResetAllXP) },
                new[] { typeof(DebugModifyGM) }, new[] { typeof(DebugUnlockCharsHandler) }, new[] { typeof(DebugResetToOneChar) },
                new[] { typeof(ToggleSONICLockButtonHandler) }, new[] { typeof(ToggleTAILSLockButtonHandler) },
                new[] { typeof(ToggleTAILSPurchaseButtonHandler) }, new[] { typeof(ToggleKNUCKLESLockButtonHandler) },
                new[] { typeof(ToggleKNUCKLESPurchaseButtonHandler) }, new[] { typeof(ToggleAMYLockButtonHandler) },
                new[] { typeof(ToggleSTICKSLockButtonHandler) }, new[] { typeof(ResetSaveButtonHandler) },
                new[] { typeof(ToggleResetDifficultyHelper) }, new[] { typeof(ToggleFPSDebug) }, new[] { typeof(ToggleGyroDebug) },
                new[] { typeof(GooglePlayButtonHandler), typeof(Button) }, new[] { typeof(DebugCrash) },
                new[] { typeof(ToggleHUDInvisibleHandler) }, new[] { typeof(ToggleTutorialButtonHandler) },
                new[] { typeof(OpenMenuPage), typeof(Button) }, new[] { typeof(OpenMenuPage), typeof(Button) } } },
            { (int)MenuPageIdentifier.debug_abilities, new[] { new[] { typeof(MenuPage) },
                new[] { typeof(ToggleInvincibilityHandler) }, new[] { typeof(DebugSmashMode) }, new[] { typeof(ToggleTestEnerbeam) } } },
            { (int)MenuPageIdentifier.debug_popups, new[] { new[] { typeof(MenuPage) },
                new[] { typeof(LaunchLevelUpRewardInterstitial) }, new[] { typeof(DebugAddInboxRewards) } } },
            { (int)DialogPageIdentifier.general_information, new[] { new[] { typeof(DialogGeneralInformation) } } },
            { (int)DialogPageIdentifier.tickets, new[] { new[] { typeof(TicketsDialog) } } },
            { (int)DialogPageIdentifier.ticketsconfirm, new[] { new[] { typeof(DialogPage), typeof(TicketsConfirm), typeof(MonoBehaviourEvents) } } },
            { (int)DialogPageIdentifier.turbo_charger, new[] { new[] { typeof(TurboChargerDialog) } } },
            { (int)DialogPageIdentifier.league_ranking, new[] { new[] { typeof(LeagueRankingDialog) } } },
            { (int)DialogPageIdentifier.level_up_interstitial, new[] { new[] { typeof(LevelUpInterstitialDialog) } } },
            { (int)DialogPageIdentifier.won_VIP, new[] { new[] { typeof(DialogPage), typeof(WonVipDialog) } } },
            { (int)DialogPageIdentifier.vip_main, new[] { new[] { typeof(DialogPage), typeof(Vip.VipChecker) } } },
            { (int)DialogPageIdentifier.age_gate, new[] { new[] { typeof(DialogPage), typeof(AgeLimit.AgeGateDialog) } } },
            { (int)MenuPageIdentifier.inbox, new[] { new[] { typeof(MenuPage), typeof(InboxList) }, new[] { typeof(InboxLevelUp) }, new[] { typeof(MissionRewardIcon), typeof(Image) } } },
            { (int)OverlayPageIdentifier.ingameHUD, new[] { new[] { typeof(GameplayHud) }, new[] { typeof(PauseButton), typeof(Button) }, new[] { typeof(DistanceRunLabel), typeof(Text) },
                new[] { typeof(TeamSwapInformation) }, new[] { typeof(OpenOverlayPage), typeof(MonoBehaviourEvents) } } },
            { (int)OverlayPageIdentifier.event_nav, new[] { new[] { typeof(MenuHud) }, new[] { typeof(OpenPreviousMenuPage), typeof(Button) }, new[] { typeof(InboxNotification) }, new[] { typeof(XPProgress) } } },
            { (int)OverlayPageIdentifier.info_results, new[] { new[] { typeof(MissionComplete), typeof(MonoBehaviourEvents) } } },
            { (int)OverlayPageIdentifier.ingame_mission, new[] { new[] { typeof(OverlayPage) }, new[] { typeof(IngameMission), typeof(MonoBehaviourEvents) } } },
            { (int)OverlayPageIdentifier.ingame_event, new[] { new[] { typeof(OverlayPage) }, new[] { typeof(IngameEvent), typeof(MonoBehaviourEvents) } } },
            { (int)OverlayPageIdentifier.ingame_friend_score, new[] { new[] { typeof(OverlayPage) }, new[] { typeof(NextScoreHud) } } },
            { (int)OverlayPageIdentifier.ingame_ringsbanked, new[] { new[] { typeof(RingsBanked) } } },
            { (int)OverlayPageIdentifier.sprite_ingame_feedback, new[] { new[] { typeof(SpriteBehaviourOverlay) }, new[] { typeof(Text) }, new[] { typeof(Image) }, new[] { typeof(Image) } } },
            { (int)OverlayPageIdentifier.ftue_text_box, new[] { new[] { typeof(GenericTextBox) }, new[] { typeof(Text) } } },
            { (int)OverlayPageIdentifier.event_pop_up, new[] { new[] { typeof(EventPopUp) } } },
            { (int)DialogPageIdentifier.character_select_info, new[] { new[] { typeof(DialogPage), typeof(CharacterSelectedInfoDisplay) } } },
            { (int)MenuPageIdentifier.sprite_select, new[] { new[] { typeof(SpriteSelectPage) } } },
            { (int)DialogPageIdentifier.sprite_slot, new[] { new[] { typeof(DialogPage) },
                new[] { typeof(SpriteSlotImageSelector), typeof(Image) }, new[] { typeof(SpriteSlotImageSelector), typeof(Image) }, new[] { typeof(SpriteSlotImageSelector), typeof(Image) } } },
            { (int)DialogPageIdentifier.sprite_evolve_results, new[] { new[] { typeof(DialogPage) }, new[] { typeof(Image) } } },
            { (int)DialogPageIdentifier.event_enter, new[] { new[] { typeof(EventEnterDialog) } } },
            { (int)DialogPageIdentifier.event_advert, new[] { new[] { typeof(DialogContentController) }, new[] { typeof(EventDialogUIButton), typeof(Button) } } },
            { (int)DialogPageIdentifier.event_teaser, new[] { new[] { typeof(DialogContentController) }, new[] { typeof(EventDialogUIButton), typeof(Button) } } },
            { (int)DialogPageIdentifier.cloud_conflict, new[] { new[] { typeof(CloudConflictDialog) } } },
            { (int)DialogPageIdentifier.player_code, new[] { new[] { typeof(PlayerCodeDialog) } } },
            { (int)DialogPageIdentifier.change_name, new[] { new[] { typeof(ChangeNameDialog) } } },
            { (int)DialogPageIdentifier.friend_info, new[] { new[] { typeof(FriendInfoDialog) } } },
            { (int)DialogPageIdentifier.currency_shortfall, new[] { new[] { typeof(DialogGeneralInformation) } } },
            { (int)OverlayPageIdentifier.debug_status, new[] { new[] { typeof(OverlayPage) }, new[] { typeof(FPSText), typeof(Text) }, new[] { typeof(HLTimeText), typeof(Text) },
                new[] { typeof(AssetBundleDebugHelper), typeof(Text) } } },
        };

        // What a page scene would have set up beyond its components: serialized values and event wiring.
        private static readonly Dictionary<int, Action<GameObject>> s_pageSetups = new Dictionary<int, Action<GameObject>>
        {
            { (int)MenuPageIdentifier.splash, page =>
                {
                    // Every lookup in these setups passes true, because the page object is built
                    // switched off. Without true, GetComponentInChildren skips components on
                    // inactive objects, and here it would find nothing.
                    OpenMenuPage openLanding = page.GetComponentInChildren<OpenMenuPage>(true);
                    // This is the OpenMenuPage child from splash's content list, which now points
                    // at the landing page.
                    SetField(openLanding, "m_pageToOpen", MenuPageIdentifier.landing);
                    SetField(openLanding, "m_replaceCurrent", true);
                    // The title, bent along an arc and outlined.
                    Component title = AddLabel(page, "Title", LanguageStringIdentifier.None);
                    // The title object gets an Arc with m_angle set to 30 and a BetterOutline.
                    SetField(title.gameObject.AddComponent<Lorsalio.UI.Arc>(), "m_angle", 30.0f);
                    title.gameObject.AddComponent<Lorsalio.UI.BetterOutline>();
                } },
            { (int)MenuPageIdentifier.landing, page =>
                {
                    // The buttons to the pages a player goes to from the landing page.
                    foreach (MenuPageIdentifier target in new[] { MenuPageIdentifier.settings, MenuPageIdentifier.characterselect, MenuPageIdentifier.events,
                        MenuPageIdentifier.leaderboards, MenuPageIdentifier.progressLadder, MenuPageIdentifier.ringstore, MenuPageIdentifier.sprite_select })
                    {
                        // Each button is named after its target's enum name, for example
                        // "settings", and opens that page with replaceCurrent false.
                        AddPageButton(page, target.ToString(), target, false);
                    }
                    // The turbo charger button opens its dialog; its helper tells of the boost.
                    OpenDialogPage turbo = AddChild(page, "turbo_charger", typeof(Gameplay.TurboChargerHelper)).gameObject.AddComponent<OpenDialogPage>();
                    // The child holds a TurboChargerHelper and an OpenDialogPage but no Button.
                    // Because of that, AddClickSounds, which only wires menu-page openers, adds no
                    // click listener for it.
                    SetField(turbo, "m_pageToOpen", DialogPageIdentifier.turbo_charger);
                } },
            { (int)MenuPageIdentifier.characterselect, page =>
                {
                    // One entry per character, named after it: the level it unlocks at, an owned mark,
                    // and a button that selects it and opens its info dialog.
                    for (CharacterDefines.Type character = CharacterDefines.Type.Sonic; character <= CharacterDefines.Type.Shadow; ++character)
                    {
                        // ++ on the enum steps through every underlying value from Sonic to Shadow
                        // inclusive. The declared order of CharacterDefines.Type therefore decides
                        // which entries are built, for example one object named "Sonic" holding a
                        // Button.
                        GameObject entry = AddChild(page, character.ToString(), typeof(Button)).gameObject;
                        // Each of the three components on an entry gets the same character value,
                        // so the button, the unlock text and the owned mark all refer to one
                        // character.
                        SetField(entry.AddComponent<CharacterSelectButton>(), "m_character", character);
                        CharacterUnlockCostsBinding costs = entry.AddComponent<CharacterUnlockCostsBinding>();
                        SetField(costs, "m_character", character);
                        SetField(costs, "m_unlocksText", AddLabel(entry, "UnlocksAt", LanguageStringIdentifier.None));
                        CharacterOwnershipHelper ownership = entry.AddComponent<CharacterOwnershipHelper>();
                        SetField(ownership, "m_character", character);
                        // The Owned image's enabled follows IsCharacterOwned, so the mark shows
                        // only for owned characters.
                        Bind(ownership, "IsCharacterOwned", AddChild(entry, "Owned", typeof(Image)), "enabled");
                    }
                } },
            { (int)MenuPageIdentifier.sprite_select, page =>
                {
                    // The grid of owned sprites and its item prefab (kept switched off), the buttons to the
                    // sprite store and the slot dialog, and the price of the selected sprite's next upgrade.
                    SpriteSelectPage sprites = page.GetComponent<SpriteSelectPage>();
                    // m_grid gets the RectTransform of the Grid child, where the sprite items are
                    // placed.
                    SetField(sprites, "m_grid", AddChild(page, "Grid", typeof(RectTransform)));
                    GameObject prefabs = AddChild(page, "Prefabs", typeof(RectTransform)).gameObject;
                    // Switching Prefabs off makes the SpriteItem below it inactive in the
                    // hierarchy, so the template item never shows or runs itself.
                    prefabs.SetActive(false);
                    Component item = AddChild(prefabs, "SpriteItem", typeof(SpriteGridItem));
                    item.gameObject.AddComponent<SpriteGridItemEvents>();
                    item.gameObject.AddComponent<Image>();
                    // The field takes the SpriteGridItem component, not its GameObject.
                    SetField(sprites, "m_itemPrefab", item);
                    // This button is named "sprite_drop" and opens the sprite store page without
                    // replacing the current page.
                    AddPageButton(page, MenuPageIdentifier.sprite_drop.ToString(), MenuPageIdentifier.sprite_drop, false);
                    // The "sprite_slot" button opens the slot dialog. It is an OpenDialogPage, so
                    // AddClickSounds adds no click listener to it.
                    SetField(AddChild(page, DialogPageIdentifier.sprite_slot.ToString(), typeof(Button)).gameObject.AddComponent<OpenDialogPage>(), "m_pageToOpen", DialogPageIdentifier.sprite_slot);
                    // With buy set to false, the upgrade item shows only a price, and no
                    // ProductPurchaseHelper is added.
                    ProductPriceHelper upgradePrice = AddStoreItem(page, "SpriteUpgrade", false).GetComponent<ProductPriceHelper>();
                    // The price's cost index is read from the SpriteSelectPage's
                    // SelectedSpriteLevel property instead of a fixed value, and m_liveUpdate is
                    // set to true.
                    SetField(upgradePrice, "m_costIndexSource", ProductPriceHelper.CostIndexSource.Property);
                    SetField(upgradePrice, "m_costIndexReference", Reference(sprites, "SelectedSpriteLevel"));
                    SetField(upgradePrice, "m_liveUpdate", true);
                } },
            // The sprite store: a price and a buy button per sprite.
            { (int)MenuPageIdentifier.sprite_drop, page =>
                {
                    // Each sprite gets a price label and a ProductPurchaseHelper for its product
                    // id.
                    AddStoreItem(page, "SpriteMagnetPup", true);
                    AddStoreItem(page, "SpriteRingBuddy", true);
                } },
            { (int)DialogPageIdentifier.sprite_slot, page =>
                {
                    // The three selectors come back in child order, so they are named slot0, slot1
                    // and slot2, and their m_slot is set to 0, 1 and 2 to match.
                    SpriteSlotImageSelector[] slots = page.GetComponentsInChildren<SpriteSlotImageSelector>(true);
                    for (int slot = 0; slot < slots.Length; ++slot)
                    {
                        slots[slot].name = "slot" + slot;
                        SetField(slots[slot], "m_slot", slot);
                    }
                } },
            { (int)DialogPageIdentifier.sprite_evolve_results, page => AddLabel(page, "Evolved", LanguageStringIdentifier.LABEL_SPRITE_EVOLVED) },
            { (int)DialogPageIdentifier.vip_main, page =>
                {
                    // Whether the player is VIP and for how long, and the VIP subscription's price and buy button.
                    Vip.VipChecker vip = page.GetComponent<Vip.VipChecker>();
                    // VipTime feeds a label's text, while IsVip and IsNotVip each switch the
                    // enabled state of one of two localised labels. With those two properties
                    // opposite, one label shows at a time.
                    Bind(vip, "VipTime", AddLabel(page, "VipTime", LanguageStringIdentifier.None), "text");
                    Bind(vip, "IsVip", AddLabel(page, "VipActive", LanguageStringIdentifier.LABEL_VIP_ACTIVE), "enabled");
                    Bind(vip, "IsNotVip", AddLabel(page, "BecomeVip", LanguageStringIdentifier.LABEL_BECOME_VIP), "enabled");
                    // This adds the price label and buy helper for the VIP subscription product.
                    AddStoreItem(page, "VIPModeSubscription", true);
                } },
            { (int)DialogPageIdentifier.won_VIP, page => Bind(page.GetComponent<WonVipDialog>(), "VipDescription", AddLabel(page, "Description", LanguageStringIdentifier.None), "text") },
            { (int)DialogPageIdentifier.turbo_charger, page =>
                {
                    // Both events are set to new, empty UnityEvents, so the dialog finds non-null
                    // events with no listeners.
                    SetField(page.GetComponent<TurboChargerDialog>(), "m_onNoBoosterActive", new UnityEvent());
                    SetField(page.GetComponent<TurboChargerDialog>(), "m_onBoosterActive", new UnityEvent());
                } },
            { (int)MenuPageIdentifier.events, page =>
                {
                    // One button for each kind of event the page lists (daily, two progress, ranking, global):
                    // it picks its event and opens the event's info page.
                    for (int i = 0; i < 5; ++i)
                    {
                        // Five buttons, event0 to event4, each open Events_Info without replacing
                        // the page, and each also holds an EventButton.
                        AddPageButton(page, "event" + i, MenuPageIdentifier.Events_Info, false).gameObject.AddComponent<EventButton>();
                    }
                } },
            { (int)DialogPageIdentifier.league_ranking, page =>
                {
                    // The new league rank's icon and the promotion's text.
                    SetField(page.GetComponent<LeagueRankingDialog>(), "m_rankIcon", AddChild(page, "RankIcon", typeof(Image)));
                    // The dialog's fields take the Image and Text components of the new RankIcon
                    // and Info children.
                    SetField(page.GetComponent<LeagueRankingDialog>(), "m_infoText", AddChild(page, "Info", typeof(Text)));
                } },
            { (int)MenuPageIdentifier.settings, page =>
                {
                    // Settings' only OpenMenuPage child, from its content list, leads to the debug
                    // page.
                    SetField(page.GetComponentInChildren<OpenMenuPage>(true), "m_pageToOpen", MenuPageIdentifier.debug);
                    // The volume sliders start at the volumes in force and hand their value to the helper.
                    GlobalSettingsHelper helper = page.GetComponent<GlobalSettingsHelper>();
                    // Each slider's value is set before its listener is added. Setting the value
                    // raises onValueChanged, so this order keeps the start value from being handed
                    // back to the helper.
                    Slider music = (Slider)AddChild(page, "music", typeof(Slider));
                    music.value = MonoSingleton<GlobalSettings>.Instance.MusicVolume;
                    music.onValueChanged.AddListener(helper.ChangeMusicVolume);
                    Slider sfx = (Slider)AddChild(page, "sfx", typeof(Slider));
                    sfx.value = MonoSingleton<GlobalSettings>.Instance.SfxVolume;
                    sfx.onValueChanged.AddListener(helper.ChangeSfxVolume);
                } },
            { (int)DialogPageIdentifier.age_gate, page =>
                {
                    // The title, the years slider with its value shown, and the answer (AgeGateDialog.Confirm).
                    AddLabel(page, "Title", LanguageStringIdentifier.LABEL_AGE_GATE_TITLE);
                    // The slider runs from its default minimum of 0 up to 100, in whole steps
                    // only.
                    Slider years = (Slider)AddChild(page, "age", typeof(Slider));
                    years.maxValue = 100.0f;
                    years.wholeNumbers = true;
                    // The Years label under the slider shows the slider's value as text.
                    Bind(years, "value", AddLabel(years.gameObject, "Years", LanguageStringIdentifier.None), "text");
                    AddLabel(page, "YearsLabel", LanguageStringIdentifier.LABEL_AGE_GATE_YEARS);
                    // AgeGateDialog gets the Slider itself in m_years.
                    SetField(page.GetComponent<AgeLimit.AgeGateDialog>(), "m_years", years);
                } },
            { (int)MenuPageIdentifier.inbox, page =>
                {
                    // The list of waiting items, cloned from a switched-off row: title, description, the prize
                    // icon with its amount and the prize's kind; the label shown when there is none.
                    InboxList list = page.GetComponent<InboxList>();
                    // m_list takes the Transform of the VerticalLayoutGroup child, where the rows
                    // go.
                    SetField(list, "m_list", AddChild(page, "List", typeof(VerticalLayoutGroup)).transform);
                    // The row template is switched off right after it is created, so its labels
                    // and icons, added below, start inactive as well.
                    GameObject row = AddChild(page, "Item", typeof(InboxPrizeIcon)).gameObject;
                    row.SetActive(false);
                    AddLabel(row, "Title", LanguageStringIdentifier.None);
                    AddLabel(row, "Description", LanguageStringIdentifier.None);
                    InboxPrizeIcon icon = row.GetComponent<InboxPrizeIcon>();
                    // Substring(2) drops the first two characters of each field name to name the
                    // child. For example, "m_goldRingIcon" gives a child "goldRingIcon" whose
                    // GameObject goes into that field.
                    foreach (string field in new[] { "m_goldRingIcon", "m_redRingIcon", "m_customIcon", "m_xpIcon", "m_vipIcon" })
                    {
                        SetField(icon, field, AddChild(row, field.Substring(2), typeof(Image)).gameObject);
                    }
                    // This relies on the naming in the loop above: "m_customIcon" made the child
                    // "customIcon". If either name changes, Find returns null and this line
                    // throws.
                    SetField(icon, "m_customImage", row.transform.Find("customIcon").GetComponent<Image>());
                    SetField(icon, "m_prizeLabel", AddLabel(row, "Prize", LanguageStringIdentifier.None));
                    // The Kind child holds its own four icon objects, named the same way, for the
                    // PrizeIconController. They are separate from the InboxPrizeIcon's icons
                    // above.
                    GameObject kind = AddChild(row, "Kind", typeof(RectTransform)).gameObject;
                    PrizeIconController kindIcons = row.AddComponent<PrizeIconController>();
                    foreach (string field in new[] { "m_goldRingIcon", "m_redRingIcon", "m_xpIcon", "m_vipIcon" })
                    {
                        SetField(kindIcons, field, AddChild(kind, field.Substring(2), typeof(Image)).gameObject);
                    }
                    // The list gets the row's GameObject as its template and the Empty label's
                    // GameObject as the label shown when there are no items.
                    SetField(list, "m_itemPrefab", row);
                    SetField(list, "m_emptyLabel", AddLabel(page, "Empty", LanguageStringIdentifier.INBOX_EMPTY).gameObject);

                    // The player's level and multiplier, and the prize of the mission under way.
                    InboxLevelUp levelUp = page.GetComponentInChildren<InboxLevelUp>(true);
                    // The InboxLevelUp child from the content list gets two labels whose text
                    // follows its LevelString and GlobalMultiplierString.
                    Bind(levelUp, "LevelString", AddLabel(levelUp.gameObject, "Level", LanguageStringIdentifier.None), "text");
                    Bind(levelUp, "GlobalMultiplierString", AddLabel(levelUp.gameObject, "Multiplier", LanguageStringIdentifier.None), "text");
                    SetField(list, "m_levelUp", levelUp);
                    MissionRewardIcon missionPrize = page.GetComponentInChildren<MissionRewardIcon>(true);
                    // The image on the mission prize object follows its PrizeImage sprite.
                    Bind(missionPrize, "PrizeImage", missionPrize.GetComponent<Image>(), "sprite");
                    GameObject boxTag = AddLabel(missionPrize.gameObject, "BoxTag", LanguageStringIdentifier.None).gameObject;
                    // The box tag label starts switched off.
                    boxTag.SetActive(false);
                    SetField(missionPrize, "m_boxTag", boxTag);
                } },
            { (int)MenuPageIdentifier.pause, page =>
                {
                    // The event panel: title and time left; the progress bar with the last won and the next
                    // prize, or the ranking rows around the player with the row of the next better reward.
                    PauseScreenEventInfo info = page.GetComponentInChildren<PauseScreenEventInfo>(true);
                    // Label, TimeLeft, Progress and Ranking are set through the component's own
                    // members. The remaining parts go into fields by reflection.
                    info.Label = AddChild(info.gameObject, "Label", typeof(Text)).gameObject;
                    info.TimeLeft = AddChild(info.gameObject, "TimeLeft", typeof(Text)).gameObject;
                    info.Progress = AddChild(info.gameObject, "Progress", typeof(EventProgress)).gameObject;
                    // The current and next prize boxes are children of Progress, so they show and
                    // hide with the progress bar.
                    SetField(info, "m_currentProgressPrizeBox", AddChild(info.Progress, "CurrentPrize", typeof(EventPrizebox)).gameObject);
                    SetField(info, "m_nextProgressPrizeBox", AddChild(info.Progress, "NextPrize", typeof(EventPrizebox)).gameObject);
                    info.Ranking = AddChild(info.gameObject, "Ranking", typeof(RectTransform)).gameObject;
                    foreach (string row in new[] { "m_playerAboveRankingEntry", "m_playerRankingEntry", "m_playerBelowRankingEntry", "m_nextRewardPlayerRankingEntry" })
                    {
                        // Each ranking row is named after its field without "m_". For example,
                        // "m_playerRankingEntry" gives "playerRankingEntry", under Ranking.
                        SetField(info, row, AddChild(info.Ranking, row.Substring(2), typeof(RankingEventEntryPicker)).gameObject);
                    }
                    // The promotion divider and the info text are also children of Ranking.
                    SetField(info, "m_promotionDivider", AddChild(info.Ranking, "PromotionDivider", typeof(RectTransform)).gameObject);
                    SetField(info, "m_rankingInfoText", AddChild(info.Ranking, "Info", typeof(Text)));
                } },
            { (int)MenuPageIdentifier.debug, page =>
                {
                    // Buttons to the other debug pages, named after them, and the object the crash test switches on.
                    OpenMenuPage[] links = page.GetComponentsInChildren<OpenMenuPage>(true);
                    // This relies on the debug page's last two content lists being its only
                    // OpenMenuPage children. They come back in child order, so the first leads to
                    // debug_abilities and the second to debug_popups.
                    SetField(links[0], "m_pageToOpen", MenuPageIdentifier.debug_abilities);
                    SetField(links[1], "m_pageToOpen", MenuPageIdentifier.debug_popups);
                    // The two link objects are renamed from "OpenMenuPage" to the pages they open.
                    links[0].name = MenuPageIdentifier.debug_abilities.ToString();
                    links[1].name = MenuPageIdentifier.debug_popups.ToString();
                    // A second rings button that also gives VIP.
                    AddChild(page, "GainRingsAndVip", typeof(Button)).gameObject.AddComponent<DebugGainRingsHandler>().m_addBoomBoost = true;
                    // Crasher is switched off before it gets its parent and its DebugCrasher, so
                    // DebugCrasher does not start until something switches the object on.
                    GameObject crasher = new GameObject("Crasher");
                    crasher.SetActive(false);
                    crasher.transform.SetParent(page.transform, false);
                    crasher.AddComponent<DebugCrasher>();
                    // DebugCrash's public m_crasher is set directly to the inactive Crasher
                    // object.
                    page.GetComponentInChildren<DebugCrash>(true).m_crasher = crasher;
                    // The buttons that send a test push notification to two players and schedule a local notification.
                    SetField(AddChild(page, "TriggerPushNotification", typeof(Button)).gameObject.AddComponent<TriggerPushNotificationDebugHandler>(), "m_message", "Test push notification");
                    // The notification button gets a TriggerNotificationDebugHandler and no
                    // further setup.
                    AddChild(page, "TriggerNotification", typeof(Button)).gameObject.AddComponent<TriggerNotificationDebugHandler>();
                    // The Google Play sign-in button is there on Android alone.
                    page.GetComponentInChildren<GooglePlayButtonHandler>(true).gameObject.AddComponent<PlatformSpecificEnabler>();
                } },
            { (int)MenuPageIdentifier.results, page =>
                {
                    // The results page takes the in-game HUD and the floating score away when it comes up after a run.
                    CloseOverlayPage closeHud = page.GetComponentInChildren<CloseOverlayPage>(true);
                    // The CloseOverlayPage child from the content list closes the in-game HUD.
                    SetField(closeHud, "m_pageToClose", OverlayPageIdentifier.ingameHUD);
                    // A second CloseOverlayPage on the same object closes the floating score, and
                    // one UnityEvent calls both ClosePage methods.
                    CloseOverlayPage closeScore = closeHud.gameObject.AddComponent<CloseOverlayPage>();
                    SetField(closeScore, "m_pageToClose", OverlayPageIdentifier.ingame_floating_score);
                    UnityEvent onEnable = new UnityEvent();
                    onEnable.AddListener(closeHud.ClosePage);
                    onEnable.AddListener(closeScore.ClosePage);
                    // This event is set as m_onEnable on the same object's MonoBehaviourEvents, so
                    // both overlays are closed from it.
                    SetField(closeHud.GetComponent<MonoBehaviourEvents>(), "m_onEnable", onEnable);
                    // Its continue button leads back to the landing page, in place of the results.
                    AddPageButton(page, MenuPageIdentifier.landing.ToString(), MenuPageIdentifier.landing, true);
                } },
            { (int)MenuPageIdentifier.ringstore, page =>
                {
                    // One store item per product: its price (with the gold or red star ring icon) and a buy button.
                    foreach (string productId in new[] { "RedStarRingPack", "Ticket" })
                    {
                        // Both products get a price label and a buy helper.
                        AddStoreItem(page, productId, true);
                    }
                } },
            { (int)DialogPageIdentifier.tickets, page =>
                {
                    // Each TicketsDialog field gets a PropertyReference, not a component: a
                    // label's text or enabled, or a button's interactable.
                    TicketsDialog tickets = page.GetComponent<TicketsDialog>();
                    SetField(tickets, "m_ticketCountdownText", Reference(AddLabel(page, "Countdown", LanguageStringIdentifier.None), "text"));
                    SetField(tickets, "m_nextTicket", Reference(AddLabel(page, "NextTicket", LanguageStringIdentifier.LABEL_TICKET_COUNTDOWN), "text"));
                    SetField(tickets, "m_refillCost", Reference(AddLabel(page, "RefillCost", LanguageStringIdentifier.None), "text"));
                    SetField(tickets, "m_refillText", Reference(AddLabel(page, "Refill", LanguageStringIdentifier.LABEL_TICKET_REFILL), "enabled"));
                    SetField(tickets, "m_buy1TicketText", Reference(AddLabel(page, "BuyTicket", LanguageStringIdentifier.LABEL_TICKET_BUY_TICKET), "enabled"));
                    SetField(tickets, "m_buyTicketsText", Reference(AddLabel(page, "BuyTickets", LanguageStringIdentifier.LABEL_TICKET_BUY_TICKETS), "enabled"));
                    SetField(tickets, "m_advertButton", Reference(AddChild(page, "WatchAdvert", typeof(Button)), "interactable"));
                    SetField(tickets, "m_vipModeButton", Reference(AddChild(page, "VipMode", typeof(Button)), "interactable"));
                    // Find returns the VipMode child made on the line above, which then also opens
                    // the VIP dialog.
                    SetField(page.transform.Find("VipMode").gameObject.AddComponent<OpenDialogPage>(), "m_pageToOpen", DialogPageIdentifier.vip_main);
                } },
            { (int)DialogPageIdentifier.ticketsconfirm, page =>
                {
                    // The Refilled and Full labels are handed over through their enabled property.
                    TicketsConfirm confirm = page.GetComponent<TicketsConfirm>();
                    SetField(confirm, "m_refilledText", Reference(AddLabel(page, "Refilled", LanguageStringIdentifier.LABEL_TICKET_REFILLED), "enabled"));
                    SetField(confirm, "m_maximumText", Reference(AddLabel(page, "Full", LanguageStringIdentifier.LABEL_TICKET_FULL), "enabled"));
                    // The page's MonoBehaviourEvents gets an m_onEnable event that calls
                    // TicketsConfirm.ShowInfo.
                    UnityEvent onEnable = new UnityEvent();
                    onEnable.AddListener(confirm.ShowInfo);
                    SetField(page.GetComponent<MonoBehaviourEvents>(), "m_onEnable", onEnable);
                } },
            { (int)DialogPageIdentifier.cloud_conflict, page =>
                {
                    // The title and info are fixed localised strings; the dialog's own close
                    // button is added in LoadPage.
                    AddLabel(page, "Title", LanguageStringIdentifier.LABEL_CLOUD_CONFLICT_TITLE);
                    AddLabel(page, "Info", LanguageStringIdentifier.LABEL_CLOUD_CONFLICT_INFO);
                } },
            { (int)DialogPageIdentifier.account_found, page =>
                {
                    // account_found has no content entry, so it is a plain DialogPage with its
                    // close button and these two labels.
                    AddLabel(page, "Title", LanguageStringIdentifier.DIALOG_SERVER_ERROR_ACCOUNT_FOUND_TITLE);
                    AddLabel(page, "Info", LanguageStringIdentifier.DIALOG_SERVER_ERROR_ACCOUNT_FOUND);
                } },
            { (int)MenuPageIdentifier.leaderboards, page =>
                {
                    // Add a friend by code (while the server takes friend requests), and change the player's name.
                    Component addFriend = AddChild(page, "addfriend", typeof(Button));
                    // The button opens the player code dialog.
                    SetField(addFriend.gameObject.AddComponent<OpenDialogPage>(), "m_pageToOpen", DialogPageIdentifier.player_code);
                    // The PropertyBinding makes the button's interactable follow
                    // LeaderboardsMenu's IsAddFriendAvailable.
                    PropertyBinding available = addFriend.gameObject.AddComponent<PropertyBinding>();
                    SetField(available, "m_source", Reference(page.GetComponent<LeaderboardsMenu>(), "IsAddFriendAvailable"));
                    SetField(available, "m_target", Reference(addFriend, "interactable"));
                    // The changename button opens the change name dialog.
                    SetField(AddChild(page, "changename", typeof(Button)).gameObject.AddComponent<OpenDialogPage>(), "m_pageToOpen", DialogPageIdentifier.change_name);
                } },
            { (int)DialogPageIdentifier.player_code, page =>
                {
                    AddLabel(page, "Title", LanguageStringIdentifier.LABEL_ENTER_FRIEND_CODE);
                    // PlayerCodeDialog gets the InputField for the code and the Result label.
                    SetField(page.GetComponent<PlayerCodeDialog>(), "m_code", AddChild(page, "code", typeof(InputField)));
                    SetField(page.GetComponent<PlayerCodeDialog>(), "m_result", AddLabel(page, "Result", LanguageStringIdentifier.None));
                } },
            { (int)DialogPageIdentifier.change_name, page =>
                {
                    AddLabel(page, "Title", LanguageStringIdentifier.LABEL_CHANGE_YOUR_NAME);
                    // ChangeNameDialog gets the InputField for the name and the Result label.
                    SetField(page.GetComponent<ChangeNameDialog>(), "m_name", AddChild(page, "name", typeof(InputField)));
                    SetField(page.GetComponent<ChangeNameDialog>(), "m_result", AddLabel(page, "Result", LanguageStringIdentifier.None));
                } },
            { (int)DialogPageIdentifier.friend_info, page =>
                {
                    // These fill FriendInfoDialog's m_name and m_result. Its Show writes to both,
                    // so a friend_info page built without this setup would fail there.
                    SetField(page.GetComponent<FriendInfoDialog>(), "m_name", AddLabel(page, "Name", LanguageStringIdentifier.None));
                    SetField(page.GetComponent<FriendInfoDialog>(), "m_result", AddLabel(page, "Result", LanguageStringIdentifier.None));
                } },
            { (int)OverlayPageIdentifier.event_nav, page =>
                {
                    OpenPreviousMenuPage backButton = page.GetComponentInChildren<OpenPreviousMenuPage>(true);
                    // The back button's m_defaultPage is landing.
                    SetField(backButton, "m_defaultPage", MenuPageIdentifier.landing);
                    // MenuHud gets the back button's GameObject.
                    SetField(page.GetComponent<MenuHud>(), "m_backButton", backButton.gameObject);

                    // The currencies, each a label following the HUD's property. The tickets (the slot's
                    // button buys more: MenuHud.BuyTickets) share their place with the inbox button, which
                    // holds the badge and opens the inbox page; while a dialog is up it takes no taps.
                    MenuHud hud = page.GetComponent<MenuHud>();
                    // The Rings and RedStarRings labels follow the HUD's properties of the same
                    // names as text.
                    Bind(hud, "Rings", AddLabel(page, "Rings", LanguageStringIdentifier.None), "text");
                    Bind(hud, "RedStarRings", AddLabel(page, "RedStarRings", LanguageStringIdentifier.None), "text");
                    GameObject tickets = AddChild(page, "Tickets", typeof(Button)).gameObject;
                    // The Tickets slot starts hidden, while the inbox, which shares its place,
                    // starts shown.
                    tickets.SetActive(false);
                    Bind(hud, "Tickets", AddLabel(tickets, "Count", LanguageStringIdentifier.None), "text");
                    GameObject inbox = page.GetComponentInChildren<InboxNotification>(true).gameObject;
                    // The InboxNotification child from the content list is renamed "inbox" and
                    // given a Button and an OpenMenuPage. AddClickSounds, which runs after this
                    // setup, then wires the button's click to open the inbox.
                    inbox.name = MenuPageIdentifier.inbox.ToString();
                    Button inboxButton = inbox.AddComponent<Button>();
                    SetField(inbox.AddComponent<OpenMenuPage>(), "m_pageToOpen", MenuPageIdentifier.inbox);
                    // Each of these events runs a lambda over the captured tickets, inbox and
                    // inboxButton objects. showTickets and hideTickets always switch the two slots
                    // in opposite directions.
                    SetField(hud, "m_showTickets", Call(() => { tickets.SetActive(true); inbox.SetActive(false); }));
                    SetField(hud, "m_hideTickets", Call(() => { tickets.SetActive(false); inbox.SetActive(true); }));
                    SetField(hud, "m_hideInbox", Call(() => inbox.SetActive(false)));
                    SetField(hud, "m_disableInbox", Call(() => inboxButton.interactable = false));
                    SetField(hud, "m_enableInbox", Call(() => inboxButton.interactable = true));
                    // The listener's opened and closed events call DisableInbox and EnableInbox on
                    // the HUD.
                    DialogSystemListener dialogs = page.AddComponent<DialogSystemListener>();
                    SetField(dialogs, "m_onDialogSystemOpened", Call(hud.DisableInbox));
                    SetField(dialogs, "m_onDialogSystemClosed", Call(hud.EnableInbox));
                } },
        };

        /// <summary>
        /// This cache holds pages by int id. An entry whose page object has been destroyed is
        /// treated as missing and is overwritten when the page is built again.
        /// </summary>
        private readonly Dictionary<int, GuiPage> m_loadedPages = new Dictionary<int, GuiPage>();

        private GuiPageRegistry() { }

        /// <summary>
        /// The page with the passed id if it has been created and is still there, else null.
        /// </summary>
        public T GetGuiPageIfLoaded<T>(int id) where T : GuiPage
        {
            GuiPage page;
            // page != null uses Unity's overloaded equality, so a destroyed page counts as not
            // loaded.
            if (m_loadedPages.TryGetValue(id, out page) && page != null)
            {
                // as T gives null when the stored page is not a T.
                return page as T;
            }
            return null;
        }

        /// <summary>
        /// The page with the passed id, created (switched off, ready to be shown) if it isn't there yet.
        /// </summary>
        public T LoadPage<T>(int id) where T : GuiPage
        {
            T page = GetGuiPageIfLoaded<T>(id);
            if (page != null)
            {
                return page;
            }

            string identifier;
            string rootTag;
            Type pageType;
            // The enums are checked in a fixed order: menu, then dialog, then overlay. An int
            // defined in MenuPageIdentifier is always built as a menu page, and an int found in
            // neither of the first two is taken as an overlay.
            if (Enum.IsDefined(typeof(MenuPageIdentifier), id))
            {
                identifier = ((MenuPageIdentifier)id).ToString();
                rootTag = "Menu Root";
                pageType = typeof(MenuPage);
            }
            else if (Enum.IsDefined(typeof(DialogPageIdentifier), id))
            {
                identifier = ((DialogPageIdentifier)id).ToString();
                rootTag = "Dialog Root";
                pageType = typeof(DialogPage);
            }
            else
            {
                identifier = ((OverlayPageIdentifier)id).ToString();
                rootTag = "Overlay Root";
                pageType = typeof(OverlayPage);
            }

            Type[][] content;
            if (!s_pageContents.TryGetValue(id, out content))
            {
                // Without a content entry, the page object holds only the plain page type for its
                // kind.
                content = new[] { new[] { pageType } };
            }

            GameObject pageObject = new GameObject(identifier);
            // The object is switched off before any component is added, so the page components do
            // not wake until the page is first shown.
            pageObject.SetActive(false);
            GameObject root = GameObject.FindWithTag(rootTag);
            if (root != null)
            {
                // Without a tagged root, the page stays at the top of the scene.
                pageObject.transform.SetParent(root.transform, false);
            }
            // The Canvas goes on first, as GuiPage's camera lookup finds it with GetComponent on
            // the page object.
            pageObject.AddComponent<Canvas>();
            foreach (Type type in content[0])
            {
                pageObject.AddComponent(type);
            }
            for (int i = 1; i < content.Length; ++i)
            {
                // The child takes the short Name of its first type, for example
                // "SpriteSlotImageSelector" for each of three identical children.
                GameObject child = new GameObject(content[i][0].Name);
                child.transform.SetParent(pageObject.transform, false);
                foreach (Type type in content[i])
                {
                    // A type already on the child is not added a second time.
                    if (child.GetComponent(type) == null)
                    {
                        child.AddComponent(type);
                    }
                }
            }

            // Every dialog can be left by its close button.
            if (pageType == typeof(DialogPage))
            {
                // Each page whose kind is dialog gets a child named "close" holding a Button and a
                // CloseDialogPage, including pages built from the table.
                AddChild(pageObject, "close", typeof(Button)).gameObject.AddComponent<CloseDialogPage>();
            }

            Action<GameObject> setup;
            if (s_pageSetups.TryGetValue(id, out setup))
            {
                // The setup runs after all content children exist, since it looks them up and
                // changes them.
                setup(pageObject);
            }
            // Click sounds are wired last, so buttons added by the setup are covered too.
            AddClickSounds(pageObject);

            // T must be on the page object itself. If it is not, page is null and the next line
            // throws.
            page = pageObject.GetComponent<T>();
            // The identifier is the enum member's name, the same as the page object's name.
            page.Identifier = identifier;
            m_loadedPages[id] = page;
            return page;
        }
    
        private static Component AddChild(GameObject page, string name, Type type)
        {
            // false keeps the child's local position, rotation and scale as they are, instead of
            // keeping its world placement. The added component is returned so callers can wire it
            // up or reach its GameObject.
            GameObject child = new GameObject(name);
            child.transform.SetParent(page.transform, false);
            return child.AddComponent(type);
        }

        // A button that opens a menu page.
        private static OpenMenuPage AddPageButton(GameObject page, string name, MenuPageIdentifier target, bool replaceCurrent)
        {
            // The button's object holds a Button and an OpenMenuPage. AddClickSounds later adds
            // the click listener and the positive sound.
            OpenMenuPage button = AddChild(page, name, typeof(Button)).gameObject.AddComponent<OpenMenuPage>();
            SetField(button, "m_pageToOpen", target);
            SetField(button, "m_replaceCurrent", replaceCurrent);
            return button;
        }

        // A store item: the product's price (with the gold or red star ring icon), and a buy button.
        private static Component AddStoreItem(GameObject page, string productId, bool buy)
        {
            // The price label carries the product's name as its object name, a ProductPriceHelper,
            // and two icon children for the two currencies.
            Component price = AddLabel(page, productId, LanguageStringIdentifier.None);
            ProductPriceHelper priceHelper = price.gameObject.AddComponent<ProductPriceHelper>();
            SetField(priceHelper, "m_productID", productId);
            SetField(priceHelper, "m_priceLable", price);
            SetField(priceHelper, "m_goldRingIcon", AddChild(price.gameObject, "GoldRingIcon", typeof(Image)).gameObject);
            SetField(priceHelper, "m_redStarRingIcon", AddChild(price.gameObject, "RedStarRingIcon", typeof(Image)).gameObject);
            if (buy)
            {
                // Only buyable items get a ProductPurchaseHelper, with the same product id.
                SetField(price.gameObject.AddComponent<ProductPurchaseHelper>(), "m_productID", productId);
            }
            return price;
        }

        // The page's buttons to other pages: a click opens the page and sounds (going back, the other sound).
        private static void AddClickSounds(GameObject page)
        {
            // Only OpenMenuPage and OpenPreviousMenuPage objects are covered. Forward buttons get
            // the positive sound and back buttons the negative one.
            foreach (OpenMenuPage open in page.GetComponentsInChildren<OpenMenuPage>(true))
            {
                AddClick(open.GetComponent<Button>(), open.OpenPage, Audio.CommonAudio.AudioType.ButtonPositive);
            }
            foreach (OpenPreviousMenuPage back in page.GetComponentsInChildren<OpenPreviousMenuPage>(true))
            {
                AddClick(back.GetComponent<Button>(), back.OpenPage, Audio.CommonAudio.AudioType.ButtonNegative);
            }
        }

        private static void AddClick(Button button, UnityAction action, Audio.CommonAudio.AudioType sound)
        {
            // An opener without a Button on its own object gets no listener and no sound.
            if (button != null)
            {
                button.onClick.AddListener(action);
                // A ButtonAudio component is added to the same object, with its sound type set.
                SetField(button.gameObject.AddComponent<Audio.ButtonAudio>(), "m_audioType", sound);
            }
        }

        // A label; with a string id it shows that localised string.
        private static Component AddLabel(GameObject page, string name, LanguageStringIdentifier stringId)
        {
            Component text = AddChild(page, name, typeof(Text));
            // With None, the label stays plain, so its text can be set or bound from elsewhere.
            if (stringId != LanguageStringIdentifier.None)
            {
                SetField(text.gameObject.AddComponent<HLLocalisedString>(), "m_stringId", stringId);
            }
            return text;
        }

        // A binding on the target that makes its property follow the source's.
        private static void Bind(Component source, string property, Component target, string targetProperty)
        {
            // The binding lives on the target's object. Its source is the named property of
            // source, and its target is the named property of target.
            PropertyBinding binding = target.gameObject.AddComponent<PropertyBinding>();
            SetField(binding, "m_source", Reference(source, property));
            SetField(binding, "m_target", Reference(target, targetProperty));
        }

        // An event that calls the action.
        private static UnityEvent Call(UnityAction action)
        {
            // This wraps a single action in a UnityEvent, for fields that take an event.
            UnityEvent call = new UnityEvent();
            call.AddListener(action);
            return call;
        }

        private static PropertyReference Reference(Component target, string property)
        {
            // The reference holds the component and the property's name as a string. Nothing here
            // checks that the property exists.
            PropertyReference reference = new PropertyReference();
            reference.target = target;
            reference.property = property;
            return reference;
        }

        private static void SetField(object target, string field, object value)
        {
            // The field is looked up by name among the runtime type's instance fields. A private
            // field declared only on a base class is not found, and a misspelt name makes GetField
            // return null and this line throw. SetValue throws if the value's type does not fit
            // the field.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }
    }
}
