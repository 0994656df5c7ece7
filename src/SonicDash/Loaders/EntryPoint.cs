/*
 * The game's boot loader: the one object of the first scene. It builds the loading screen and the
 * game's managers and scene objects, loads what the game needs, reports its progress to BootFlow,
 * and when loading is done raises "InitialGameLoadComplete" and opens the first page.
 */
using System.Collections;
using SonicDash.Flow;
using UnityEngine;

namespace SonicDash.Loaders
{
    public class EntryPoint : MonoBehaviour
    {
        public static float LoadingProgress { get; private set; }
        public static bool LoadingComplete { get; private set; }

        private void Awake()
        {
            LoadingProgress = 0.0f;
            LoadingComplete = false;
            DontDestroyOnLoad(gameObject);
            GameObject bootFlow = new GameObject("BootFlow");
            Wire(bootFlow.AddComponent<BootFlow>(), "m_canvas", bootFlow.AddComponent<Canvas>());
        }

        private IEnumerator Start()
        {
            CreatePlatformAndNetwork();
            CreatePlayerState();
            CreateRunFlow();
            CreateTrack();
            CreateGameplay();
            CreateEventsAndTutorials();
            CreatePages();
            CreatePageContent();
            LoadingProgress = 0.25f;
            yield return null;

            yield return StartCoroutine(LoadGame());
            LoadingProgress = 1.0f;
            LoadingComplete = true;
            Debug.Log("EntryPoint: loading complete");
            HLEventDispatch.GenerateEvent("InitialGameLoadComplete");
            yield return null;
            OpenFirstPage();
            BootFlow.HideCanvas();
        }

        // Native plug-ins, the server session and platform services. The plug-ins' callbacks are
        // sent to the object named AlleLorController. CTNet.BaseURL, the server's address, is a
        // setting the host makes.
        private void CreatePlatformAndNetwork()
        {
            new GameObject("AlleLorController", typeof(AlleLorController));
            new GameObject("ServerDispatch", typeof(ServerDispatch));
            new GameObject("ServerDispatchEvents", typeof(ServerDispatchEvents));
            new GameObject("ServerDispatchMessages", typeof(ServerDispatchMessages));
            new GameObject("AssetBundleManager", typeof(AssetBundleManager));
        }

        // The saved player, its managers, currencies, inventory and settings.
        private void CreatePlayerState()
        {
            new GameObject("PlayerStateManager", typeof(PlayerStateManager));
            new GameObject("PlayerStats", typeof(PlayerStats));
            new GameObject("Vendor", typeof(Vendor));
            new GameObject("PrizeManager", typeof(Inventory.PrizeManager));
            new GameObject("InboxManager", typeof(Inventory.InboxManager));
            new GameObject("Currency", typeof(Inventory.Currency));
            new GameObject("CharacterUnLocks", typeof(Inventory.CharacterUnLocks));
            new GameObject("CharacterAbilityLevels", typeof(Inventory.CharacterAbilityLevels));
            new GameObject("CharacterLoader", typeof(CharacterLoader));
            new GameObject("SpriteInventory", typeof(Inventory.SpriteInventory));
            new GameObject("SpriteLoader", typeof(Sprites.SpriteLoader));
            new GameObject("TicketManager", typeof(TicketManager));
            new GameObject("VipManager", typeof(Vip.VipManager));
            new GameObject("DailyVipUpsellManager", typeof(Vip.DailyVipUpsellManager));
            new GameObject("FriendRequestManager", typeof(FriendRequestManager));
            new GameObject("AgeLimitManager", typeof(AgeLimit.AgeLimitManager));
            new GameObject("NotificationManager", typeof(NotificationManager));
            new GameObject("NotificationScheduler", typeof(NotificationScheduler));
            new GameObject("MusicManager", typeof(Audio.MusicManager));
            new GameObject("ProgressLadderManager", typeof(Progress.ProgressLadderMasterColours), typeof(Progress.ProgressLadderManager));
            Wire(new GameObject("GlobalSettings").AddComponent<GlobalSettings>(), "m_masterMixer", new UnityEngine.Audio.AudioMixer());

            GameObject missions = BuildFromData("Missions");
            Wire(missions.GetComponent<Missions.MissionManager>(), "m_criteria", CriteriaList());
            missions.SetActive(true);
            GameObject sprites = BuildFromData("Sprites");
            foreach (Sprites.Sprite sprite in sprites.GetComponentsInChildren<Sprites.Sprite>(true))
            {
                Wire(sprite, "m_effectPrefab", SpriteEffect(sprite.transform));
            }
            sprites.SetActive(true);
            GameObject prizes = BuildFromData("DistancePrizes");
            Wire(prizes.GetComponent<Inventory.DistancePrizeManager>(), "m_distancePrizes", prizes.GetComponentsInChildren<Inventory.Reward>(true));
            prizes.SetActive(true);
            BuildFromData("Achievements").SetActive(true);
            BuildFromData("FakeFriends").SetActive(true);
        }

        // The run flow, lighting, cutscenes, input and UI helpers.
        private void CreateRunFlow()
        {
            GameObject language = new GameObject("Language");
            language.AddComponent<Lorsalio.Localisation.HLLanguageState>();
            language.AddComponent<Lorsalio.Localisation.HLLanguageUtilities>();
            language.AddComponent<Lorsalio.Localisation.HLLanguageStrings>();
            language.AddComponent<Lorsalio.Localisation.HLLanguageFontManager>();

            // Prefabs: active objects under a switched-off holder, so only their clones run.
            GameObject prefabs = new GameObject("RunFlowPrefabs");
            prefabs.SetActive(false);

            new GameObject("GameFlow", typeof(GameFlow));
            IntroCutscene introCutscene = new GameObject("IntroCutscene").AddComponent<IntroCutscene>();
            Wire(introCutscene, "m_cutscenePrefab", CutscenePrefab(prefabs.transform));
            new GameObject("GlobalBendShader", typeof(GlobalBendShader));
            LightingManager lighting = new GameObject("LightingManager").AddComponent<LightingManager>();
            Wire(lighting, "m_tunnelLight", ZoneLightingPrefab(prefabs.transform, "TunnelLighting", new Color(0.4f, 0.4f, 0.45f)));
            lighting.LoadZoneLighting(ZoneLightingPrefab(prefabs.transform, "ZoneLighting", Color.white));
            new GameObject("InputController", typeof(InputController));

            GameObject back = new GameObject("AndroidBackButtonManager", typeof(AndroidBackButtonManager));
            back.AddComponent<AndroidBackButtonTrigger>().OnBack.AddListener(GoBack);

            FeatureUnlockManager features = new GameObject("FeatureUnlockManager").AddComponent<FeatureUnlockManager>();
            Wire(features, "m_FeatureList", new System.Collections.Generic.List<UnlockableFeature>
            {
                Feature("Sprites", 2, SonicDash.FTUE.FTUEManager.Phase.FTUE_Sprite_Get_First_Drop, Lorsalio.Localisation.LanguageStringIdentifier.FEATURE_UNLOCK_SPRITES, SonicDash.UI.MenuPageIdentifier.sprite_drop),
                Feature("Events", 4, SonicDash.FTUE.FTUEManager.Phase.FTUE_Events, Lorsalio.Localisation.LanguageStringIdentifier.FEATURE_UNLOCK_EVENTS, SonicDash.UI.MenuPageIdentifier.events),
            });

            EventThemeController themes = new GameObject("EventThemeController").AddComponent<EventThemeController>();
            EventThemeContainer infoTheme = new EventThemeContainer();
            infoTheme.m_name = EventThemeController.m_eventInfoMenuStateId;
            EventTheme defaultTheme = new EventTheme();
            defaultTheme.m_themeSettings = new System.Collections.Generic.List<EventThemeContainer> { infoTheme };
            Wire(themes, "m_eventThemes", new System.Collections.Generic.List<EventTheme> { defaultTheme });

            // An event whose content id names an interstitial dialog gets that dialog.
            GameObject interstitials = new GameObject("InterstitialTriggerManager", typeof(InterstitialTriggerManager));
            foreach (SonicDash.UI.DialogPageIdentifier dialog in new[] { SonicDash.UI.DialogPageIdentifier.event_advert, SonicDash.UI.DialogPageIdentifier.event_teaser })
            {
                GameObject triggerObject = new GameObject(dialog.ToString());
                triggerObject.transform.SetParent(interstitials.transform, false);
                InterstitialTriggerController trigger = triggerObject.AddComponent<InterstitialTriggerController>();
                trigger.m_dialogId = dialog.ToString();
                Wire(trigger, "m_dialog", dialog);
            }

            new GameObject("BonusReviveController", typeof(BonusReviveController));
            new GameObject("RateUs", typeof(SonicDash.RateUs));
            StartCoroutine(HookSwipeOverlay());
        }

        // The track and its resources, splines, rings and the boss.
        private void CreateTrack()
        {
            // Prefabs: active objects under a switched-off holder, so only their clones run.
            GameObject prefabs = new GameObject("TrackPrefabs");
            prefabs.SetActive(false);
            Transform holder = prefabs.transform;

            GameObject resourcesObject = new GameObject("TrackResourcesManager");
            Track.TrackResourcesManager resources = resourcesObject.AddComponent<Track.TrackResourcesManager>();
            Wire(resources, "m_speedDescriptor", SpeedLevels(resourcesObject, 10, 15.0f, 2.5f, 20.0f));
            nwPrefabPool trackPools = PrefabPool(resourcesObject.transform, "TrackPools", Prefab<Track.TrackSegment>(holder, "TrackSegment").gameObject, Prefab<Track.TrackSection>(holder, "TrackSection").gameObject);
            Wire(resources, "m_trackPools", trackPools);
            Wire(resources, "m_objectPools", PrefabPool(resourcesObject.transform, "ObjectPools", TrackObjectPrefabs(holder)));
            Track.TrackResourcesTrackData trackData = ScriptableObject.CreateInstance<Track.TrackResourcesTrackData>();
            Wire(trackData, "m_zonePieces", new[] { Piece(holder, Track.TrackPiece.Type.Straight), Piece(holder, Track.TrackPiece.Type.Gap), Piece(holder, Track.TrackPiece.Type.Tunnel) });
            Wire(resources, "m_trackData", trackData);
            Track.TrackResourcesScenicData scenicData = ScriptableObject.CreateInstance<Track.TrackResourcesScenicData>();
            Wire(scenicData, "m_zoneScenics", System.Array.ConvertAll((Track.ScenicSegment.Type[])System.Enum.GetValues(typeof(Track.ScenicSegment.Type)), type => Scenery(holder, type)));
            Wire(resources, "m_scenicData", scenicData);
            Track.TrackObstacle[] obstacles = { Obstacle(holder, "Block", Track.TrackObstacle.Type.Block), Obstacle(holder, "Low", Track.TrackObstacle.Type.Low), Obstacle(holder, "High", Track.TrackObstacle.Type.High), Obstacle(holder, "Mine", Track.TrackObstacle.Type.Mine) };
            Color[] zoneLight = { Color.white, new Color(1.0f, 0.85f, 0.7f), new Color(0.7f, 0.8f, 1.0f) };
            Track.TrackResourcesZoneData[] zones = new Track.TrackResourcesZoneData[Track.TrackResourcesManager.s_normalZones.Length];
            for (int i = 0; i < zones.Length; ++i)
            {
                zones[i] = ScriptableObject.CreateInstance<Track.TrackResourcesZoneData>();
                zones[i].name = Track.TrackResourcesManager.s_normalZones[i];
                Wire(zones[i], "m_zoneObstacles", obstacles);
                Wire(zones[i], "m_skyboxController", ZoneSkybox(holder, zones[i].name));
                Wire(zones[i], "m_zoneLighting", ZoneLightingPrefab(holder, zones[i].name + "Lighting", zoneLight[i % zoneLight.Length]));
            }
            Wire(resources, "m_zoneData", zones);

            GameObject tracksObject = new GameObject("TracksManager");
            Track.TracksManager tracks = tracksObject.AddComponent<Track.TracksManager>();
            int trackCount = System.Enum.GetNames(typeof(Track.Track.Type)).Length;
            Track.Track[] trackList = new Track.Track[trackCount];
            Track.TrackGenerator[] generators = new Track.TrackGenerator[trackCount];
            Templates.TemplateGroups.Group[] groups = { Templates.TemplateGroups.Group.Standard, Templates.TemplateGroups.Group.Rails, Templates.TemplateGroups.Group.Enerbeam, Templates.TemplateGroups.Group.NONE, Templates.TemplateGroups.Group.NONE };
            for (int i = 0; i < trackCount; ++i)
            {
                GameObject trackObject = new GameObject(((Track.Track.Type)i).ToString() + "Track");
                trackObject.transform.SetParent(tracksObject.transform, false);
                trackList[i] = trackObject.AddComponent<Track.Track>();
                Wire(trackList[i], "m_trackType", (Track.Track.Type)i);
                generators[i] = trackObject.AddComponent<Track.TrackGenerator>();
                Wire(generators[i], "m_track", trackList[i]);
                Wire(generators[i], "m_group", groups[i]);
            }
            Wire(tracks, "m_tracks", trackList);
            Wire(tracks, "m_trackGenerators", generators);
            Wire(tracks, "m_numSegmentsVisible", new[] { 10, 6, 6, 0, 0 });
            Wire(tracks, "m_segmentRatioToDespawnPrevious", 0.5f);
            Wire(tracks, "m_minTimeBeforeJuntcions", 20.0f);
            Wire(tracks, "m_maxTimeBeforeJuntcions", 40.0f);
            Wire(tracks, "m_maxJunctionsBeforeForceChangeZone", 2);
            Wire(tracks, "m_minTimeBeforeGroundRails", 30.0f);
            Wire(tracks, "m_maxTimeBeforeGroundRails", 60.0f);
            Wire(tracks, "m_tunnelSection", Templates.TemplateSection.Load("Tunnel"));
            Wire(tracks, "m_startSection", Templates.TemplateSection.Load("Start"));
            Wire(tracks, "m_FTUESection", Templates.TemplateSection.Load("FTUE"));
            Wire(tracks, "m_junctionFTUESection", Templates.TemplateSection.Load("JunctionFTUE"));
            Wire(tracks, "m_KnucklesTutorial", Templates.TemplateSection.Load("KnucklesTutorial"));
            Wire(tracks, "m_shadowTutorial", Templates.TemplateSection.Load("ShadowTutorial"));
            Wire(tracks, "m_bossTutorial", Templates.TemplateSection.Load("BossTutorial"));
            GameObject scenicObject = new GameObject("ScenicGenerator");
            Track.ScenicGenerator scenic = scenicObject.AddComponent<Track.ScenicGenerator>();
            Wire(scenic, "m_pool", PrefabPool(scenicObject.transform, "ScenicPool"));
            Wire(tracks, "m_scenicGenerator", scenic);

            GameObject ringsAudio = new GameObject("RingsAudio");
            GameObject audioSource = new GameObject("AudioSource", typeof(AudioSource));
            audioSource.transform.SetParent(holder, false);
            nwPrefabPool audioPool = ringsAudio.AddComponent<nwPrefabPool>();
            Wire(audioPool, "m_prefabs", new System.Collections.Generic.List<GameObject> { audioSource });
            Rings.Audio rings = ringsAudio.AddComponent<Rings.Audio>();
            Wire(rings, "m_ringClip", new AudioClip());
            Wire(rings, "m_orbClip", new AudioClip());

            new GameObject("PowerUpManager", typeof(PowerUpManager));
            Boss.BossLoader bossLoader = new GameObject("BossLoader").AddComponent<Boss.BossLoader>();
            Wire(bossLoader, "m_bossPrefab", BossPrefab(holder));
        }

