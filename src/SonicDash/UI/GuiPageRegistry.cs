/*
 * Turns a page id into a page object, standing in for the page scenes (s_menu_<id>, s_dialog_<id>,
 * s_overlay_<id>). A page is created on first use as a GameObject named after its identifier,
 * under the root tagged for its kind ("Menu Root", "Dialog Root", "Overlay Root"), and kept for
 * later use. Its content comes from the table below: the components of the page object (the page
 * component first), then one child object for each further list, as a scene holds its buttons and
 * widgets. A page missing from the table is a plain MenuPage, DialogPage or OverlayPage.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Lorsalio.Localisation;
using SonicDash.DebugMenu;
using SonicDash.UI.Content;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SonicDash.UI
{
    public sealed class GuiPageRegistry
    {
        public static readonly GuiPageRegistry Instance = new GuiPageRegistry();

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
            { (int)MenuPageIdentifier.Events_Info, new[] { new[] { typeof(Content.EventInfo), typeof(MonoBehaviourEvents) } } },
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
            { (int)OverlayPageIdentifier.ingameHUD, new[] { new[] { typeof(GameplayHud) }, new[] { typeof(PauseButton), typeof(Button) }, new[] { typeof(DistanceRunLabel), typeof(Text) },
                new[] { typeof(TeamSwapInformation) }, new[] { typeof(OpenOverlayPage), typeof(MonoBehaviourEvents) } } },
            { (int)OverlayPageIdentifier.event_nav, new[] { new[] { typeof(MenuHud) }, new[] { typeof(OpenPreviousMenuPage), typeof(Button) }, new[] { typeof(InboxNotification) }, new[] { typeof(XPProgress) } } },
            { (int)OverlayPageIdentifier.ingame_mission, new[] { new[] { typeof(OverlayPage) }, new[] { typeof(IngameMission), typeof(MonoBehaviourEvents) } } },
            { (int)OverlayPageIdentifier.ingame_event, new[] { new[] { typeof(OverlayPage) }, new[] { typeof(IngameEvent), typeof(MonoBehaviourEvents) } } },
            { (int)OverlayPageIdentifier.ingame_friend_score, new[] { new[] { typeof(OverlayPage) }, new[] { typeof(NextScoreHud) } } },
            { (int)OverlayPageIdentifier.ingame_ringsbanked, new[] { new[] { typeof(RingsBanked) } } },
            { (int)OverlayPageIdentifier.sprite_ingame_feedback, new[] { new[] { typeof(SpriteBehaviourOverlay) }, new[] { typeof(Text) }, new[] { typeof(Image) }, new[] { typeof(Image) } } },
            { (int)OverlayPageIdentifier.ftue_text_box, new[] { new[] { typeof(GenericTextBox) }, new[] { typeof(Text) } } },
            { (int)OverlayPageIdentifier.event_pop_up, new[] { new[] { typeof(EventPopUp) } } },
            { (int)DialogPageIdentifier.character_select_info, new[] { new[] { typeof(DialogPage), typeof(CharacterSelectedInfoDisplay) } } },
            { (int)DialogPageIdentifier.event_enter, new[] { new[] { typeof(EventEnterDialog) } } },
            { (int)DialogPageIdentifier.event_advert, new[] { new[] { typeof(DialogContentController) }, new[] { typeof(EventDialogUIButton), typeof(Button) } } },
            { (int)DialogPageIdentifier.event_teaser, new[] { new[] { typeof(DialogContentController) }, new[] { typeof(EventDialogUIButton), typeof(Button) } } },
            { (int)OverlayPageIdentifier.debug_status, new[] { new[] { typeof(OverlayPage) }, new[] { typeof(FPSText), typeof(Text) }, new[] { typeof(HLTimeText), typeof(Text) } } },
        };

        // What a page scene would have set up beyond its components: serialized values and event wiring.
        private static readonly Dictionary<int, Action<GameObject>> s_pageSetups = new Dictionary<int, Action<GameObject>>
        {
            { (int)MenuPageIdentifier.splash, page =>
                {
                    OpenMenuPage openLanding = page.GetComponentInChildren<OpenMenuPage>(true);
                    SetField(openLanding, "m_pageToOpen", MenuPageIdentifier.landing);
                    SetField(openLanding, "m_replaceCurrent", true);
                } },
            { (int)MenuPageIdentifier.landing, page =>
                {
                    // The buttons to the pages a player goes to from the landing page.
                    foreach (MenuPageIdentifier target in new[] { MenuPageIdentifier.settings, MenuPageIdentifier.characterselect, MenuPageIdentifier.events,
                        MenuPageIdentifier.leaderboards, MenuPageIdentifier.progressLadder, MenuPageIdentifier.ringstore })
                    {
                        AddPageButton(page, target.ToString(), target, false);
                    }
                    // The turbo charger button opens its dialog; its helper tells of the boost.
                    OpenDialogPage turbo = AddChild(page, "turbo_charger", typeof(Gameplay.TurboChargerHelper)).gameObject.AddComponent<OpenDialogPage>();
                    SetField(turbo, "m_pageToOpen", DialogPageIdentifier.turbo_charger);
                } },
            { (int)DialogPageIdentifier.turbo_charger, page =>
                {
                    SetField(page.GetComponent<TurboChargerDialog>(), "m_onNoBoosterActive", new UnityEvent());
                    SetField(page.GetComponent<TurboChargerDialog>(), "m_onBoosterActive", new UnityEvent());
                } },
            { (int)MenuPageIdentifier.events, page =>
                {
                    // One button for each kind of event the page lists (daily, two progress, ranking, global):
                    // it picks its event and opens the event's info page.
                    for (int i = 0; i < 5; ++i)
                    {
                        AddPageButton(page, "event" + i, MenuPageIdentifier.Events_Info, false).gameObject.AddComponent<EventButton>();
                    }
                } },
            { (int)MenuPageIdentifier.settings, page => SetField(page.GetComponentInChildren<OpenMenuPage>(true), "m_pageToOpen", MenuPageIdentifier.debug) },
            { (int)MenuPageIdentifier.pause, page =>
                {
                    // The event panel: title and time left; the progress bar with the last won and the next
                    // prize, or the ranking rows around the player with the row of the next better reward.
                    PauseScreenEventInfo info = page.GetComponentInChildren<PauseScreenEventInfo>(true);
                    info.Label = AddChild(info.gameObject, "Label", typeof(Text)).gameObject;
                    info.TimeLeft = AddChild(info.gameObject, "TimeLeft", typeof(Text)).gameObject;
                    info.Progress = AddChild(info.gameObject, "Progress", typeof(EventProgress)).gameObject;
                    SetField(info, "m_currentProgressPrizeBox", AddChild(info.Progress, "CurrentPrize", typeof(EventPrizebox)).gameObject);
                    SetField(info, "m_nextProgressPrizeBox", AddChild(info.Progress, "NextPrize", typeof(EventPrizebox)).gameObject);
                    info.Ranking = AddChild(info.gameObject, "Ranking", typeof(RectTransform)).gameObject;
                    foreach (string row in new[] { "m_playerAboveRankingEntry", "m_playerRankingEntry", "m_playerBelowRankingEntry", "m_nextRewardPlayerRankingEntry" })
                    {
                        SetField(info, row, AddChild(info.Ranking, row.Substring(2), typeof(RankingEventEntryPicker)).gameObject);
                    }
                    SetField(info, "m_promotionDivider", AddChild(info.Ranking, "PromotionDivider", typeof(RectTransform)).gameObject);
                    SetField(info, "m_rankingInfoText", AddChild(info.Ranking, "Info", typeof(Text)));
                } },
            { (int)MenuPageIdentifier.debug, page =>
                {
                    // Buttons to the other debug pages, and the object the crash test switches on.
                    OpenMenuPage[] links = page.GetComponentsInChildren<OpenMenuPage>(true);
                    SetField(links[0], "m_pageToOpen", MenuPageIdentifier.debug_abilities);
                    SetField(links[1], "m_pageToOpen", MenuPageIdentifier.debug_popups);
                    GameObject crasher = new GameObject("Crasher");
                    crasher.SetActive(false);
                    crasher.transform.SetParent(page.transform, false);
                    page.GetComponentInChildren<DebugCrash>(true).m_crasher = crasher;
                } },
            { (int)MenuPageIdentifier.results, page =>
                {
                    // The results page takes the in-game HUD and the floating score away when it comes up after a run.
                    CloseOverlayPage closeHud = page.GetComponentInChildren<CloseOverlayPage>(true);
                    SetField(closeHud, "m_pageToClose", OverlayPageIdentifier.ingameHUD);
                    CloseOverlayPage closeScore = closeHud.gameObject.AddComponent<CloseOverlayPage>();
                    SetField(closeScore, "m_pageToClose", OverlayPageIdentifier.ingame_floating_score);
                    UnityEvent onEnable = new UnityEvent();
                    onEnable.AddListener(closeHud.ClosePage);
                    onEnable.AddListener(closeScore.ClosePage);
                    SetField(closeHud.GetComponent<MonoBehaviourEvents>(), "m_onEnable", onEnable);
                    // Its continue button leads back to the landing page, in place of the results.
                    AddPageButton(page, MenuPageIdentifier.landing.ToString(), MenuPageIdentifier.landing, true);
                } },
            { (int)MenuPageIdentifier.ringstore, page =>
                {
                    // One store item per product: its price (with the gold or red star ring icon) and a buy button.
                    foreach (string productId in new[] { "RedStarRingPack", "Ticket" })
                    {
                        Component price = AddLabel(page, productId, LanguageStringIdentifier.None);
                        ProductPriceHelper priceHelper = price.gameObject.AddComponent<ProductPriceHelper>();
                        SetField(priceHelper, "m_productID", productId);
                        SetField(priceHelper, "m_priceLable", price);
                        SetField(priceHelper, "m_goldRingIcon", AddChild(price.gameObject, "GoldRingIcon", typeof(Image)).gameObject);
                        SetField(priceHelper, "m_redStarRingIcon", AddChild(price.gameObject, "RedStarRingIcon", typeof(Image)).gameObject);
                        SetField(price.gameObject.AddComponent<ProductPurchaseHelper>(), "m_productID", productId);
                    }
                } },
            { (int)DialogPageIdentifier.tickets, page =>
                {
                    TicketsDialog tickets = page.GetComponent<TicketsDialog>();
                    SetField(tickets, "m_ticketCountdownText", Reference(AddLabel(page, "Countdown", LanguageStringIdentifier.None), "text"));
                    SetField(tickets, "m_nextTicket", Reference(AddLabel(page, "NextTicket", LanguageStringIdentifier.LABEL_TICKET_COUNTDOWN), "text"));
                    SetField(tickets, "m_refillCost", Reference(AddLabel(page, "RefillCost", LanguageStringIdentifier.None), "text"));
                    SetField(tickets, "m_refillText", Reference(AddLabel(page, "Refill", LanguageStringIdentifier.LABEL_TICKET_REFILL), "enabled"));
                    SetField(tickets, "m_buy1TicketText", Reference(AddLabel(page, "BuyTicket", LanguageStringIdentifier.LABEL_TICKET_BUY_TICKET), "enabled"));
                    SetField(tickets, "m_buyTicketsText", Reference(AddLabel(page, "BuyTickets", LanguageStringIdentifier.LABEL_TICKET_BUY_TICKETS), "enabled"));
                    SetField(tickets, "m_advertButton", Reference(AddChild(page, "WatchAdvert", typeof(Button)), "interactable"));
                    SetField(tickets, "m_vipModeButton", Reference(AddChild(page, "VipMode", typeof(Button)), "interactable"));
                } },
            { (int)DialogPageIdentifier.ticketsconfirm, page =>
                {
                    TicketsConfirm confirm = page.GetComponent<TicketsConfirm>();
                    SetField(confirm, "m_refilledText", Reference(AddLabel(page, "Refilled", LanguageStringIdentifier.LABEL_TICKET_REFILLED), "enabled"));
                    SetField(confirm, "m_maximumText", Reference(AddLabel(page, "Full", LanguageStringIdentifier.LABEL_TICKET_FULL), "enabled"));
                    UnityEvent onEnable = new UnityEvent();
                    onEnable.AddListener(confirm.ShowInfo);
                    SetField(page.GetComponent<MonoBehaviourEvents>(), "m_onEnable", onEnable);
                } },
            { (int)OverlayPageIdentifier.event_nav, page =>
                {
                    OpenPreviousMenuPage backButton = page.GetComponentInChildren<OpenPreviousMenuPage>(true);
                    SetField(backButton, "m_defaultPage", MenuPageIdentifier.landing);
                    SetField(page.GetComponent<MenuHud>(), "m_backButton", backButton.gameObject);
                } },
        };

        private readonly Dictionary<int, GuiPage> m_loadedPages = new Dictionary<int, GuiPage>();

        private GuiPageRegistry() { }

        /// <summary>
        /// The page with the passed id if it has been created and is still there, else null.
        /// </summary>
        public T GetGuiPageIfLoaded<T>(int id) where T : GuiPage
        {
            GuiPage page;
            if (m_loadedPages.TryGetValue(id, out page) && page != null)
            {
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
                content = new[] { new[] { pageType } };
            }

            GameObject pageObject = new GameObject(identifier);
            pageObject.SetActive(false);
            GameObject root = GameObject.FindWithTag(rootTag);
            if (root != null)
            {
                pageObject.transform.SetParent(root.transform, false);
            }
            pageObject.AddComponent<Canvas>();
            foreach (Type type in content[0])
            {
                pageObject.AddComponent(type);
            }
            for (int i = 1; i < content.Length; ++i)
            {
                GameObject child = new GameObject(content[i][0].Name);
                child.transform.SetParent(pageObject.transform, false);
                foreach (Type type in content[i])
                {
                    if (child.GetComponent(type) == null)
                    {
                        child.AddComponent(type);
                    }
                }
            }

            Action<GameObject> setup;
            if (s_pageSetups.TryGetValue(id, out setup))
            {
                setup(pageObject);
            }
            AddClickSounds(pageObject);

            page = pageObject.GetComponent<T>();
            page.Identifier = identifier;
            m_loadedPages[id] = page;
            return page;
        }
    
        private static Component AddChild(GameObject page, string name, Type type)
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(page.transform, false);
            return child.AddComponent(type);
        }

        // A button that opens a menu page.
        private static OpenMenuPage AddPageButton(GameObject page, string name, MenuPageIdentifier target, bool replaceCurrent)
        {
            OpenMenuPage button = AddChild(page, name, typeof(Button)).gameObject.AddComponent<OpenMenuPage>();
            SetField(button, "m_pageToOpen", target);
            SetField(button, "m_replaceCurrent", replaceCurrent);
            return button;
        }

        // The page's buttons to other pages: a click opens the page and sounds (going back, the other sound).
        private static void AddClickSounds(GameObject page)
        {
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
            if (button != null)
            {
                button.onClick.AddListener(action);
                SetField(button.gameObject.AddComponent<Audio.ButtonAudio>(), "m_audioType", sound);
            }
        }

        // A label; with a string id it shows that localised string.
        private static Component AddLabel(GameObject page, string name, LanguageStringIdentifier stringId)
        {
            Component text = AddChild(page, name, typeof(Text));
            if (stringId != LanguageStringIdentifier.None)
            {
                SetField(text.gameObject.AddComponent<HLLocalisedString>(), "m_stringId", stringId);
            }
            return text;
        }

        private static PropertyReference Reference(Component target, string property)
        {
            PropertyReference reference = new PropertyReference();
            reference.target = target;
            reference.property = property;
            return reference;
        }

        private static void SetField(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }
    }
}