        // The team, gameplay managers, cameras and audio.
        private void CreateGameplay()
        {
            // Prefabs: active objects under a switched-off holder, so only their clones run.
            GameObject prefabs = new GameObject("GameplayPrefabs");
            prefabs.SetActive(false);
            Transform holder = prefabs.transform;

            DefaultParameters(holder);

            // One object per playable character; the Team lines them up for each run.
            GameObject teamObject = new GameObject("Team");
            teamObject.SetActive(false);
            Player.Team team = teamObject.AddComponent<Player.Team>();
            System.Collections.Generic.List<Player.Character> characters = new System.Collections.Generic.List<Player.Character>();
            for (Constants.CharacterDefines.Type type = Constants.CharacterDefines.Type.Sonic; type <= Constants.CharacterDefines.Type.Shadow; ++type)
            {
                characters.Add(PlayableCharacter(teamObject.transform, type));
            }
            Wire(team, "m_characters", characters.ToArray());
            teamObject.SetActive(true);

            Gameplay.Scoring scoring = new GameObject("Scoring").AddComponent<Gameplay.Scoring>();
            Wire(scoring, "m_baseScoreValues", new float[] { 1, 10, 10, 50, 50, 20, 20, 25, 1, 50, 100, 50, 50, 100 });
            Gameplay.Combo combo = new GameObject("Combo").AddComponent<Gameplay.Combo>();
            Wire(combo, "m_isComboCriteria", new bool[] { false, false, false, true, true, true, true, true, false, true, true, true, true, true });
            Gameplay.Dashing dashing = new GameObject("Dashing").AddComponent<Gameplay.Dashing>();
            dashing.m_gracePeriodTime = 0.5f;
            dashing.m_lowChargeRemainingWarningThreshold = 20.0f;

            Gameplay.DashAttackController dashAttack = new GameObject("DashAttackController").AddComponent<Gameplay.DashAttackController>();
            Gameplay.DashAttackController.DashAttackCharacterSetup dashAttackSetup = new Gameplay.DashAttackController.DashAttackCharacterSetup();
            dashAttackSetup.m_character = Constants.CharacterDefines.Type.Sonic;
            dashAttackSetup.m_abilityNameStringID = "SIGNATURE_ABILITY_SONIC_SHORT";
            Wire(dashAttack, "m_characterSetups", new[] { dashAttackSetup });
            Gameplay.Magnetizer magnetizer = new GameObject("Magnetizer").AddComponent<Gameplay.Magnetizer>();
            Gameplay.Magnetizer.MagnetizerCharacterSetup magnetSetup = new Gameplay.Magnetizer.MagnetizerCharacterSetup();
            magnetSetup.m_character = Constants.CharacterDefines.Type.Tails;
            magnetSetup.m_abilityNameStringID = "SIGNATURE_ABILITY_TAILS_SHORT";
            Wire(magnetizer, "m_characterSetups", new[] { magnetSetup });
            Gameplay.UnbreakableComboController unbreakable = new GameObject("UnbreakableComboController").AddComponent<Gameplay.UnbreakableComboController>();
            Gameplay.UnbreakableComboController.UnbreakableComboCharacterSetup unbreakableSetup = new Gameplay.UnbreakableComboController.UnbreakableComboCharacterSetup();
            unbreakableSetup.m_character = Constants.CharacterDefines.Type.Amy;
            unbreakableSetup.m_abilityNameStringID = "SIGNATURE_ABILITY_AMY_SHORT";
            Wire(unbreakable, "m_characterSetups", new[] { unbreakableSetup });
            BonusReviveController.BonusReviveCharacterSetup reviveSetup = new BonusReviveController.BonusReviveCharacterSetup();
            reviveSetup.m_character = Constants.CharacterDefines.Type.Sticks;
            reviveSetup.m_bonusRevives = 1;
            reviveSetup.m_abilityNameStringID = "SIGNATURE_ABILITY_STICKS_SHORT";
            Wire(BonusReviveController.Instance, "m_characterSetups", new[] { reviveSetup });

            Gameplay.StageScoreMultiplier stageMultiplier = new GameObject("StageScoreMultiplier").AddComponent<Gameplay.StageScoreMultiplier>();
            Wire(stageMultiplier, "m_possibleCriteriasDescriptions", new[]
            {
                Lorsalio.Localisation.LanguageStringIdentifier.EVENT_PROGRESS_RINGS,
                Lorsalio.Localisation.LanguageStringIdentifier.SCORE_MULTIPLIER_SHORT_ENEMIES,
                Lorsalio.Localisation.LanguageStringIdentifier.SCORE_MULTIPLIER_SHORT_DISTANCE,
                Lorsalio.Localisation.LanguageStringIdentifier.SCORE_MULTIPLIER_SHORT_COMBO,
            });
            Gameplay.TurboCharger turbo = new GameObject("TurboCharger").AddComponent<Gameplay.TurboCharger>();
            Wire(turbo, "m_multiplierPrizes", TurboPrizes(new float[] { 1.0f, 2.0f, 3.0f }, new int[] { 3, 2, 1 }));
            Wire(turbo, "m_prizeWinningSequence", new int[] { 1, 0 });

            GameObject sweepObject = new GameObject("ShadowMineSweepController");
            PlainPrefabPool(sweepObject, holder, "ShadowMineSweepAttack", "WaveMineExplosion_PFX", "smash_enemy").GetPrefab("ShadowMineSweepAttack").AddComponent<Gameplay.ShadowAttack>();
            sweepObject.AddComponent<Gameplay.ShadowMineSweepController>();
            GameObject smashObject = new GameObject("KnucklesSmashController");
            PlainPrefabPool(smashObject, holder, "smash_enemy");
            smashObject.AddComponent<Gameplay.KnucklesSmashController>();

            new GameObject("PauseSystem", typeof(PauseSystem));
            new GameObject("FloatingScoreManager", typeof(UI.Content.FloatingScoreManager));

            GameObject audioObject = new GameObject("CommonAudio");
            PlainPrefabPool(audioObject, holder, "AudioSource").GetPrefab("AudioSource").AddComponent<AudioSource>();
            Audio.CommonAudio commonAudio = audioObject.AddComponent<Audio.CommonAudio>();
            Wire(commonAudio, "m_audio", new[] { new AudioClip(), new AudioClip() });

            CreateCameras();
            AddBeamSound();

            Audio.MusicManager music = MonoSingleton<Audio.MusicManager>.Instance;
            Wire(music, "m_menuMusic", new AudioClip());
            Wire(music, "m_zoneMusic", new AudioClip());
            Wire(music, "m_junctionMusic", new AudioClip());
            StartCoroutine(HookMusic());
        }

        // Timed events and the tutorials.
        private void CreateEventsAndTutorials()
        {
            Events.EventsController events = new GameObject("EventsController").AddComponent<Events.EventsController>();
            Lorsalio.Localisation.LanguageStringIdentifier[] leagues = { Lorsalio.Localisation.LanguageStringIdentifier.RANK_NAME_STEEL, Lorsalio.Localisation.LanguageStringIdentifier.RANK_NAME_BRONZE,
                Lorsalio.Localisation.LanguageStringIdentifier.RANK_NAME_SILVER, Lorsalio.Localisation.LanguageStringIdentifier.RANK_NAME_GOLD, Lorsalio.Localisation.LanguageStringIdentifier.RANK_NAME_PLATINUM,
                Lorsalio.Localisation.LanguageStringIdentifier.RANK_NAME_RUBY, Lorsalio.Localisation.LanguageStringIdentifier.RANK_NAME_EMERALD };
            for (int rank = 0; rank < Events.EventsController.MaxRankIcons; ++rank)
            {
                events.m_rankDisplayData[rank] = new Events.EventsController.RankDisplayData();
                events.m_rankDisplayData[rank].m_sprite = BlankSprite("Rank" + rank);
                events.m_rankDisplayData[rank].m_stringId = leagues[rank / 3];
                events.m_rankDisplayData[rank].m_level = rank % 3 + 1;
            }
            events.m_bannerSprites = System.Array.ConvertAll(System.Enum.GetNames(typeof(Events.EventDefinition.Classification)), type => BlankSprite("EventBanner_" + type));

            // The tutorial chain: each phase completed activates the next; the in-run tutorials wait
            // from the start for their part of the track.
            FTUE.FTUEManager ftue = new GameObject("FTUEManager").AddComponent<FTUE.FTUEManager>();
            Wire(ftue, "m_phaseSequences", PhaseSequences(FTUE.FTUEManager.Phase.FTUE_Start, FTUE.FTUEManager.Phase.FTUE_Inbox_First_Prize,
                FTUE.FTUEManager.Phase.FTUE_Inbox_First_Prize, FTUE.FTUEManager.Phase.FTUE_Character_Purchase,
                FTUE.FTUEManager.Phase.FTUE_Character_Purchase, FTUE.FTUEManager.Phase.FTUE_Run_With_Second_Character,
                FTUE.FTUEManager.Phase.FTUE_Sprite_Get_First_Drop, FTUE.FTUEManager.Phase.FTUE_Sprite_Equip_First_sprite,
                FTUE.FTUEManager.Phase.FTUE_Sprite_Equip_First_sprite, FTUE.FTUEManager.Phase.FTUE_Run_With_Sprite,
                FTUE.FTUEManager.Phase.FTUE_Run_With_Sprite, FTUE.FTUEManager.Phase.FTUE_Sprite_Get_Second_Drop));
            Wire(ftue, "m_intialActiveFTUEPhases", (int)(FTUE.FTUEManager.Phase.FTUE_Start | FTUE.FTUEManager.Phase.Tutorial_Gameplay | FTUE.FTUEManager.Phase.Tutorial_Junction
                | FTUE.FTUEManager.Phase.Tutorial_Knuckles | FTUE.FTUEManager.Phase.Tutorial_Enerbeam | FTUE.FTUEManager.Phase.Tutorial_Shadow | FTUE.FTUEManager.Phase.Tutorial_Boss));
            Wire(ftue, "m_phasesThatRequireServer", (int)FTUE.FTUEManager.Phase.FTUE_Events);
            Wire(ftue, "m_firstRunDeathTelemetry", Telemetry(ftue.transform, "ftue_first_run_death", FTUE.FTUEManager.Phase.Tutorial_Gameplay | FTUE.FTUEManager.Phase.FTUE_Start));
            Wire(ftue, "m_purchase3rdCharacterTelemetry", Telemetry(ftue.transform, "ftue_purchase_3rd_character", 0));
            StartCoroutine(SceneTutorials(ftue.transform));
        }

        // The page system, page cameras and dialogs.
        private void CreatePages()
        {
            // A start begins with no page open.
            SonicDash.UI.MenuSystem.Instance.Reset();
            SonicDash.UI.DialogSystem.Instance.Reset();
            SonicDash.UI.OverlaySystem.Instance.Reset();
            // The parents the page registry puts menu, dialog and overlay pages under.
            foreach (string rootTag in new[] { "Menu Root", "Dialog Root", "Overlay Root" })
            {
                new GameObject(rootTag).tag = rootTag;
            }
            // The UI cameras the pages draw with, found by their tags.
            foreach (string cameraTag in new[] { "Background Camera", "Menu Camera", "Dialog Camera" })
            {
                GameObject uiCamera = new GameObject(cameraTag);
                uiCamera.tag = cameraTag;
                uiCamera.AddComponent<SonicDash.UI.GuiPageCamera>();
            }

            SonicDash.UI.GuiBackgroundManager backgrounds = new GameObject("GuiBackgroundManager").AddComponent<SonicDash.UI.GuiBackgroundManager>();
            GameObject defaultBackground = new GameObject("DefaultBackground");
            defaultBackground.transform.SetParent(backgrounds.transform, false);
            GameObject darkBackground = new GameObject("DarkBackground");
            darkBackground.transform.SetParent(backgrounds.transform, false);
            darkBackground.SetActive(false);
            Wire(backgrounds, "m_defaultBackground", defaultBackground);
            Wire(backgrounds, "m_darkbackground", darkBackground);

            new GameObject("MenuBloomTransition", typeof(SonicDash.UI.MenuBloomTransition));
            new GameObject("FrameTime", typeof(FrameTime));
            new GameObject("DebugToggleManager", typeof(SonicDash.DebugToggle.DebugToggleManager));
            if (MonoSingleton<PauseSystem>.Instance == null)
            {
                new GameObject("PauseSystem", typeof(PauseSystem));
            }

            // While any menu page is up, the menu HUD overlay (currencies, tickets, back button) is up too.
            GameObject menuHud = new GameObject("MenuHudSwitch");
            SonicDash.UI.OpenOverlayPage openHud = menuHud.AddComponent<SonicDash.UI.OpenOverlayPage>();
            SonicDash.UI.CloseOverlayPage closeHud = menuHud.AddComponent<SonicDash.UI.CloseOverlayPage>();
            Wire(openHud, "m_pageToOpen", SonicDash.UI.OverlayPageIdentifier.event_nav);
            Wire(closeHud, "m_pageToClose", SonicDash.UI.OverlayPageIdentifier.event_nav);
            UnityEngine.Events.UnityEvent menusOpened = new UnityEngine.Events.UnityEvent();
            menusOpened.AddListener(openHud.OpenPage);
            UnityEngine.Events.UnityEvent menusClosed = new UnityEngine.Events.UnityEvent();
            menusClosed.AddListener(closeHud.ClosePage);
            SonicDash.UI.MenuSystemListener menuListener = menuHud.AddComponent<SonicDash.UI.MenuSystemListener>();
            Wire(menuListener, "m_onMenuSystemOpened", menusOpened);
            Wire(menuListener, "m_onMenuSystemClosed", menusClosed);
        }

        // The managers behind the menu and in-run screens, and what their page scenes would hold:
        // labels, lists, slots and the references between them.
        private void CreatePageContent()
        {
            // Prefabs: active objects under a switched-off holder, so only their clones run.
            Transform prefabs = new GameObject("PageContentPrefabs").transform;
            prefabs.gameObject.SetActive(false);

            // One information object per playable character, for the registry to find by character.
            GameObject characters = new GameObject("CharacterInformationController");
            characters.SetActive(false);
            for (Constants.CharacterDefines.Type type = Constants.CharacterDefines.Type.Sonic; type <= Constants.CharacterDefines.Type.Shadow; ++type)
            {
                Player.Components.TeamSwapCharacterInformation information = Child(characters.transform, type.ToString(), typeof(Player.Components.TeamSwapCharacterInformation)).GetComponent<Player.Components.TeamSwapCharacterInformation>();
                information.m_character = type;
                information.UpdateLocalisedStrings(type);
            }
            characters.AddComponent<Player.CharacterInformationController>();
            characters.SetActive(true);

            GameObject selectedInfo = new GameObject("CharacterSelectedInfo");
            selectedInfo.SetActive(false);
            selectedInfo.AddComponent<UI.Content.CharacterSelectedInfo>();
            Wire(selectedInfo.AddComponent<Player.Components.TeamSwapCharacterInformation>(), "m_usedInGame", false);
            CharacterPortrait(selectedInfo);
            selectedInfo.SetActive(true);

            GameObject infoBar = new GameObject("InfoBar");
            infoBar.SetActive(false);
            UI.Content.InfoBar info = infoBar.AddComponent<UI.Content.InfoBar>();
            // The bar with the mission name; its off clip ends by switching it off.
            UI.Content.InfoBar.TransitionAnimation transition = new UI.Content.InfoBar.TransitionAnimation();
            transition.m_object = Child(infoBar.transform, "Bar", typeof(Animator), typeof(UI.AnimatableEvent));
            Wire(info, "m_missionNameText", Child(transition.m_object.transform, "MissionName", typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>());
            transition.m_object.GetComponent<Animator>().runtimeAnimatorController = AnimationWithEvent("InfoBarOff", 0.5f, "TriggerEvent");
            transition.m_infoBarOffAnim = transition.m_object.GetComponent<Animator>().runtimeAnimatorController.animationClips[0];
            transition.m_infoBarOffAnim.events[0].stringParameter = "Hidden";
            UI.NamedUnityEvent hidden = new UI.NamedUnityEvent();
            hidden.m_eventName = "Hidden";
            hidden.m_event = Call(() => transition.m_object.SetActive(false));
            Wire(transition.m_object.GetComponent<UI.AnimatableEvent>(), "m_namedEvents", new[] { hidden });
            Wire(info, "m_animList", new[] { transition });
            transition.m_object.SetActive(false);
            infoBar.SetActive(true);

            new GameObject("LeaderboardController", typeof(UI.Content.LeaderboardController));
            new GameObject("XPProgressManager", typeof(UI.Content.XPProgressManager));
            new GameObject("InterstitialAdsManager", typeof(InterstitialAdsManager));

            // The progress ladder: a panel per level, stacked upwards, and the friends' markers on it.
            UI.Content.ProgressLadder ladder = UI.GuiPageRegistry.Instance.LoadPage<UI.Content.ProgressLadder>((int)UI.MenuPageIdentifier.progressLadder);
            ProgressLadderDisplayItem[] levels = new ProgressLadderDisplayItem[Progress.ProgressLadderManager.Instance.GetMaxXpLevel()];
            for (int level = 0; level < levels.Length; ++level)
            {
                levels[level] = Child(ladder.transform, "Level" + (level + 1), typeof(ProgressLadderDisplayItem)).GetComponent<ProgressLadderDisplayItem>();
                levels[level].m_rectTranform = (RectTransform)levels[level].transform;
                levels[level].transform.localPosition = new Vector3(0.0f, level * levels[level].m_rectTranform.rect.height, 0.0f);
                Wire(levels[level], "m_level", level);
                Wire(levels[level], "m_friendsContainer", Child(levels[level].transform, "Friends"));
            }
            Wire(ladder, "m_displayItems", levels);
            XPBar(ladder.GetComponentInChildren<UI.Content.XPProgress>(true));
            // The ladder's XP bar is drawn as a row of chevrons across its width.
            ladder.GetComponentInChildren<UI.Content.XPProgress>(true).transform.Find("Bar").gameObject.AddComponent<Lorsalio.UI.ProgressLadderChevronBar>();
            UI.Content.ProgressLadderFriendsListManager friends = new GameObject("ProgressLadderFriendsListManager").AddComponent<UI.Content.ProgressLadderFriendsListManager>();
            Wire(friends, "m_progressLadder", ladder);
            Wire(friends, "m_friendListItemPrefab", Child(prefabs, "FriendMarker", typeof(UI.Content.ProgressLadderFriendItem)));
            Wire(friends, "m_playerItemPrefab", Child(prefabs, "PlayerMarker", typeof(UI.Content.ProgressLadderFriendItem)));

            // Landing and character select: the team's character slots and sprite slots.
            UI.Content.LandingPage landing = UI.GuiPageRegistry.Instance.LoadPage<UI.Content.LandingPage>((int)UI.MenuPageIdentifier.landing);
            Wire(landing, "m_characterSlots", CharacterSlots(landing.transform, false));
            UI.Content.SpriteSlotImageSelector[] spriteSlots = landing.GetComponentsInChildren<UI.Content.SpriteSlotImageSelector>(true);
            for (int slot = 0; slot < spriteSlots.Length; ++slot)
            {
                Wire(spriteSlots[slot], "m_slot", slot);
            }
            // The events button tells the level at which events unlock.
            GameObject eventsUnlock = Child(landing.transform.Find(UI.MenuPageIdentifier.events.ToString()), "Unlock", typeof(UnityEngine.UI.Text));
            eventsUnlock.SetActive(false);
            FormatFeatureUnlockString unlockString = eventsUnlock.AddComponent<FormatFeatureUnlockString>();
            Wire(unlockString, "m_targetString", eventsUnlock.GetComponent<UnityEngine.UI.Text>());
            Wire(unlockString, "m_sourceStringID", Lorsalio.Localisation.LanguageStringIdentifier.FEATURE_UNLOCK_EVENTS);
            Wire(unlockString, "m_featureName", "Events");
            eventsUnlock.SetActive(true);
            CharacterSlots(UI.GuiPageRegistry.Instance.LoadPage<UI.MenuPage>((int)UI.MenuPageIdentifier.characterselect).transform, true);

            // The character info dialog: per-character backgrounds, buy and upgrade buttons, the
            // next level's bonus or the red star ring balance, and the list of levels.
            UI.DialogPage infoDialog = UI.GuiPageRegistry.Instance.LoadPage<UI.DialogPage>((int)UI.DialogPageIdentifier.character_select_info);
            UI.Content.CharacterSelectedInfoDisplay display = infoDialog.GetComponent<UI.Content.CharacterSelectedInfoDisplay>();
            Wire(display, "m_characterBackgrounds", PerCharacter(infoDialog.transform, "Background"));
            Wire(display, "m_purchaseCharacterButton", Child(infoDialog.transform, "PurchaseCharacter", typeof(UnityEngine.UI.Button)));
            Wire(display, "m_abilityUpgradeButton", Child(infoDialog.transform, "UpgradeAbility", typeof(UnityEngine.UI.Button)));
            Wire(display, "m_nextLevelInfo", Child(infoDialog.transform, "NextLevelInfo"));
            GameObject balance = Child(infoDialog.transform, "RedStarRingBalance");
            Wire(display, "m_rsrBalanceInfo", balance);
            Wire(display, "m_rsrBalanceAmount", Child(balance.transform, "Amount", typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>());
            Wire(display, "m_scroll", Child(infoDialog.transform, "Levels", typeof(UnityEngine.UI.ScrollRect)).GetComponent<UnityEngine.UI.ScrollRect>());
            // Its labels: name, ability, score bonus, level, costs and the next level's bonus; a row per
            // ability level (its bonus and the XP it gives); the button that puts the character in the team.
            foreach (string property in new[] { "NameString", "AbilityShortDescription", "ScoreBonusShortDescription", "SelectedCharacterLevel" })
            {
                BoundLabel(infoDialog.transform, property, display);
            }
            BoundLabel(infoDialog.transform.Find("PurchaseCharacter"), "PurchaseCharacterCost", display);
            BoundLabel(infoDialog.transform.Find("UpgradeAbility"), "UpgradeAbilityCost", display);
            BoundLabel(infoDialog.transform.Find("NextLevelInfo"), "NextLevelScoreBonusValue", display);
            // The special levels are those bought with red star rings (the info shows the balance).
            Wire(UI.Content.CharacterSelectedInfo.Instance, "m_specialLevels", new[] { 6, 11 });
            Transform levelRows = Child(infoDialog.transform.Find("Levels"), "Content", typeof(UnityEngine.UI.VerticalLayoutGroup)).transform;
            for (int level = 0; level < Inventory.CharacterAbilityLevels.Instance.GetNumUpgradeLevels(Constants.CharacterDefines.Type.Sonic); ++level)
            {
                UI.Content.CharacterSelectedInfoAbilityLevel row = Child(levelRows, "Level" + (level + 1), typeof(UI.Content.CharacterSelectedInfoAbilityLevel)).GetComponent<UI.Content.CharacterSelectedInfoAbilityLevel>();
                Wire(row, "m_level", level);
                Transform labels = Child(row.transform, "Labels").transform;
                foreach (string property in new[] { "Level", "ScoreBonusValue", "XPBonusValue" })
                {
                    BoundLabel(labels, property, row);
                }
            }
            levelRows.GetComponent<UnityEngine.UI.VerticalLayoutGroup>().SetLayoutVertical();
            Child(infoDialog.transform, "PutInTeam", typeof(UnityEngine.UI.Button)).GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => UI.Content.CharacterSelectPage.Instance.PutInTeam());
            // The levels' rows, laid out as a scene keeps them, each row's labels switched off while out of view.
            UnityEngine.UI.ScrollRect levelsScroll = infoDialog.transform.Find("Levels").GetComponent<UnityEngine.UI.ScrollRect>();
            levelsScroll.content = (RectTransform)levelRows;
            levelsScroll.gameObject.AddComponent<ScrollRectOptimiser>();

            // The event info page: labels, run button, event containers, prize boxes, leaderboards and
            // tutorial; it fills itself in as it comes up.
            UI.Content.EventInfo eventInfo = UI.GuiPageRegistry.Instance.LoadPage<UI.Content.EventInfo>((int)UI.MenuPageIdentifier.Events_Info);
            Transform eventPage = eventInfo.transform;
            Wire(eventInfo, "m_label", Child(eventPage, "Label", typeof(UnityEngine.UI.Text)));
            Wire(eventInfo, "m_timeLeft", Child(eventPage, "TimeLeft", typeof(UnityEngine.UI.Text)));
            Wire(eventInfo, "m_runCost", ReferenceTo(Child(eventPage, "RunCost", typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>(), "text"));
            GameObject run = Child(eventPage, "Run", typeof(UnityEngine.UI.Button));
            run.SetActive(false);
            Wire(eventInfo, "m_run", run);
            Wire(eventInfo, "m_progressScrollPanel", Child(Child(eventPage, "ProgressArea").transform, "ProgressScroll", typeof(UnityEngine.UI.ScrollRect)));
            Wire(eventInfo, "m_progress", Child(eventPage, "Progress"));
            // The progress scroll shows the progress panel; the items out of view have their canvases switched off.
            UnityEngine.UI.ScrollRect progressScroll = eventInfo.ProgressScrollPanel.GetComponent<UnityEngine.UI.ScrollRect>();
            progressScroll.content = (RectTransform)eventInfo.Progress.transform;
            progressScroll.gameObject.AddComponent<ScrollRectCanvasOptimiser>();
            Wire(eventInfo, "m_daily", Child(eventPage, "Daily"));
            Wire(eventInfo, "m_global", Child(eventPage, "Global", typeof(UI.Content.EventProgress)));
            Wire(eventInfo, "m_eventRewardParent", Child(eventPage, "Rewards").transform);
            Wire(eventInfo, "m_eventRewardPrefab", Prizebox(Child(prefabs, "EventPrizebox", typeof(UI.Content.EventPrizebox))));
            Wire(eventInfo, "m_leaderboardPanel", LeaderboardList(eventPage, prefabs, "Leaderboard", false).gameObject);
            Wire(eventInfo, "m_tabUILeaderboard", LeaderboardList(eventPage, prefabs, "TabLeaderboard", false));
            GameObject tutorial = Child(eventPage, "Tutorial");
            Wire(eventInfo, "m_tutorialContent", tutorial);
            Wire(eventInfo, "m_topTutorialText", Child(tutorial.transform, "Top", typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>());
            Wire(eventInfo, "m_bottomTutorialText", Child(tutorial.transform, "Bottom", typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>());
            Wire(eventInfo.GetComponent<MonoBehaviourEvents>(), "m_onEnable", Call(eventInfo.Setup));
            // Its theme: the header's backgrounds, logo, prize and texts (the title is the event's label), and the page's background.
            EventInfoThemeUpdater theme = eventInfo.GetComponent<EventInfoThemeUpdater>();
            GameObject header = Child(eventPage, "Header", typeof(UnityEngine.UI.Image), typeof(Gradient));
            GameObject specialBackground = Child(header.transform, "SpecialBackground", typeof(UnityEngine.UI.Image), typeof(Gradient));
            Wire(theme, "m_header_backgroundGradient", header.GetComponent<Gradient>());
            Wire(theme, "m_header_specialBackgroundImage", specialBackground.GetComponent<UnityEngine.UI.Image>());
            Wire(theme, "m_header_specialBackgroundGradient", specialBackground.GetComponent<Gradient>());
            Wire(theme, "m_header_customPrefabContainerObject", Child(header.transform, "CustomBackground").transform);
            Wire(theme, "m_header_prizeContainer", Child(header.transform, "Prize"));
            Wire(theme, "m_header_specialImage", Child(header.transform, "Logo", typeof(UnityEngine.UI.Image)).GetComponent<UnityEngine.UI.Image>());
            Wire(theme, "m_header_titleText", eventInfo.Label.GetComponent<UnityEngine.UI.Text>());
            Wire(theme, "m_header_percentCompleteText", Child(header.transform, "PercentComplete", typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>());
            Wire(theme, "m_header_rewardText", Child(header.transform, "Reward", typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>());
            Wire(theme, "m_page_backgroundGradient", Child(eventPage, "Background", typeof(UnityEngine.UI.Image), typeof(Gradient)).GetComponent<Gradient>());

            // The pause page's event prize boxes have the same parts.
            foreach (UI.Content.EventPrizebox box in UI.GuiPageRegistry.Instance.LoadPage<UI.MenuPage>((int)UI.MenuPageIdentifier.pause).GetComponentsInChildren<UI.Content.EventPrizebox>(true))
            {
                Prizebox(box.gameObject);
            }

            UI.Content.LeaderboardsMenu leaderboards = UI.GuiPageRegistry.Instance.LoadPage<UI.Content.LeaderboardsMenu>((int)UI.MenuPageIdentifier.leaderboards);
            leaderboards.m_leaderboardUIController = LeaderboardList(leaderboards.transform, prefabs, "Leaderboard", true);

            // An event dialog's button opens the events page on the dialog's event.
            foreach (UI.DialogPageIdentifier eventDialog in new[] { UI.DialogPageIdentifier.event_advert, UI.DialogPageIdentifier.event_teaser })
            {
                UI.DialogPage dialog = UI.GuiPageRegistry.Instance.LoadPage<UI.DialogPage>((int)eventDialog);
                Wire(dialog.GetComponentInChildren<UI.Content.EventDialogUIButton>(true), "m_contentController", dialog);
            }

            // Results: the distance bar of each team slot counts up as the page comes up.
            UI.MenuPage results = UI.GuiPageRegistry.Instance.LoadPage<UI.MenuPage>((int)UI.MenuPageIdentifier.results);
            UI.Content.DistanceBarHandler[] bars = results.GetComponentsInChildren<UI.Content.DistanceBarHandler>(true);
            for (int slot = 0; slot < bars.Length; ++slot)
            {
                Transform bar = bars[slot].transform;
                Wire(bars[slot], "m_slot", slot);
                Wire(bars[slot], "m_progressBar", ReferenceTo(Child(bar, "Bar", typeof(UnityEngine.UI.Image)).GetComponent<UnityEngine.UI.Image>(), "fillAmount"));
                Wire(bars[slot], "m_progressValue", ReferenceTo(Child(bar, "Value", typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>(), "text"));
                Wire(bars[slot], "m_progressTarget", ReferenceTo(Child(bar, "Target", typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>(), "text"));
                Wire(bar.GetComponent<MonoBehaviourEvents>(), "m_onEnable", Call(bars[slot].StartCounter));
            }

            // The menu HUD: the inbox badge and the XP bar with the level.
            UI.OverlayPage menuHud = UI.GuiPageRegistry.Instance.LoadPage<UI.OverlayPage>((int)UI.OverlayPageIdentifier.event_nav);
            UI.Content.InboxNotification inbox = menuHud.GetComponentInChildren<UI.Content.InboxNotification>(true);
            Wire(inbox, "m_notificationElement", Child(inbox.transform, "Badge"));
            GameObject callout = Child(inbox.transform, "Callout");
            callout.SetActive(false);
            Wire(inbox, "m_inboxButtonCallout", callout);
            XPBar(menuHud.GetComponentInChildren<UI.Content.XPProgress>(true));

            // The in-run HUD: the distance, score, rings, multiplier and dash labels, and the mission
            // panels opened with it.
            UI.OverlayPage hud = UI.GuiPageRegistry.Instance.LoadPage<UI.OverlayPage>((int)UI.OverlayPageIdentifier.ingameHUD);
            Wire(hud, "m_distanceLabel", hud.GetComponentInChildren<UI.Content.DistanceRunLabel>(true));
            Bound(hud.transform, "Score", hud, "CurrentScore", typeof(UnityEngine.UI.Text), "text");
            Bound(hud.transform, "Rings", hud, "CurrentRings", typeof(UnityEngine.UI.Text), "text");
            Bound(hud.transform, "Multiplier", hud, "BaseGlobalMultiplier", typeof(UnityEngine.UI.Text), "text");
            Bound(hud.transform, "DashFill", hud, "DashFill", typeof(UnityEngine.UI.Image), "fillAmount");
            // The distance is slanted and, where the device is up to it, drop-shadowed.
            GameObject distanceLabel = hud.GetComponentInChildren<UI.Content.DistanceRunLabel>(true).gameObject;
            Wire(distanceLabel.AddComponent<Lorsalio.UI.Shear>(), "m_horizontal", 0.2f);
            distanceLabel.AddComponent<Lorsalio.UI.BetterShadow>();
            UI.OpenOverlayPage openMissions = hud.GetComponentInChildren<UI.OpenOverlayPage>(true);
            Wire(openMissions, "m_pageToOpen", UI.OverlayPageIdentifier.ingame_mission);
            Wire(openMissions.GetComponent<MonoBehaviourEvents>(), "m_onEnable", Call(openMissions.OpenPage));

            // A mission completed in the run brings up the mission-complete overlay (which reads the
            // chain last completed as it comes up) until the HUD goes.
            GameObject missionComplete = Child(hud.transform, "MissionComplete", typeof(UI.OpenOverlayPage), typeof(UI.CloseOverlayPage), typeof(MonoBehaviourEvents));
            Wire(missionComplete.GetComponent<UI.OpenOverlayPage>(), "m_pageToOpen", UI.OverlayPageIdentifier.info_results);
            Wire(missionComplete.GetComponent<UI.CloseOverlayPage>(), "m_pageToClose", UI.OverlayPageIdentifier.info_results);
            Listen(hud, "m_onMissionCompleted", missionComplete.GetComponent<UI.OpenOverlayPage>().OpenPage);
            Wire(missionComplete.GetComponent<MonoBehaviourEvents>(), "m_onDisable", Call(missionComplete.GetComponent<UI.CloseOverlayPage>().ClosePage));
            UI.Content.MissionComplete missionCompletePage = UI.GuiPageRegistry.Instance.LoadPage<UI.Content.MissionComplete>((int)UI.OverlayPageIdentifier.info_results);
            Wire(missionCompletePage.GetComponent<MonoBehaviourEvents>(), "m_onEnable", Call(missionCompletePage.Refresh));

            UI.Content.IngameMission missions = UI.GuiPageRegistry.Instance.LoadPage<UI.OverlayPage>((int)UI.OverlayPageIdentifier.ingame_mission).GetComponentInChildren<UI.Content.IngameMission>(true);
            missions.m_singleMission = InRunPanel(missions.transform, "SingleMission", true, true);
            missions.m_leftMission = InRunPanel(missions.transform, "LeftMission", true, true);
            missions.m_rightMission = InRunPanel(missions.transform, "RightMission", true, false);
            missions.m_redStarRings = InRunPanel(missions.transform, "RedStarRings", false, false);
            Wire(missions.GetComponent<MonoBehaviourEvents>(), "m_onEnable", Call(missions.ShowMissions));

            UI.Content.IngameEvent ingameEvent = UI.GuiPageRegistry.Instance.LoadPage<UI.OverlayPage>((int)UI.OverlayPageIdentifier.ingame_event).GetComponentInChildren<UI.Content.IngameEvent>(true);
            UI.Content.IngameMission.MissionDetails eventPanel = InRunPanel(ingameEvent.transform, "Event", false, false);
            ingameEvent.m_singleEvent.m_event = eventPanel.m_mission;
            Bound(eventPanel.m_mission.transform, "Name", ingameEvent, "EventName", typeof(UnityEngine.UI.Text), "text");
            ingameEvent.m_singleEvent.m_startAnim = eventPanel.m_startAnim;
            ingameEvent.m_singleEvent.m_leaveAnim = eventPanel.m_leaveAnim;
            Wire(ingameEvent.GetComponent<MonoBehaviourEvents>(), "m_onEnable", Call(ingameEvent.ShowEvents));

            UI.Content.NextScoreHud nextScore = UI.GuiPageRegistry.Instance.LoadPage<UI.OverlayPage>((int)UI.OverlayPageIdentifier.ingame_friend_score).GetComponentInChildren<UI.Content.NextScoreHud>(true);
            // Its animator sits on a child whose helper hands the end of the closing clip to the HUD.
            GameObject nextScoreAnimation = Child(nextScore.transform, "Animation", typeof(Animator), typeof(UI.Content.NextScoreHudAnimHelper));
            Wire(nextScoreAnimation.GetComponent<UI.Content.NextScoreHudAnimHelper>(), "m_nextScoreHud", nextScore);
            nextScoreAnimation.GetComponent<Animator>().runtimeAnimatorController = AnimationWithEvent("close", 0.5f, "FinishedClosing");
            Wire(nextScore, "m_hudAnimator", nextScoreAnimation.GetComponent<Animator>());
            Wire(nextScore, "m_friendImage", Child(nextScore.transform, "Picture", typeof(UnityEngine.UI.Image)).GetComponent<UnityEngine.UI.Image>());
            Wire(nextScore, "m_friendScore", Child(nextScore.transform, "Difference", typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>());
            Wire(nextScore, "m_friendScoreBoundary", Child(nextScore.transform, "Boundary", typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>());
            Wire(nextScore, "m_friendName", Child(nextScore.transform, "Name", typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>());

            UI.OverlayPage feedback = UI.GuiPageRegistry.Instance.LoadPage<UI.OverlayPage>((int)UI.OverlayPageIdentifier.sprite_ingame_feedback);
            UnityEngine.UI.Image[] feedbackImages = feedback.GetComponentsInChildren<UnityEngine.UI.Image>(true);
            Wire(feedback, "m_behaviourText", feedback.GetComponentInChildren<UnityEngine.UI.Text>(true));
            Wire(feedback, "m_spriteImage", feedbackImages[0]);
            Wire(feedback, "m_backgroundImage", feedbackImages[1]);

            UI.OverlayPage textBox = UI.GuiPageRegistry.Instance.LoadPage<UI.OverlayPage>((int)UI.OverlayPageIdentifier.ftue_text_box);
            Wire(textBox, "m_textProperty", ReferenceTo(textBox.GetComponentInChildren<UnityEngine.UI.Text>(true), "text"));

            // Rings banked: the overlay's animation plays as it comes up; its events name the moments
            // the multiplier label changes and the cap shows.
            UI.Content.RingsBanked banked = UI.GuiPageRegistry.Instance.LoadPage<UI.Content.RingsBanked>((int)UI.OverlayPageIdentifier.ingame_ringsbanked);
            AnimationClip bankedClip = new AnimationClip();
            bankedClip.name = "RingsBanked";
            bankedClip.length = 1.5f;
            bankedClip.events = new[] { new AnimationEvent { functionName = "TriggerEvent", time = 0.5f, stringParameter = "MultiplierIncreased" },
                new AnimationEvent { functionName = "TriggerEvent", time = 1.0f, stringParameter = "MultiplierCapped" } };
            Animator bankedAnimator = banked.gameObject.AddComponent<Animator>();
            bankedAnimator.runtimeAnimatorController = new RuntimeAnimatorController();
            bankedAnimator.runtimeAnimatorController.animationClips = new[] { bankedClip };
            Wire(banked.gameObject.AddComponent<UI.AnimatableEvent>(), "m_namedEvents", new[]
            {
                new UI.NamedUnityEvent { m_eventName = "MultiplierIncreased", m_event = Call(banked.UpdateMultiplierLabelIfNeeded) },
                new UI.NamedUnityEvent { m_eventName = "MultiplierCapped", m_event = Call(banked.ShowMaxedMultiplierIfNeeded) },
            });
            Wire(banked.gameObject.AddComponent<MonoBehaviourEvents>(), "m_onEnable", Call(() => bankedAnimator.Play("RingsBanked")));

            // Settings: the privacy policy link opens its page in the browser.
            UI.MenuPage settings = UI.GuiPageRegistry.Instance.LoadPage<UI.MenuPage>((int)UI.MenuPageIdentifier.settings);
            GameObject privacy = Child(settings.transform, "Privacy", typeof(UI.ExtendedButton), typeof(OpenURL));
            Wire(privacy.GetComponent<OpenURL>(), "url", "https://example.com/privacy");
            privacy.GetComponent<UI.ExtendedButton>().onClick.AddListener(privacy.GetComponent<OpenURL>().LaunchLink);
        }

        // Loads the saved player, the language strings and the resources, in that order.
        private IEnumerator LoadGame()
        {
            HLPropertyStore.Load();
            LoadingProgress = 0.5f;
            yield return null;
            PlayerStateManager.Instance.LoadPlayerState();
            LoadingProgress = 0.75f;
            yield return null;
        }

        // The title page; its button leads on to the landing page. A development build also shows
        // the debug status overlay (frame rate and server time).
        private void OpenFirstPage()
        {
            SonicDash.UI.MenuSystem.Instance.MoveToPage(SonicDash.UI.MenuPageIdentifier.splash);
            // A fresh install asks the player's age on the age gate dialog.
            if (MonoSingleton<AgeLimit.AgeLimitManager>.Instance.AgeNotSet)
            {
                SonicDash.UI.DialogSystem.Instance.ShowPage(SonicDash.UI.DialogPageIdentifier.age_gate);
            }
#if DEVELOPMENT_BUILD
            SonicDash.UI.OverlaySystem.Instance.ShowPage(SonicDash.UI.OverlayPageIdentifier.debug_status);
#endif
        }
    

        // Sets a field that a scene would have set, private serialized fields included.
        private static void Wire(object target, string field, object value)
        {
            System.Reflection.FieldInfo info = null;
            for (System.Type type = target.GetType(); info == null && type != null; type = type.BaseType)
            {
                info = type.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            }
            info.SetValue(target, value);
        }

        // An animator controller with one clip, named as its state and the trigger leading to it, that
        // calls the given function on the animator's object at the given time, its end.
        private static RuntimeAnimatorController AnimationWithEvent(string clipName, float time, string function)
        {
            AnimationClip clip = new AnimationClip();
            clip.name = clipName;
            clip.length = time;
            clip.events = new[] { new AnimationEvent { functionName = function, time = time } };
            RuntimeAnimatorController controller = new RuntimeAnimatorController();
            controller.animationClips = new[] { clip };
            return controller;
        }

        // The intro cutscene prefab, with one camera shot and the Eggman animator.
        private static Cutscene CutscenePrefab(Transform prefabs)
        {
            GameObject cutsceneObject = new GameObject("Cutscene");
            cutsceneObject.transform.SetParent(prefabs, false);
            Cutscene cutscene = cutsceneObject.AddComponent<Cutscene>();
            GameObject shot = new GameObject("CameraShot");
            shot.transform.SetParent(cutsceneObject.transform, false);
            GameObject eggman = new GameObject("Eggman");
            eggman.transform.SetParent(cutsceneObject.transform, false);
            Wire(cutscene, "m_cameraProxies", new[] { shot.AddComponent<SonicDash.Cameras.CameraProxy>() });
            Wire(cutscene, "m_cameraAnimators", new[] { shot.AddComponent<Animator>() });
            Wire(cutscene, "m_eggmanAnimator", eggman.AddComponent<Animator>());
            return cutscene;
        }

        // A lighting prefab with two sets of lighting values: the weakest devices draw less, so
        // their fog comes nearer; every other device takes the second set.
        private static ZoneLighting ZoneLightingPrefab(Transform prefabs, string name, Color light)
        {
            GameObject lightingObject = new GameObject(name);
            lightingObject.transform.SetParent(prefabs, false);
            ZoneLighting lighting = lightingObject.AddComponent<ZoneLighting>();
            System.Type dataType = typeof(ZoneLighting).GetNestedType("LightingData", System.Reflection.BindingFlags.NonPublic);
            System.Array lightingData = System.Array.CreateInstance(dataType, 2);
            for (int i = 0; i < lightingData.Length; ++i)
            {
                object data = System.Activator.CreateInstance(dataType, true);
                Wire(data, "m_ambientLightColor", light);
                Wire(data, "m_fogLightColor", light);
                lightingData.SetValue(data, i);
            }
            Utils.BitFlags32 weakest = new Utils.BitFlags32(0);
            weakest.setIndex((int)SupportedDevices.Type.AndroidUltraLo, true);
            weakest.setIndex((int)SupportedDevices.Type.iPhone4, true);
            Wire(lightingData.GetValue(0), "m_supportedDevices", weakest);
            Wire(lightingData.GetValue(0), "m_fogStartDistance", 30.0f);
            Wire(lightingData.GetValue(0), "m_fogFadeDistance", 70.0f);
            Wire(lighting, "m_lightingData", lightingData);
            return lighting;
        }

        private static UnlockableFeature Feature(string name, int level, SonicDash.FTUE.FTUEManager.Phase phase, Lorsalio.Localisation.LanguageStringIdentifier id, SonicDash.UI.MenuPageIdentifier showMePage)
        {
            UnlockableFeature feature = new UnlockableFeature();
            feature.m_name = name;
            feature.m_unlockLevel = level;
            feature.m_FTUEPhaseToTrigger = phase;
            feature.m_localisationId = id;
            feature.m_showMeTargetPage = showMePage;
            return feature;
        }

        // The back key closes the top dialog, else goes back one menu page.
        private static void GoBack()
        {
            if (!SonicDash.UI.DialogSystem.Instance.Empty)
            {
                SonicDash.UI.DialogSystem.Instance.CloseCurrentPage();
            }
            else if (SonicDash.UI.MenuSystem.Instance.CanMoveBack)
            {
                SonicDash.UI.MenuSystem.Instance.MoveToPreviousPage();
            }
        }

        // The swipe overlay's animation tells GameSwipe when it has swept in (the run loads) and
        // when it is removed. Waits a frame so that the page roots exist.
        private static IEnumerator HookSwipeOverlay()
        {
            yield return null;
            SonicDash.UI.OverlayPage page = SonicDash.UI.GuiPageRegistry.Instance.LoadPage<SonicDash.UI.OverlayPage>((int)SonicDash.UI.OverlayPageIdentifier.game_swipe);
            GameSwipe swipe = page.gameObject.AddComponent<GameSwipe>();
            MonoBehaviourEvents swipeAnimation = page.gameObject.AddComponent<MonoBehaviourEvents>();
            UnityEngine.Events.UnityEvent sweptIn = new UnityEngine.Events.UnityEvent();
            sweptIn.AddListener(swipe.TriggerLoading);
            UnityEngine.Events.UnityEvent removed = new UnityEngine.Events.UnityEvent();
            removed.AddListener(swipe.TriggerStartRunning);
            Wire(swipeAnimation, "m_onEnable", sweptIn);
            Wire(swipeAnimation, "m_onDisable", removed);
        }
    
        // A speed descriptor whose levels rise by step from the first level's speed, each lasting duration seconds.
        private static Utils.SpeedDescriptor SpeedLevels(GameObject owner, int levels, float speed, float step, float duration)
        {
            Utils.SpeedDescriptor descriptor = owner.AddComponent<Utils.SpeedDescriptor>();
            Utils.SpeedDescriptor.SpeedHolder[] speeds = new Utils.SpeedDescriptor.SpeedHolder[levels];
            for (int i = 0; i < levels; ++i)
            {
                speeds[i] = new Utils.SpeedDescriptor.SpeedHolder();
                speeds[i].m_ProgressCurve = new AnimationCurve(new Keyframe(0.0f, 0.0f, 1.0f, 1.0f), new Keyframe(1.0f, 1.0f, 1.0f, 1.0f));
                speeds[i].m_minSpeed = speed + step * i;
                speeds[i].m_MaxSpeed = speed + step * (i + 1);
                speeds[i].m_Duration = duration;
            }
            Wire(descriptor, "m_speeds", speeds);
            return descriptor;
        }

        // A prefab pool object holding the given prefabs.
        private static nwPrefabPool PrefabPool(Transform parent, string name, params GameObject[] prefabs)
        {
            GameObject poolObject = new GameObject(name);
            poolObject.transform.SetParent(parent, false);
            nwPrefabPool pool = poolObject.AddComponent<nwPrefabPool>();
            Wire(pool, "m_prefabs", new System.Collections.Generic.List<GameObject>(prefabs));
            return pool;
        }

        // A prefab object named name carrying a T.
        private static T Prefab<T>(Transform holder, string name) where T : Component
        {
            GameObject prefab = new GameObject(name);
            prefab.transform.SetParent(holder, false);
            return prefab.AddComponent<T>();
        }

        // A track piece 30 units long, its spline three knots down the middle of the piece.
        private static Track.TrackPiece Piece(Transform holder, Track.TrackPiece.Type type)
        {
            Track.TrackPiece piece = Prefab<Track.TrackPiece>(holder, type.ToString());
            Splines.LightWeightSpline spline = piece.gameObject.AddComponent<Splines.LightWeightSpline>();
            float[] lut = new float[Splines.Knot.numDiv + 1];
            for (int i = 0; i < lut.Length; ++i)
            {
                lut[i] = (float)i / Splines.Knot.numDiv;
            }
            Splines.LightWeightSpline.LightWeightKnot[] knots = new Splines.LightWeightSpline.LightWeightKnot[3];
            for (int i = 0; i < knots.Length; ++i)
            {
                knots[i] = new Splines.LightWeightSpline.LightWeightKnot();
                Splines.KnotTrackType.Type knotType = type == Track.TrackPiece.Type.Gap ? Splines.KnotTrackType.Type.Gap : Splines.KnotTrackType.Type.Track;
                knots[i].Initialise(Matrix4x4.TRS(new Vector3(0.0f, 0.0f, 15.0f * i), Quaternion.identity, Vector3.one), knotType, i < 2 ? 15.0f : 0.0f, new Vector3(0.0f, 0.0f, -5.0f), new Vector3(0.0f, 0.0f, 5.0f), lut);
            }
            Wire(spline, "m_knots", knots);
            Wire(spline, "m_totalLength", 30.0f);
            Wire(piece, "m_type", type);
            Wire(piece, "m_spline", spline);
            // Trackside detail, which the weakest devices leave out.
            GameObject detail = new GameObject("Detail");
            detail.transform.SetParent(piece.transform, false);
            Wire(detail.AddComponent<GameObjectDestroyer>(), "m_requiredFeature", SupportedFeatures.FeatureType.DetailedUI);
            return piece;
        }

        private static Track.ScenicSegment Scenery(Transform holder, Track.ScenicSegment.Type type)
        {
            Track.ScenicSegment scenic = Prefab<Track.ScenicSegment>(holder, "Scenic" + type);
            scenic.m_type = type;
            return scenic;
        }

        // An obstacle with its collider child: soft (a trip, or a stumble) on the low one, else hard (a rebound).
        private static Track.TrackObstacle Obstacle(Transform holder, string name, Track.TrackObstacle.Type type)
        {
            Track.TrackObstacle obstacle = Prefab<Track.TrackObstacle>(holder, name);
            obstacle.m_type = type;
            bool soft = type == Track.TrackObstacle.Type.Low;
            GameObject colliders = new GameObject(soft ? Track.TrackObstacle.SoftCollidersObjectName : Track.TrackObstacle.HardCollidersObjectName, typeof(BoxCollider));
            colliders.transform.SetParent(obstacle.transform, false);
            Wire(colliders.AddComponent<ObstacleCollision>(), "m_collisionType", soft ? ObstacleCollision.Density.Soft : ObstacleCollision.Density.Hard);
            return obstacle;
        }

        private static Skybox.SkyboxController ZoneSkybox(Transform holder, string zone)
        {
            Skybox.SkyboxController skybox = Prefab<Skybox.SkyboxController>(holder, zone + "Skybox");
            GameObject rotator = new GameObject("VerticalRotator");
            rotator.transform.SetParent(skybox.transform, false);
            GameObject model = new GameObject("Model");
            model.transform.SetParent(rotator.transform, false);
            Wire(skybox, "m_verticalRotator", rotator);
            Wire(skybox, "m_model", model);
            return skybox;
        }

        // The track objects the templates place (each a TrackObject), and the pools they come from.
        private static GameObject[] TrackObjectPrefabs(Transform holder)
        {
            System.Collections.Generic.List<GameObject> objects = new System.Collections.Generic.List<GameObject>();
            foreach (string name in new[] { "PowerUp", "PowerUpRings", "PowerUpEnerbeam" })
            {
                Objects.PowerUp powerUp = Prefab<Objects.PowerUp>(holder, name);
                Wire(powerUp, "m_powerUpType", name == "PowerUp" ? Objects.PowerUp.Type.RandomPowerUp : name == "PowerUpRings" ? Objects.PowerUp.Type.RandomRSRorRingBundles : Objects.PowerUp.Type.Enerbeam);
                objects.Add(powerUp.gameObject);
            }
            foreach (Objects.Enemy.Kind kind in new[] { Objects.Enemy.Kind.Bee, Objects.Enemy.Kind.Crab, Objects.Enemy.Kind.MotoBug, Objects.Enemy.Kind.BeeWithAttack })
            {
                Objects.Enemy enemy = Prefab<Objects.Enemy>(holder, "Enemy" + kind);
                enemy.m_kind = kind;
                GameObject model = new GameObject("Model", typeof(Animator));
                model.transform.SetParent(enemy.transform, false);
                if (kind == Objects.Enemy.Kind.MotoBug)
                {
                    SpeedLevels(enemy.gameObject, 1, 4.0f, 0.0f, 1.0f);
                    Wire(enemy.gameObject.AddComponent<Track.TrackMovable>(), "m_activationDistance", 40.0f);
                    model.AddComponent<Track.TrackMovableAnimatorHelper>();
                    model.GetComponent<Animator>().runtimeAnimatorController = AnimationWithEvent("On_Activate_Distance", 0.0f, "StartMoving");
                }
                if (kind == Objects.Enemy.Kind.BeeWithAttack)
                {
                    Objects.EnemyAttack attack = Prefab<Objects.EnemyAttack>(enemy.transform, "Attack");
                    // The runner meets the beam, fired back along the lane, on the attack's own collider.
                    BoxCollider beamBox = attack.gameObject.AddComponent<BoxCollider>();
                    beamBox.center = new Vector3(0.0f, 0.0f, -2.0f);
                    beamBox.size = new Vector3(1.0f, 1.0f, 3.0f);
                    GameObject beam = new GameObject("Beam");
                    beam.transform.SetParent(attack.transform, false);
                    Wire(attack, "m_attackRepresentation", beam);
                    Wire(attack, "m_attackPreLoadTime", 1.5f);
                    Wire(attack, "m_attackDuration", 2.0f);
                }
                objects.Add(enemy.gameObject);
            }
            objects.Add(Prefab<Objects.Hoop>(holder, "ObjectHoop").gameObject);
            objects.Add(Prefab<Objects.Dashpad>(holder, "Dashpad").gameObject);
            objects.Add(Prefab<Objects.Reference>(holder, "Reference").gameObject);
            objects.Add(Prefab<Objects.RewindCheckpoint>(holder, "RewindCheckpoint").gameObject);
            objects.Add(Prefab<Objects.Spring>(holder, "Spring").gameObject);
            objects.Add(Prefab<Objects.LightWeightRingStreak>(holder, "RingStreak").gameObject);
            objects.Add(Prefab<Objects.OverlayTrigger>(holder, "OverlayTrigger").gameObject);
            objects.Add(TutorialTrigger(holder, "TutorialJump", UI.OverlayPageIdentifier.gesture_up, true, 0));
            objects.Add(TutorialTrigger(holder, "TutorialJumpDone", UI.OverlayPageIdentifier.gesture_up, false, 0));
            objects.Add(TutorialTrigger(holder, "TutorialKnuckles", UI.OverlayPageIdentifier.knuckle_slam, true, 0));
            objects.Add(TutorialTrigger(holder, "TutorialKnucklesDone", UI.OverlayPageIdentifier.knuckle_slam, false, 1));
            objects.Add(TutorialTrigger(holder, "TutorialShadow", UI.OverlayPageIdentifier.shadow_ftue_01, true, 0));
            objects.Add(TutorialTrigger(holder, "TutorialShadowDone", UI.OverlayPageIdentifier.shadow_ftue_01, false, 2));
            objects.Add(TutorialTrigger(holder, "TutorialBoss", UI.OverlayPageIdentifier.eggman_ftue_01, true, 0));
            objects.Add(TutorialTrigger(holder, "TutorialBossDone", UI.OverlayPageIdentifier.eggman_ftue_01, false, 3));
            Objects.BossMine bossMine = BossMinePrefab(holder, "BossMine", Objects.BossMine.MineType.Permanent);
            new GameObject("Knock", typeof(BoxCollider), typeof(Boss.BossInteractableMineController)).transform.SetParent(bossMine.transform, false);
            new GameObject("Mine", typeof(BoxCollider), typeof(Boss.BossPermanentMineController)).transform.SetParent(bossMine.transform, false);
            objects.Add(bossMine.gameObject);
            foreach (GameObject prefab in objects)
            {
                prefab.AddComponent<Track.TrackObject>();
                // The runner meets it through its trigger messages.
                prefab.AddComponent<BoxCollider>();
            }
            return objects.ToArray();
        }

        // A tutorial trigger opening (with the sideways and roll input locked) or closing a page, and completing tutorial 1 Knuckles, 2 Shadow or 3 boss.
        private static GameObject TutorialTrigger(Transform holder, string name, UI.OverlayPageIdentifier page, bool open, int completes)
        {
            Objects.OverlayTrigger trigger = Prefab<Objects.OverlayTrigger>(holder, name);
            trigger.Page = page;
            trigger.Behaviour = open ? Objects.OverlayTrigger.TriggerBehaviour.OpenPage : Objects.OverlayTrigger.TriggerBehaviour.ClosePage;
            trigger.LeftDisabled = open;
            trigger.RightDisabled = open;
            trigger.RollDisabled = open;
            trigger.CompleteKnucklesTutorial = completes == 1;
            trigger.CompleteShadowTutorial = completes == 2;
            trigger.CompleteBossTutorial = completes == 3;
            return trigger.gameObject;
        }

        private static Objects.BossMine BossMinePrefab(Transform holder, string name, Objects.BossMine.MineType type)
        {
            Objects.BossMine mine = Prefab<Objects.BossMine>(holder, name);
            Wire(mine, "m_type", type);
            return mine;
        }

        // The boss: its controller, behaviour, mines, movement, effects, animation, templates and speed.
        private static Boss.BossController BossPrefab(Transform holder)
        {
            Boss.BossController boss = Prefab<Boss.BossController>(holder, "EggmanBoss");
            GameObject bossObject = boss.gameObject;
            bossObject.AddComponent<Boss.BossEggmanBehaviour>();
            Boss.BossEggmanWeaponController weapon = bossObject.AddComponent<Boss.BossEggmanWeaponController>();
            Wire(weapon, "m_permanentMine", BossMinePrefab(boss.transform, "PermanentMine", Objects.BossMine.MineType.Permanent));
            Wire(weapon, "m_interactableMine", BossMinePrefab(boss.transform, "InteractableMine", Objects.BossMine.MineType.Interactable));
            bossObject.AddComponent<Boss.BossMovementController>();
            Wire(bossObject.AddComponent<Boss.BossEggmanEffectsController>(), "m_animationDriveSFXSource", bossObject.AddComponent<AudioSource>());
            Animator animator = bossObject.AddComponent<Animator>();
            Wire(bossObject.AddComponent<Boss.BossEggmanAnimationController>(), "m_animator", animator);
            // The firing state: its sound as it starts, its mine on the track as it ends.
            AnimationClip fire = new AnimationClip();
            fire.name = "OnFire";
            fire.length = 0.5f;
            SMBPlayBossAudio fireSound = ScriptableObject.CreateInstance<SMBPlayBossAudio>();
            Wire(fireSound, "m_playOnEnterAudioClip", new AudioClip());
            animator.runtimeAnimatorController = new RuntimeAnimatorController();
            animator.runtimeAnimatorController.animationClips = new[] { fire };
            animator.runtimeAnimatorController.stateBehaviours[fire.name] = new StateMachineBehaviour[] { ScriptableObject.CreateInstance<SMBMineFiring>(), fireSound };
            Wire(bossObject.AddComponent<Track.TrackGeneratorTemplates>(), "m_group", Templates.TemplateGroups.Group.Boss);
            SpeedLevels(bossObject, 1, 18.0f, 0.0f, 60.0f);
            return boss;
        }

        // Builds an object tree from the data file Resources/Scene/<name>: each object has a name,
        // its components by type name with their serialized fields, and children ("active": false
        // leaves one switched off). The root stays switched off, for the caller to finish and wake.
        private static GameObject BuildFromData(string name)
        {
            using (System.Text.Json.JsonDocument document = System.Text.Json.JsonDocument.Parse(Resources.Load<TextAsset>("Scene/" + name).text))
            {
                return ObjectFromData(document.RootElement, null);
            }
        }

        private static GameObject ObjectFromData(System.Text.Json.JsonElement entry, Transform parent)
        {
            GameObject created = new GameObject(entry.GetProperty("name").GetString());
            System.Text.Json.JsonElement value;
            if (parent == null || (entry.TryGetProperty("active", out value) && !value.GetBoolean()))
            {
                created.SetActive(false);
            }
            created.transform.SetParent(parent, false);
            foreach (System.Text.Json.JsonProperty component in entry.GetProperty("components").EnumerateObject())
            {
                JsonUtility.FromJsonOverwrite(component.Value.GetRawText(), created.AddComponent(typeof(EntryPoint).Assembly.GetType(component.Name)));
            }
            if (entry.TryGetProperty("children", out value))
            {
                foreach (System.Text.Json.JsonElement child in value.EnumerateArray())
                {
                    ObjectFromData(child, created.transform);
                }
            }
            return created;
        }

        // A sprite's effect prefab: the effect root and its particles.
        private static Sprites.SpriteEffects SpriteEffect(Transform sprite)
        {
            GameObject effect = new GameObject("Effect");
            effect.transform.SetParent(sprite, false);
            new GameObject("Particles", typeof(ParticleSystem)).transform.SetParent(effect.transform, false);
            return effect.AddComponent<Sprites.SpriteEffects>();
        }

        // The criteria missions and events track: each counts a stat of the run (the key is the
        // stat's name) or, for score, combo and character level, reads the game directly.
        private static System.Collections.Generic.List<Missions.MissionCriteria> CriteriaList()
        {
            System.Collections.Generic.List<Missions.MissionCriteria> criteria = new System.Collections.Generic.List<Missions.MissionCriteria>();
            foreach (Missions.MissionCriteria.CriteriaType type in System.Enum.GetValues(typeof(Missions.MissionCriteria.CriteriaType)))
            {
                string stat = CriteriaStat(type);
                PlayerStats.Stat runStat;
                bool usesStat = System.Enum.TryParse(stat + "_Run", out runStat);
                if (usesStat || type == Missions.MissionCriteria.CriteriaType.CriteriaScore || type == Missions.MissionCriteria.CriteriaType.CriteriaComboLength || type == Missions.MissionCriteria.CriteriaType.CriteriaCharacterLevel)
                {
                    Missions.MissionCriteria entry = new Missions.MissionCriteria(stat);
                    entry.Type = type;
                    entry.UsePlayerStat = usesStat;
                    entry.PlayerStat = runStat;
                    criteria.Add(entry);
                }
            }
            return criteria;
        }

        private static string CriteriaStat(Missions.MissionCriteria.CriteriaType type)
        {
            switch (type)
            {
                case Missions.MissionCriteria.CriteriaType.CriteriaDistance: return "DistanceRun";
                case Missions.MissionCriteria.CriteriaType.CriteriaCollectRings: return "RingsCollected";
                case Missions.MissionCriteria.CriteriaType.CriteriaBankRings: return "RingsBanked";
                case Missions.MissionCriteria.CriteriaType.CriteriaDestroyEnemy: return "EnemiesDestroyed";
                case Missions.MissionCriteria.CriteriaType.CriteriaDestroyBee: return "BeeDestroyed";
                case Missions.MissionCriteria.CriteriaType.CriteriaDestroyCrab: return "CrabDestroyed";
                case Missions.MissionCriteria.CriteriaType.CriteriaDestroyMotoBug: return "MotoBugDestroyed";
                case Missions.MissionCriteria.CriteriaType.CriteriaDestroyMines: return "MinesDestroyed";
                case Missions.MissionCriteria.CriteriaType.CriteriaUseDash: return "UsedDash";
                case Missions.MissionCriteria.CriteriaType.CriteriaDashDistance: return "DashDistance";
                case Missions.MissionCriteria.CriteriaType.CriteriaRollDistance: return "RollDistance";
                case Missions.MissionCriteria.CriteriaType.CriteriaJumpObstacle: return "JumpedObstacle";
                case Missions.MissionCriteria.CriteriaType.CriteriaJumpEnemy: return "JumpedEnemy";
                case Missions.MissionCriteria.CriteriaType.CriteriaCollectOrbs: return "OrbsCollected";
                case Missions.MissionCriteria.CriteriaType.CriteriaUsedPowerup: return "CollectedPowerup";
                case Missions.MissionCriteria.CriteriaType.CriteriaEnerbeamDistance: return "EnerbeamDistance";
                case Missions.MissionCriteria.CriteriaType.CriteriaRailDistance: return "RailGrindDistance";
                case Missions.MissionCriteria.CriteriaType.CriteriaNearMiss: return "NearMiss";
                case Missions.MissionCriteria.CriteriaType.CriteriaSmashObjectsDuringDash: return "SmashedObjectsDuringDash";
                case Missions.MissionCriteria.CriteriaType.CriteriaAvoidDamageDistance: return "DamageAvoidedDistance";
                case Missions.MissionCriteria.CriteriaType.CriteriaAccumulateCombo: return "ComboAccumulation";
            }
            return type.ToString().Substring("Criteria".Length);
        }
    

        // The tuning every character falls back on, with working curves and an enerbeam whip.
        private static void DefaultParameters(Transform holder)
        {
            Player.CharacterDefaultParameters defaults = new GameObject("CharacterDefaultParameters").AddComponent<Player.CharacterDefaultParameters>();
            defaults.m_mainTrackMovementControllerParameters.m_jumpingHeight = Curve(0.0f, 0.0f, 0.35f, 1.0f, 0.7f, 0.0f);
            defaults.m_mainTrackMovementControllerParameters.m_postEventAcceleration = Curve(0.0f, 0.5f, 2.0f, 1.0f);
            defaults.m_animationControllerParameters.m_gradientAnimationMultiplier = Curve(0.0f, 1.0f);
            defaults.m_characterSwapControllerParameters.m_leavingCurve = Curve(0.0f, 0.0f, 1.0f, 1.0f);
            defaults.m_characterSwapControllerParameters.m_arrivingCurve = Curve(0.0f, 0.0f, 1.0f, 1.0f);
            defaults.m_characterSwapControllerParameters.m_swapOffsetFromCenterLane = new Vector3(Track.TrackPiece.LaneWidth, 0.0f, -2.0f);

            GameObject whip = new GameObject("EnerbeamWhip");
            whip.transform.SetParent(holder, false);
            GameObject whipMesh = new GameObject("enerbeam_mesh", typeof(Renderer));
            whipMesh.transform.SetParent(whip.transform, false);
            defaults.m_enerbeamControllerParameters.m_enerbeamWhipModel = whip;
        }

        // A playable character: model with animator and ball/body switch, hand bone, near-miss
        // and jump-over triggers, movement, animation, swap and invincibility parts.
        private static Player.Character PlayableCharacter(Transform team, Constants.CharacterDefines.Type type)
        {
            GameObject characterObject = new GameObject(type.ToString(), typeof(Rigidbody));
            characterObject.transform.SetParent(team, false);
            BoxCollider hitBox = characterObject.AddComponent<BoxCollider>();
            hitBox.size = new Vector3(1.0f, 2.0f, 1.0f);
            hitBox.center = new Vector3(0.0f, 1.0f, 0.0f);

            GameObject model = new GameObject("Model");
            model.transform.SetParent(characterObject.transform, false);
            Animator animator = model.AddComponent<Animator>();
            CharacterAnimationEvents animationEvents = model.AddComponent<CharacterAnimationEvents>();
            // Its tunnel clip, the team swap's, asks for the next zone.
            model.AddComponent<CharacterSwitchEvents>();
            animator.runtimeAnimatorController = AnimationWithEvent("On_EnterTunnel", 0.0f, "StartLoadingNextZone");
            GameObject ball = new GameObject("Ball");
            ball.transform.SetParent(model.transform, false);
            GameObject body = new GameObject("Body");
            body.transform.SetParent(model.transform, false);
            Renderer bodyRenderer = body.AddComponent<Renderer>();
            Wire(animationEvents, "m_ballModel", ball);
            Wire(animationEvents, "m_skeletonModel", body);
            GameObject hand = new GameObject("HandBone");
            hand.transform.SetParent(model.transform, false);

            GameObject nearMissObject = new GameObject("NearMiss");
            nearMissObject.transform.SetParent(characterObject.transform, false);
            Player.Components.NearMissController nearMiss = nearMissObject.AddComponent<Player.Components.NearMissController>();
            Wire(nearMiss, "m_collider", nearMissObject.AddComponent<BoxCollider>());
            Wire(nearMiss, "m_sizeRunning", new Vector3(5.5f, 2.0f, 2.0f));
            Wire(nearMiss, "m_sizeRolling", new Vector3(5.5f, 1.0f, 2.0f));
            GameObject jumpObject = new GameObject("JumpDetection");
            jumpObject.transform.SetParent(characterObject.transform, false);
            Player.Components.JumpDetectionController jumpDetection = jumpObject.AddComponent<Player.Components.JumpDetectionController>();
            jumpDetection.m_collider = jumpObject.AddComponent<SphereCollider>();
            jumpDetection.m_collider.radius = 0.5f;

            Player.Character character = characterObject.AddComponent<Player.Character>();
            character.SetCharType(type);
            Wire(character.MainTrackMovementController, "m_animationEvents", animationEvents);
            Wire(character.AnimationController, "m_animator", new System.Collections.Generic.List<Animator> { animator });
            Wire(character.Invincibility, "m_playerMesh", bodyRenderer);
            Wire(character, "m_handBone", hand);
            characterObject.AddComponent<Player.Components.CharacterSwapController>();
            // Off until the Team lines it up for a run.
            characterObject.SetActive(false);
            return character;
        }

        // The turbo charger's prizes (its prize class is private to it).
        private static System.Array TurboPrizes(float[] multipliers, int[] weights)
        {
            System.Type prizeType = typeof(Gameplay.TurboCharger).GetNestedType("TurboChargePrizes", System.Reflection.BindingFlags.NonPublic);
            System.Array prizes = System.Array.CreateInstance(prizeType, multipliers.Length);
            for (int i = 0; i < multipliers.Length; ++i)
            {
                object prize = System.Activator.CreateInstance(prizeType);
                Wire(prize, "m_addtionalMultiplier", multipliers[i]);
                Wire(prize, "m_weight", weights[i]);
                prizes.SetValue(prize, i);
            }
            return prizes;
        }

        // A prefab pool on the owner holding one plain prefab per name.
        private static nwPrefabPool PlainPrefabPool(GameObject owner, Transform holder, params string[] names)
        {
            nwPrefabPool pool = owner.AddComponent<nwPrefabPool>();
            foreach (string name in names)
            {
                GameObject prefab = new GameObject(name);
                prefab.transform.SetParent(holder, false);
                pool.AddPrefab(prefab);
            }
            return pool;
        }

        // The game camera under its controller, and the state machine with its follow proxies.
        private static void CreateCameras()
        {
            GameObject controllerObject = new GameObject("CameraController");
            controllerObject.SetActive(false);
            GameObject cameraObject = new GameObject("Main Camera");
            cameraObject.transform.SetParent(controllerObject.transform, false);
            Camera camera = cameraObject.AddComponent<Camera>();
            cameraObject.AddComponent<Cameras.CameraWobble>();
            cameraObject.AddComponent<Cameras.CameraDrawDistanceConfiguration>();
            Wire(controllerObject.AddComponent<Cameras.CameraController>(), "m_mainCamera", camera);
            controllerObject.SetActive(true);

            GameObject machineObject = new GameObject("CameraStateMachine");
            machineObject.SetActive(false);
            Cameras.CameraStateMachine machine = machineObject.AddComponent<Cameras.CameraStateMachine>();
            Wire(machine, "m_followCameras", new System.Collections.Generic.List<Cameras.CameraProxy> { Blend<Cameras.SimpleCameraTransition>(FollowProxy("FollowCamera", 8.0f, -15.0f), 0.5f) });
            Wire(machine, "m_highRailsFollowCameras", new System.Collections.Generic.List<Cameras.CameraProxy> { FollowProxy("HighRailsCamera", 10.0f, -25.0f) });
            Wire(machine, "m_followUnderObstaclesCameras", new System.Collections.Generic.List<Cameras.CameraProxy> { FollowProxy("RollUnderCamera", 6.0f, -5.0f) });
            Wire(machine, "m_followUnderLerpCurve", Curve(0.0f, 0.0f, 10.0f, 1.0f));
            Wire(machine, "m_teamSwapCamera", Orbit(FollowProxy("TeamSwapCamera", 12.0f, -20.0f), 1.0f));
            Wire(machine, "m_dashCameras", new System.Collections.Generic.List<Cameras.CameraProxy> { Blend<Cameras.ShakeCameraTransition>(FollowProxy("DashCamera", 11.0f, -12.0f), 0.5f) });
            Cameras.CameraProxy enerbeamProxy = Blend<Cameras.SimpleCameraTransition>(Proxy("EnerbeamCamera"), 1.0f);
            enerbeamProxy.gameObject.AddComponent<Cameras.CameraEnerbeam>();
            Wire(machine, "m_enerBeamCamera", enerbeamProxy);
            Wire(machine, "m_springJumpCamera", FollowProxy("SpringJumpCamera", 14.0f, -30.0f));
            Wire(machine, "m_springJumpCameraWeightCurve", Curve(0.0f, 0.0f, 0.5f, 1.0f, 1.0f, 0.0f));
            machineObject.SetActive(true);
        }

        // A camera proxy for every character.
        private static Cameras.CameraProxy Proxy(string name)
        {
            Cameras.CameraProxy proxy = new GameObject(name).AddComponent<Cameras.CameraProxy>();
            Wire(proxy, "m_characterFilter", Utils.BitFlags32.AllSelectedNonFlags<Constants.CharacterDefines.Type>());
            return proxy;
        }

        // A proxy that trails the runner at the distance, pitched by the angle.
        private static Cameras.CameraProxy FollowProxy(string name, float distance, float pitch)
        {
            Cameras.CameraProxy proxy = Proxy(name);
            Cameras.CameraSplineTrackFollow follow = proxy.gameObject.AddComponent<Cameras.CameraSplineTrackFollow>();
            Wire(follow, "m_distanceFromTarget", distance);
            Wire(follow, "m_latitudinalRotationAngle", 180.0f);
            Wire(follow, "m_longditudinalRotationAngle", pitch);
            Wire(follow, "m_lookAheadOffset", new Vector3(0.0f, 1.0f, 5.0f));
            Wire(follow, "m_middleLaneWeight", 0.5f);
            return proxy;
        }

        // The proxy's blend from the view before over the time (place, turn and field of view); a
        // shaking blend also shakes the view as it settles.
        private static Cameras.CameraProxy Blend<T>(Cameras.CameraProxy proxy, float time) where T : Cameras.SimpleCameraTransition
        {
            Cameras.SimpleCameraTransition.CameraTransitionData data = new Cameras.SimpleCameraTransition.CameraTransitionData();
            data.m_movementSmoothing = data.m_rotationSmoothing = data.m_fovSmoothing = Curve(0.0f, 0.0f, 1.0f, 1.0f);
            data.m_movementTime = data.m_rotationTime = data.m_fovTime = time;
            T transition = proxy.gameObject.AddComponent<T>();
            Wire(transition, "m_transitionData", data);
            if (transition is Cameras.ShakeCameraTransition)
            {
                Cameras.ShakeCameraTransition.CameraShakeTransitionData shake = new Cameras.ShakeCameraTransition.CameraShakeTransitionData();
                shake.m_shakeCurve = Curve(0.0f, 1.0f, 1.0f, 0.0f);
                shake.m_amplitude = new Vector2(0.3f, 0.2f);
                shake.m_frequency = new Vector2(6.0f, 4.0f);
                Wire(transition, "m_shakeData", shake);
            }
            return proxy;
        }

        // The proxy's blend that swings the view around the runner over the time.
        private static Cameras.CameraProxy Orbit(Cameras.CameraProxy proxy, float time)
        {
            Cameras.RotateAroundPlayerCameraTransition transition = proxy.gameObject.AddComponent<Cameras.RotateAroundPlayerCameraTransition>();
            foreach (string curve in new[] { "m_smoothingRotation", "m_smoothingDistance", "m_smoothingFOV" })
            {
                Wire(transition, curve, Curve(0.0f, 0.0f, 1.0f, 1.0f));
            }
            Wire(transition, "m_duration", time);
            return proxy;
        }

        // The menus play the menu music and the in-game HUD the zone music, each from when it opens.
        private static IEnumerator HookMusic()
        {
            yield return null;
            MusicOnEnable(UI.GuiPageRegistry.Instance.LoadPage<UI.MenuPage>((int)UI.MenuPageIdentifier.landing).gameObject, false);
            MusicOnEnable(UI.GuiPageRegistry.Instance.LoadPage<UI.OverlayPage>((int)UI.OverlayPageIdentifier.ingameHUD).gameObject, true);

            // The tunnel's lighting (the LightingManager's copy) is on from the tunnel at a junction
            // until a team-mate is picked: the junction music plays meanwhile, the zone music after.
            GameObject tunnel = LightingManager.Instance.transform.Find("TunnelLighting(Clone)").gameObject;
            Audio.MusicChangeController junction = tunnel.AddComponent<Audio.MusicChangeController>();
            Wire(junction, "targetVolume", 1.0f);
            Wire(junction, "fadeOutTime", 0.5f);
            Wire(junction, "fadeInTime", 0.5f);
            MonoBehaviourEvents tunnelEvents = tunnel.AddComponent<MonoBehaviourEvents>();
            Wire(tunnelEvents, "m_onEnable", Call(junction.TransitionCurrentMusicToJunctionMusic));
            Wire(tunnelEvents, "m_onDisable", Call(junction.TransitionCurrentMusicToZoneMusic));

            // A mission done in a run lowers the music for a while.
            UI.Content.GameplayHud hud = UI.GuiPageRegistry.Instance.LoadPage<UI.Content.GameplayHud>((int)UI.OverlayPageIdentifier.ingameHUD);
            Audio.MusicVolumeController dip = hud.gameObject.AddComponent<Audio.MusicVolumeController>();
            Wire(dip, "targetVolume", 0.3f);
            Wire(dip, "fadeTime", 0.25f);
            Wire(dip, "changeDuration", 2.0f);
            Wire(dip, "fadeTimeAfterDuration", 0.5f);
            Listen(hud, "m_onMissionCompleted", dip.ChangeVolumeOfMusic);
        }

        // The bee's beam hums while it is on (paused with the game); its sound stops with it.
        private static void AddBeamSound()
        {
            GameObject bee = Track.TrackResourcesManager.ObjectPools.GetPrefab("EnemyBeeWithAttack");
            AudioSource hum = bee.AddComponent<AudioSource>();
            hum.clip = new AudioClip();
            hum.loop = true;
            Audio.AudioActivation activation = bee.AddComponent<Audio.AudioActivation>();
            Wire(activation, "m_triggerObject", bee.transform.Find("Attack/Beam").gameObject);
            Wire(activation, "m_stopOnDisable", true);
            Wire(activation, "m_reactToPause", true);
        }

        private static void MusicOnEnable(GameObject page, bool zone)
        {
            Audio.MusicChangeController change = page.AddComponent<Audio.MusicChangeController>();
            Wire(change, "targetVolume", 1.0f);
            Wire(change, "fadeOutTime", 0.5f);
            Wire(change, "fadeInTime", 0.5f);
            Wire(page.AddComponent<MonoBehaviourEvents>(), "m_onEnable", Call(zone ? change.TransitionCurrentMusicToZoneMusic : change.TransitionCurrentMusicToMenuMusic));
        }

        // A curve through (time, value) pairs.
        private static AnimationCurve Curve(params float[] timeValuePairs)
        {
            Keyframe[] keys = new Keyframe[timeValuePairs.Length / 2];
            for (int i = 0; i < keys.Length; ++i)
            {
                keys[i] = new Keyframe(timeValuePairs[2 * i], timeValuePairs[2 * i + 1]);
            }
            return new AnimationCurve(keys);
        }

        // A blank picture with the name.
        private static Sprite BlankSprite(string name)
        {
            Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0.0f, 0.0f, 1.0f, 1.0f), Vector2.zero);
            sprite.name = name;
            return sprite;
        }

        // A prize box's parts: the locked graphic with the reward's number, the unlocked one with
        // its number, the prize's picture and name, the multiplier tag, the progress labels (a
        // percentage of the last reward, and progress/threshold) and the reward's number.
        private static GameObject Prizebox(GameObject box)
        {
            UI.Content.EventPrizebox prizebox = box.GetComponent<UI.Content.EventPrizebox>();
            GameObject locked = Child(box.transform, "Locked");
            GameObject unlocked = Child(box.transform, "Unlocked");
            Wire(prizebox, "m_locked", locked);
            Wire(prizebox, "m_unlocked", unlocked);
            Wire(prizebox, "m_inProgressNumber", Child(locked.transform, "Number", typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>());
            Wire(prizebox, "m_completedNumber", Child(unlocked.transform, "Number", typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>());
            Wire(prizebox, "m_prizeImage", ReferenceTo(Child(box.transform, "PrizeImage", typeof(UnityEngine.UI.Image)).GetComponent<UnityEngine.UI.Image>(), "sprite"));
            Wire(prizebox, "m_prizeText", ReferenceTo(Child(box.transform, "PrizeText", typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>(), "text"));
            GameObject tag = Child(box.transform, "BoxTag");
            Child(tag.transform, "Multiplier", typeof(UnityEngine.UI.Text));
            Wire(prizebox, "m_boxTag", tag);
            GameObject percentage = Child(box.transform, "Percentage", typeof(UnityEngine.UI.Text), typeof(Lorsalio.Localisation.HLLocalisedString));
            Wire(percentage.GetComponent<Lorsalio.Localisation.HLLocalisedString>(), "m_stringId", Lorsalio.Localisation.LanguageStringIdentifier.LABEL_PROGRESS_PERCENTAGE);
            Wire(prizebox, "m_percentage", percentage.GetComponent<Lorsalio.Localisation.HLLocalisedString>());
            GameObject progress = Child(box.transform, "Progress", typeof(UnityEngine.UI.Text), typeof(Lorsalio.Localisation.HLLocalisedString));
            Wire(progress.GetComponent<Lorsalio.Localisation.HLLocalisedString>(), "m_stringId", Lorsalio.Localisation.LanguageStringIdentifier.LABEL_PROGRESS);
            Wire(prizebox, "m_progress", progress.GetComponent<Lorsalio.Localisation.HLLocalisedString>());
            Wire(prizebox, "m_rewardNumber", Child(box.transform, "RewardNumber", typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>());
            return box;
        }

        // The tutorial chain from pairs of phases: when the first completes the second becomes active.
        private static System.Array PhaseSequences(params FTUE.FTUEManager.Phase[] pairs)
        {
            System.Type stepType = typeof(FTUE.FTUEManager).GetNestedType("PhaseSequenceStep", System.Reflection.BindingFlags.NonPublic);
            System.Array steps = System.Array.CreateInstance(stepType, pairs.Length / 2);
            for (int i = 0; i < steps.Length; ++i)
            {
                object step = System.Activator.CreateInstance(stepType);
                Wire(step, "m_completedPhase", pairs[2 * i]);
                Wire(step, "m_phasesToActivate", (int)pairs[2 * i + 1]);
                steps.SetValue(step, i);
            }
            return steps;
        }

        // A once-only tutorial telemetry step, sent while any of the phases is active (no phases: at any time).
        private static FTUE.FTUEActionTelemetryEvent Telemetry(Transform holder, string id, FTUE.FTUEManager.Phase phases)
        {
            GameObject step = new GameObject(id);
            step.transform.SetParent(holder, false);
            FTUE.FTUEActionTelemetryEvent telemetry = step.AddComponent<FTUE.FTUEActionTelemetryEvent>();
            telemetry.StepID = id;
            telemetry.StepName = id;
            telemetry.PhaseToSendOn = phases;
            telemetry.RequiresFTUEToBeActive = phases != 0;
            return telemetry;
        }

        // The tutorials the menu and tutorial pages hold, made once the saved player is loaded: a
        // sequence per phase whose one step is done when a page closes, hints on the landing page while
        // their phase is active, and two versions of the jump prompt shown in turn.
        private static IEnumerator SceneTutorials(Transform holder)
        {
            while (!LoadingComplete)
            {
                yield return null;
            }
            UI.GuiPageRegistry pages = UI.GuiPageRegistry.Instance;
            GameObject jump = pages.LoadPage<UI.OverlayPage>((int)UI.OverlayPageIdentifier.gesture_up).gameObject;
            // The prompt goes at the jump's end, or for a rewind after a trip (then the tutorial goes on).
            FTUE.FTUESequenceStep jumpStep = Sequence(holder, FTUE.FTUEManager.Phase.Tutorial_Gameplay);
            OnClose(jump, () =>
            {
                if (!Player.Team.Instance.CurrentCharacter.IsRewinding)
                {
                    jumpStep.Complete();
                }
            });
            GameObject messageB = Child(jump.transform, "MessageB");
            messageB.SetActive(false);
            Wire(jump.AddComponent<FTUE.FTUETutorialMessageCycler>(), "m_mesageElements", new[] { Child(jump.transform, "MessageA"), messageB });

            FTUE.FTUESequenceStep purchase = Sequence(holder, FTUE.FTUEManager.Phase.FTUE_Character_Purchase);
            int sonic = 1 << Constants.CharacterDefines.GetCharacterID(Constants.CharacterDefines.Type.Sonic);
            OnClose(pages.LoadPage<UI.MenuPage>((int)UI.MenuPageIdentifier.characterselect).gameObject, () =>
            {
                if ((PlayerState.Instance.CharacterUnlocks & ~sonic) != 0)
                {
                    purchase.Complete();
                }
            });
            OnClose(pages.LoadPage<UI.MenuPage>((int)UI.MenuPageIdentifier.Events_Info).gameObject, Sequence(holder, FTUE.FTUEManager.Phase.FTUE_Events).Complete);

            GameObject landing = pages.LoadPage<UI.MenuPage>((int)UI.MenuPageIdentifier.landing).gameObject;
            Hint(landing, FTUE.FTUEManager.Phase.FTUE_Inbox_First_Prize);
            Hint(landing, FTUE.FTUEManager.Phase.FTUE_Events);

            // The debug page's tutorial buttons: start a run, reset or skip the tutorials, replay the events tutorial.
            Transform debug = pages.LoadPage<UI.MenuPage>((int)UI.MenuPageIdentifier.debug).transform;
            Child(debug, "FTUEHelper", typeof(FTUE.FTUEHelper));
            Wire(Child(debug, "ReplayEventsFTUE", typeof(FTUE.FTUEDebugButtonManager)).GetComponent<FTUE.FTUEDebugButtonManager>(), "m_phaseToReset", (int)FTUE.FTUEManager.Phase.FTUE_Events);
        }

        // A tutorial sequence of one step for the phase; finishing the step completes the phase.
        private static FTUE.FTUESequenceStep Sequence(Transform holder, FTUE.FTUEManager.Phase phase)
        {
            GameObject sequenceObject = new GameObject(phase + "Sequence");
            sequenceObject.SetActive(false);
            sequenceObject.transform.SetParent(holder, false);
            FTUE.FTUESequenceStep step = sequenceObject.AddComponent<FTUE.FTUESequenceStep>();
            FTUE.FTUESequence sequence = sequenceObject.AddComponent<FTUE.FTUESequence>();
            Wire(sequence, "m_activePhase", phase);
            Wire(sequence, "m_autoCompletePhase", true);
            Wire(sequence, "m_steps", new[] { step });
            sequenceObject.SetActive(true);
            return step;
        }

        // Calls the action each time the page closes.
        private static void OnClose(GameObject page, UnityEngine.Events.UnityAction action)
        {
            Wire(page.AddComponent<MonoBehaviourEvents>(), "m_onDisable", Call(action));
        }

        // A hint on the page, shown while any of the phases is active.
        private static void Hint(GameObject page, FTUE.FTUEManager.Phase phases)
        {
            GameObject hint = Child(page.transform, phases + "Hint");
            GameObject arrow = Child(hint.transform, "Arrow");
            arrow.SetActive(false);
            FTUE.FTUEUIComponent component = hint.AddComponent<FTUE.FTUEUIComponent>();
            Wire(component, "m_PhasesActiveOn", phases);
            FTUE.FTUEUIComponent.FTUEUIComponentEvent show = new FTUE.FTUEUIComponent.FTUEUIComponentEvent();
            show.AddListener(data => arrow.SetActive(true));
            FTUE.FTUEUIComponent.FTUEUIComponentEvent hide = new FTUE.FTUEUIComponent.FTUEUIComponentEvent();
            hide.AddListener(data => arrow.SetActive(false));
            Wire(component, "m_onActivate", show);
            Wire(component, "m_onDeactivate", hide);
        }

        // A UI object under the parent with the components; switched off while they are added,
        // so under a switched-off parent nothing of it runs yet.
        private static GameObject Child(Transform parent, string name, params System.Type[] components)
        {
            GameObject child = new GameObject(name, typeof(RectTransform));
            child.SetActive(false);
            child.transform.SetParent(parent, false);
            foreach (System.Type component in components)
            {
                child.AddComponent(component);
            }
            child.SetActive(true);
            return child;
        }

        // A label or bar under the parent whose property follows a property of the source script.
        private static void Bound(Transform parent, string name, Component source, string property, System.Type target, string targetProperty)
        {
            GameObject bound = Child(parent, name, target, typeof(UI.PropertyBinding));
            Wire(bound.GetComponent<UI.PropertyBinding>(), "m_source", ReferenceTo(source, property));
            Wire(bound.GetComponent<UI.PropertyBinding>(), "m_target", ReferenceTo(bound.GetComponent(target), targetProperty));
        }

        // A reference to a property of a UI component, as a scene sets one.
        private static UI.PropertyReference ReferenceTo(Component target, string property)
        {
            UI.PropertyReference reference = new UI.PropertyReference();
            reference.target = target;
            reference.property = property;
            return reference;
        }

        // An event that calls the action.
        private static UnityEngine.Events.UnityEvent Call(UnityEngine.Events.UnityAction action)
        {
            UnityEngine.Events.UnityEvent call = new UnityEngine.Events.UnityEvent();
            call.AddListener(action);
            return call;
        }

        // One more listener on an event field a scene would have wired.
        private static void Listen(object target, string field, UnityEngine.Events.UnityAction action)
        {
            ((UnityEngine.Events.UnityEvent)target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(target)).AddListener(action);
        }

        // A label named after the source's property, bound to show it.
        private static void BoundLabel(Transform parent, string property, Component source)
        {
            GameObject label = Child(parent, property, typeof(UnityEngine.UI.Text));
            UI.PropertyBinding binding = label.AddComponent<UI.PropertyBinding>();
            Wire(binding, "m_source", ReferenceTo(source, property));
            Wire(binding, "m_target", ReferenceTo(label.GetComponent<UnityEngine.UI.Text>(), "text"));
        }

        // The XP bar's level label, bar and "xp/next" label.
        private static void XPBar(UI.Content.XPProgress xp)
        {
            Wire(xp, "m_currentLevelText", ReferenceTo(Child(xp.transform, "Level", typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>(), "text"));
            Wire(xp, "m_experienceProgressBar", ReferenceTo(Child(xp.transform, "Bar", typeof(UnityEngine.UI.Image)).GetComponent<UnityEngine.UI.Image>(), "fillAmount"));
            Wire(xp, "XPProgressText", Child(xp.transform, "Experience", typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>());
        }

        // One picture object per character id, in id order.
        private static GameObject[] PerCharacter(Transform parent, string name)
        {
            GameObject[] perCharacter = new GameObject[Constants.CharacterDefines.NumCharacterIDs];
            for (int id = 0; id < perCharacter.Length; ++id)
            {
                perCharacter[id] = Child(parent, name + (Constants.CharacterDefines.Type)id, typeof(UnityEngine.UI.Image));
            }
            return perCharacter;
        }

        // The selected character's portrait: its picture bound to the character's, with the
        // per-character picture, placement and emblem (none differ from the defaults).
        private static void CharacterPortrait(GameObject selectedInfo)
        {
            GameObject portrait = Child(selectedInfo.transform, "Portrait");
            portrait.SetActive(false);
            UI.PropertyBinding binding = portrait.AddComponent<UI.PropertyBinding>();
            Wire(binding, "m_source", ReferenceTo(selectedInfo.GetComponent<Player.Components.TeamSwapCharacterInformation>(), "m_characterImage"));
            Wire(binding, "m_target", ReferenceTo(portrait.AddComponent<UnityEngine.UI.Image>(), "sprite"));
            GameObject[] emblems = PerCharacter(portrait.transform, "Emblem");
            Wire(portrait.AddComponent<UI.BoundImageReplacement>(), "m_replacementImages", PerCharacterEntries(typeof(UI.BoundImageReplacement), "ImageReplacement", (entry, character) => { }));
            // The placement's defaults are the portrait's own: full scale, centred, 100 by 100.
            object defaults = System.Activator.CreateInstance(typeof(UI.BoundImageOffsets).GetNestedType("PropertyOffset", System.Reflection.BindingFlags.NonPublic), true);
            foreach (string field in new[] { "m_xScale", "m_yScale", "m_xAnchorMin", "m_xAnchorMax", "m_yAnchorMin", "m_yAnchorMax", "m_xPivot", "m_yPivot", "m_width", "m_height" })
            {
                Wire(defaults, field, field.Contains("Scale") ? 1.0f : field.StartsWith("m_x") || field.StartsWith("m_y") ? 0.5f : 100.0f);
            }
            Wire(portrait.AddComponent<UI.BoundImageOffsets>(), "m_defaultValues", defaults);
            Wire(portrait.GetComponent<UI.BoundImageOffsets>(), "m_offsets", PerCharacterEntries(typeof(UI.BoundImageOffsets), "PropertyOffset", (entry, character) => { }));
            Wire(portrait.AddComponent<UI.PerCharacterObject>(), "m_characterChildObjects", PerCharacterEntries(typeof(UI.PerCharacterObject), "CharacterChildObjects", (entry, character) => Wire(entry, "m_children", new[] { emblems[character] })));
            portrait.SetActive(true);
        }

        // A widget's per-character entries (of its own nested class), one per character id, in id order.
        private static System.Array PerCharacterEntries(System.Type owner, string entryClass, System.Action<object, int> fill)
        {
            System.Type entryType = owner.GetNestedType(entryClass, System.Reflection.BindingFlags.NonPublic);
            System.Array entries = System.Array.CreateInstance(entryType, Constants.CharacterDefines.NumCharacterIDs);
            for (int id = 0; id < entries.Length; ++id)
            {
                object entry = System.Activator.CreateInstance(entryType, true);
                Wire(entry, "m_character", (Constants.CharacterDefines.Type)id);
                fill(entry, id);
                entries.SetValue(entry, id);
            }
            return entries;
        }

        // The character slots of a page, in order: each shows its character's picture, or a lock.
        private static UI.Content.CharacterSlotSpecificContent[] CharacterSlots(Transform page, bool characterSelect)
        {
            UI.Content.CharacterSlotSpecificContent[] slots = page.GetComponentsInChildren<UI.Content.CharacterSlotSpecificContent>(true);
            for (int slot = 0; slot < slots.Length; ++slot)
            {
                Wire(slots[slot], "m_slot", slot);
                Wire(slots[slot], "m_characterSelectSlot", characterSelect);
                Wire(slots[slot], "m_characterContent", PerCharacter(slots[slot].transform, "Character"));
                GameObject locked = Child(slots[slot].transform, "Locked");
                locked.SetActive(false);
                Wire(slots[slot], "m_characterContentLocked", locked);
            }
            return slots;
        }

        // An in-run panel, hidden until shown, with its animator and its in and out animations;
        // a mission panel shows a mission of chain A or B, its description and progress.
        private static UI.Content.IngameMission.MissionDetails InRunPanel(Transform parent, string name, bool missionBox, bool chainA)
        {
            UI.Content.IngameMission.MissionDetails panel = new UI.Content.IngameMission.MissionDetails();
            panel.m_mission = Child(parent, name, typeof(Animator));
            panel.m_mission.SetActive(false);
            if (missionBox)
            {
                UI.Content.MissionBox box = panel.m_mission.AddComponent<UI.Content.MissionBox>();
                Wire(box, "m_chainA", chainA);
                Bound(panel.m_mission.transform, "Description", box, "Description", typeof(UnityEngine.UI.Text), "text");
                Bound(panel.m_mission.transform, "Progress", box, "ProgressFactor", typeof(UnityEngine.UI.Image), "fillAmount");
            }
            panel.m_startAnim = new AnimationClip();
            panel.m_startAnim.name = name + "In";
            panel.m_startAnim.length = 0.5f;
            panel.m_leaveAnim = new AnimationClip();
            panel.m_leaveAnim.name = name + "Out";
            panel.m_leaveAnim.length = 0.5f;
            return panel;
        }

        // A leaderboard list: a scroll view with pull-to-refresh and focus, the list, the
        // player's row and the prefabs of the other rows. A finished fetch rebuilds the list.
        private static UI.Content.LeaderboardUIController LeaderboardList(Transform parent, Transform prefabs, string name, bool friendsOnly)
        {
            GameObject root = Child(parent, name);
            UnityEngine.UI.ScrollRect scroll = Child(root.transform, "Scroll", typeof(UnityEngine.UI.ScrollRect)).GetComponent<UnityEngine.UI.ScrollRect>();
            GameObject list = Child(scroll.transform, "List", typeof(UnityEngine.UI.VerticalLayoutGroup));
            scroll.content = (RectTransform)list.transform;
            UI.Content.UIScrollRectFocus focus = scroll.gameObject.AddComponent<UI.Content.UIScrollRectFocus>();
            Wire(focus, "m_scrollRect", scroll);
            PullDownRefresh pull = scroll.gameObject.AddComponent<PullDownRefresh>();

            UI.Content.LeaderboardUIController controller = root.AddComponent<UI.Content.LeaderboardUIController>();
            Wire(controller, "m_isAlwaysFriendsLeaderboard", friendsOnly);
            Wire(controller, "m_leaderboardObject", list);
            Wire(controller, "m_playerLeaderboardEntry", Child(scroll.transform, "PlayerEntry", typeof(UI.Content.LeaderboardUIEntry)));
            Wire(controller, "m_friendLeaderboardEntry", Child(prefabs, name + "FriendEntry", typeof(UI.Content.LeaderboardUIEntry)));
            Wire(controller, "m_fakeFriendLeaderboardEntry", Child(prefabs, name + "FakeFriendEntry", typeof(UI.Content.LeaderboardUIEntry)));
            Wire(controller, "m_friendRequestLeaderboardEntry", Child(prefabs, name + "RequestEntry", typeof(UI.Content.LeaderboardUIEntry)));
            Wire(controller, "m_rectFocus", focus);
            Wire(controller, "m_pullDownRefresh", pull);
            Wire(controller, "m_onFinishedReloadingLeaderboard", Call(controller.RefreshAnimationFinihed));
            Wire(pull, "m_onRefresh", Call(controller.RefreshLeaderbaord));

            // A viewport five rows high with the list hanging from its top; the rows out of view are not drawn.
            ((RectTransform)scroll.transform).sizeDelta = new Vector2(600.0f, 500.0f);
            ((RectTransform)list.transform).pivot = new Vector2(0.5f, 1.0f);
            ((RectTransform)list.transform).anchorMin = ((RectTransform)list.transform).anchorMax = new Vector2(0.5f, 1.0f);
            Wire(controller, "m_optimiser", scroll.gameObject.AddComponent<ScrollRectRendererOptimiser>());
            // The player's row and the three row prefabs just made.
            foreach (Transform row in new[] { scroll.transform.Find("PlayerEntry"), prefabs.GetChild(prefabs.childCount - 3), prefabs.GetChild(prefabs.childCount - 2), prefabs.GetChild(prefabs.childCount - 1) })
            {
                row.gameObject.AddComponent<UnityEngine.UI.Image>();
                row.gameObject.AddComponent<ScrollRectRendererOptimiserHelper>();
            }
            return controller;
        }
    }
}
