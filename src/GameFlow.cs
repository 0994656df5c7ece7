/*
 * Drives a run from the menu to results as a singleton. GameStartSelected starts RequestRun, which
 * waits for the swipe overlay, prepares zones, line-up, track templates and an optional boss, then
 * waits in RequestRunLoading before raising StartRunning. A run ends through the EndRunning event,
 * raised elsewhere or by ForceQuitRun. Its handler closes missions and any boss, sends telemetry
 * and a tracking event, then opens results or returns to the splash page.
 */
using Lorsalio.Core;
using SonicDash;
using SonicDash.Boss;
using SonicDash.Constants;
using SonicDash.Events;
using SonicDash.Missions;
using SonicDash.Player;
using SonicDash.Sprites;
using SonicDash.Track;
using SonicDash.UI;
using SonicDash.Utils;
using System.Collections;
using UnityEngine;

public class GameFlow : MonoSingleton<GameFlow>
{
	/// <summary>
	/// False until loading has finished and StartRunning has been raised; handling EndRunning sets
	/// it back to false.
	/// </summary>
	public bool RunInProgress
	{
		get;
		private set;
	}

	/// <summary>
	/// True when the run ended while the game was paused; cleared in Start and again when each new
	/// run finishes loading.
	/// </summary>
	public bool HasQuitFromRun
	{
		get;
		private set;
	}

	/// <summary>
	/// RequestRun polls this every frame, so loading never begins until OnGameSwipeComplete clears
	/// it.
	/// </summary>
	private bool m_waitingForSwipeIn;

	/// <summary>
	/// While set, OpenResults keeps waiting, so the results page cannot open before the no-internet
	/// dialog.
	/// </summary>
	private bool m_noInternetDetected;
	
	/// <summary>
	/// Makes Event_EndRunning go to the splash page instead of results; it is cleared at the end of
	/// every EndRunning.
	/// </summary>
	private bool m_forceQuit;

	public void GameStartSelected(RunType type, global::SonicDash.Events.Event currentEvent = null)
	{
		StartCoroutine(RequestRun(type, currentEvent));
	}

	private void Start()
	{
		HLEventDispatch.RegisterInterest("EndRunning", this);
		HasQuitFromRun = false;
	}

	public void OnGameSwipeComplete()
	{
		m_waitingForSwipeIn = false;
	}

	public void OnGameSwipeRemoved()
	{
	}

	private IEnumerator RequestRun(RunType type, global::SonicDash.Events.Event currentEvent = null)
	{
		// Blocks further taps on the menu so a second start cannot be requested while this
		// coroutine waits.
		MenuSystem.Instance.CurrentPage.SetInteractable(false);
		m_waitingForSwipeIn = true;
		OverlaySystem.Instance.ShowPage(OverlayPageIdentifier.game_swipe);
		while (m_waitingForSwipeIn)
		{
			yield return null;
		}
		MenuSystem.Instance.CloseAllPages();
		OverlaySystem.Instance.LoadInGameOverlays(currentEvent);
		// A normal run uses the standard templates and the normal zone list, starting at its first
		// entry.
		bool useStandardTemplates = true;
		int zonesListIndex = 0;
		string[] zonesListToUse = TrackResourcesManager.s_normalZones;
		if (currentEvent != null)
		{
			// Only event runs clear a previous speed override at this point.
			TrackResourcesManager.Instance.ClearOverrideSpeedDescriptor();
			if (currentEvent.Def.SpecialZones != null && currentEvent.Def.SpecialZones != string.Empty)
			{
				// Spaces are stripped before splitting, so "a, b,c" becomes the three zones a, b
				// and c; the parsed list is also kept in the shared static field.
				TrackResourcesManager.s_specialZones = currentEvent.Def.SpecialZones.Replace(" ", string.Empty).Split(',');
				zonesListToUse = TrackResourcesManager.s_specialZones;
				zonesListIndex = 0;
			}
			if (currentEvent.Def.HasSpecialLineUp)
			{
				MonoSingleton<CharacterLoader>.Instance.SetSpecialCharacterLineUp(currentEvent.Def.SpecialLineUp);
			}
			else
			{
				MonoSingleton<CharacterLoader>.Instance.SetRegularCharacterLineUp();
			}
			// Standard templates are used only when the event's own track templates fail to load.
			useStandardTemplates = !TrackGeneratorTemplates.TryLoadTrackTemplatesIntoGenerator(currentEvent.Def.Track, TracksManager.Instance.GetTrackGenerator(Track.Type.Main));
			if (currentEvent.Def.SpecialBoss != null && currentEvent.Def.SpecialBoss != string.Empty)
			{
				yield return StartCoroutine(MonoSingleton<BossLoader>.WaitOnInstance());
				yield return StartCoroutine(MonoSingleton<BossLoader>.Instance.LoadBoss(false));
				// This replaces the result from the event track, so a boss event falls back to
				// standard templates only if the boss templates fail to load.
				useStandardTemplates = !TrackGeneratorTemplates.TryLoadTrackTemplatesIntoGenerator(SonicDash.Templates.TemplateGroups.Group.Boss, TracksManager.Instance.GetTrackGenerator(Track.Type.Main));
				SpeedDescriptor speedDescriptor = MonoSingleton<BossLoader>.Instance.CurrentBoss.GetSpeedDescriptor();
				if (speedDescriptor != null)
				{
					// A boss that supplies its own speed descriptor overrides the track's speed
					// for this run.
					TrackResourcesManager.Instance.OverrideSpeedDescriptor(speedDescriptor);
				}
			}
		}
		TracksManager.Instance.ResetTrack(zonesListIndex, zonesListToUse, useStandardTemplates);
		EditorLoader eLoader = FindObjectOfType<EditorLoader>();
		// With m_forceBoss set, a boss and its speed override load on any run, but boss templates
		// are not loaded.
		if (eLoader != null && eLoader.m_forceBoss)
		{
			yield return StartCoroutine(MonoSingleton<BossLoader>.WaitOnInstance());
			yield return StartCoroutine(MonoSingleton<BossLoader>.Instance.LoadBoss(false));
			SpeedDescriptor speedDescriptor2 = MonoSingleton<BossLoader>.Instance.CurrentBoss.GetSpeedDescriptor();
			if (speedDescriptor2 != null)
			{
				TrackResourcesManager.Instance.OverrideSpeedDescriptor(speedDescriptor2);
			}
		}
		yield return new WaitForSeconds(1f);
		// StartRunning is raised and RunInProgress set only after everything in RequestRunLoading
		// has finished.
		yield return StartCoroutine(RequestRunLoading(type));
		HLEventDispatch.GenerateEvent("StartRunning");
		RunInProgress = true;
		Lorsalio.Ads.Cache();
		OverlaySystem.Instance.HidePage(OverlayPageIdentifier.game_swipe);
	}

	/// <summary>
	/// Waits for track resources and the track itself, then loads characters and sprites, starts
	/// missions where needed and records the run type for telemetry.
	/// </summary>
	private IEnumerator RequestRunLoading(RunType type)
	{
		while (!TrackResourcesManager.IsLoaded)
		{
			yield return null;
		}
		while (!TracksManager.Instance.IsReadyForRun)
		{
			yield return null;
		}
		MonoSingleton<CharacterLoader>.Instance.SetupDefault();
		MonoSingleton<CharacterLoader>.Instance.PerformCharacterLoading();
		yield return StartCoroutine(MonoSingleton<SpriteLoader>.Instance.PerformSpriteLoading());
		Resources.UnloadUnusedAssets();
		HasQuitFromRun = false;
		// Missions run only in free and mission runs; any other run type starts without them.
		switch (type)
		{
		case RunType.FreeRun:
		case RunType.Mission:
			MonoSingleton<MissionManager>.Instance.StartMissions();
			break;
		}
		global::SonicDash.Analytics.Telemetry.SetRunType(type);
	}

	/// <summary>
	/// Ends the current run at once by raising EndRunning with the reason "Force Quit"; it does
	/// nothing when no run is in progress.
	/// </summary>
	public void ForceQuitRun()
	{
		if (RunInProgress)
		{
			// Set before EndRunning is raised so that Event_EndRunning sees it and takes the
			// splash path.
			m_forceQuit = true;
			using (PlayerStateWriter playerStateWriter = new PlayerStateWriter("Force Quit Run"))
			{
				HLEventDispatch.GenerateEvent("EndRunning", playerStateWriter, "Force Quit");
			}
			HLEventDispatch.GenerateEvent("OnGameUnpause");
		}
	}
	
	/// <summary>
	/// Opens results once all dialogs are gone: a negative delay skips the first wait, and an open
	/// revive dialog is closed. For event runs, a no-internet dialog may come first.
	/// </summary>
	private IEnumerator OpenResults(float delay)
	{
		if (delay >= 0f)
		{
			yield return StartCoroutine(Utilities.WaitForRealSeconds(delay));
		}
		if (DialogSystem.Instance.CurrentPage != null && DialogSystem.Instance.CurrentPage.Identifier == DialogPageIdentifier.revive.ToString())
		{
			DialogSystem.Instance.CloseCurrentPage();
		}
		while (!DialogSystem.Instance.Empty)
		{
			yield return null;
		}
		m_noInternetDetected = false;
		bool wasEvent = MonoSingleton<SonicDash.Events.EventsController>.Instance.EventRunEnded != null;
		if (wasEvent)
		{
			CheckForNoInternet();
		}
		// Also waits out any repeat of the no-internet dialog shown when a retry still finds the
		// server unreachable.
		while (m_noInternetDetected || !DialogSystem.Instance.Empty)
		{
			yield return null;
		}
		MenuSystem.Instance.MoveToPage(MenuPageIdentifier.results, true);
		yield return StartCoroutine(MonoSingleton<SpriteLoader>.Instance.PerformSpriteUnloading());
	}
	
	/// <summary>
	/// Runs again as the dialog's confirmation callback, so each retry repeats the check and may
	/// queue another dialog.
	/// </summary>
	private void CheckForNoInternet()
	{
		if (!ServerDispatch.IsServerContactable())
		{
			m_noInternetDetected = true;
			StartCoroutine(ShowNoInternetDialog());
		}
	}
	
	private IEnumerator ShowNoInternetDialog()
	{
		// Half a second of real time passes first, then it waits for any other dialog to close.
		yield return StartCoroutine(Utilities.WaitForRealSeconds(0.5f));
		while (!DialogSystem.Instance.Empty)
		{
			yield return null;
		}
		DialogGeneralInformation.DisplayProperties dialogProperties = new DialogGeneralInformation.DisplayProperties();
		dialogProperties.m_confirmationCallback = CheckForNoInternet;
		dialogProperties.m_titleID = Lorsalio.Localisation.LanguageStringIdentifier.NO_INTERNET_TITLE;
		dialogProperties.m_informationLabelID = Lorsalio.Localisation.LanguageStringIdentifier.NO_INTERNET_END_RUN;
		dialogProperties.m_negativeButtonLabelID = Lorsalio.Localisation.LanguageStringIdentifier.ACTION_SKIP;
		dialogProperties.m_positiveButtonLabelID = Lorsalio.Localisation.LanguageStringIdentifier.LABEL_FTUE_TRY_AGAIN;
		dialogProperties.m_negativeButtonEnabled = true;
		dialogProperties.m_closeButtonEnabled = true;
		DialogGeneralInformationHelper.OpenDialogGeneralInformation(dialogProperties, false);
		// The flag can drop now because the open dialog keeps DialogSystem non-empty, which still
		// holds OpenResults.
		m_noInternetDetected = false;
	}

	/// <summary>
	/// Handles both normal ends and ForceQuitRun, and always clears RunInProgress and m_forceQuit
	/// at the end.
	/// </summary>
	private void Event_EndRunning(PlayerStateWriter writer, string reason)
	{
		if (PauseSystem.Instance.IsPaused)
		{
			HasQuitFromRun = true;
		}
		MonoSingleton<MissionManager>.Instance.EndMissions(writer);
		if (MonoSingleton<BossLoader>.Instance.IsBossLoaded())
		{
			MonoSingleton<BossLoader>.Instance.UnLoadBoss();
		}
		global::SonicDash.Analytics.Telemetry.A4_EndRun(reason);
		global::SonicDash.Analytics.Telemetry.A7_RunStageEnd(true);
		SendAppsflyerEvent(reason);
		if (!m_forceQuit)
		{
			// A normal end opens results after a quarter second; a forced quit goes straight to
			// the splash page and hides the HUD.
			StartCoroutine(OpenResults(0.25f));
		}
		else
		{
			MenuSystem.Instance.MoveToPage(MenuPageIdentifier.splash);
			DialogSystem.Instance.CloseAllPages();
			OverlaySystem.Instance.HidePage(OverlayPageIdentifier.ingameHUD);
		}
		RunInProgress = false;
		m_forceQuit = false;
	}

	/// <summary>
	/// Sends the finished run as the tracking event sd_pve_runend. Missing sprites, characters or
	/// event data are sent as empty strings, and IDs are lower-cased.
	/// </summary>
	private void SendAppsflyerEvent(string endState)
	{
		// Sums the four free-revive stats for this run, so 1 ability, 1 VIP and 2 video revives
		// give 4.
		long freeRevives = MonoSingleton<PlayerStats>.Instance.GetStat(PlayerStats.Stat.FreeCharacterAbilityRevive_Run);
		freeRevives += MonoSingleton<PlayerStats>.Instance.GetStat(PlayerStats.Stat.FreeSpriteRevive_Run);
		freeRevives += MonoSingleton<PlayerStats>.Instance.GetStat(PlayerStats.Stat.FreeVIPRevive_Run);
		freeRevives += MonoSingleton<PlayerStats>.Instance.GetStat(PlayerStats.Stat.FreeVideoRevive_Run);
		string eventId = string.Empty;
		string eventReward = string.Empty;
		if (global::SonicDash.Analytics.Telemetry.GetRunType() == RunType.Event)
		{
			global::SonicDash.Events.Event runEvent = global::SonicDash.Analytics.Telemetry.GetRunEvent();
			eventId = runEvent.EventId.ToString();
			eventReward = ((runEvent.LatestReward != null) ? runEvent.LatestReward : string.Empty);
		}
		global::SonicDash.Sprites.SpriteInstance sprite1 = MonoSingleton<global::SonicDash.Inventory.SpriteInventory>.Instance.GetSpriteInSlot(0);
		global::SonicDash.Sprites.SpriteInstance sprite2 = MonoSingleton<global::SonicDash.Inventory.SpriteInventory>.Instance.GetSpriteInSlot(1);
		global::SonicDash.Sprites.SpriteInstance sprite3 = MonoSingleton<global::SonicDash.Inventory.SpriteInventory>.Instance.GetSpriteInSlot(2);
		string sprite1Name = string.Empty;
		string sprite1Level = string.Empty;
		string sprite2Name = string.Empty;
		string sprite2Level = string.Empty;
		string sprite3Name = string.Empty;
		string sprite3Level = string.Empty;
		if (sprite1 != null)
		{
			sprite1Name = sprite1.Parent.Name;
		}
		// Levels are reported from one, so abstract level 0 is sent as "1".
		sprite1Level = ((sprite1 != null) ? (sprite1.GetAbstractLevel() + 1).ToString() : string.Empty);
		if (sprite2 != null)
		{
			sprite2Name = sprite2.Parent.Name;
		}
		sprite2Level = ((sprite2 != null) ? (sprite2.GetAbstractLevel() + 1).ToString() : string.Empty);
		if (sprite3 != null)
		{
			sprite3Name = sprite3.Parent.Name;
		}
		sprite3Level = ((sprite3 != null) ? (sprite3.GetAbstractLevel() + 1).ToString() : string.Empty);
		SonicDash.Constants.CharacterDefines.Type character1 = MonoSingleton<global::SonicDash.Player.Team>.Instance.GetCharacterType(0);
		SonicDash.Constants.CharacterDefines.Type character2 = MonoSingleton<global::SonicDash.Player.Team>.Instance.GetCharacterType(1);
		SonicDash.Constants.CharacterDefines.Type character3 = MonoSingleton<global::SonicDash.Player.Team>.Instance.GetCharacterType(2);
		string character1Name = string.Empty;
		string character2Name = string.Empty;
		string character3Name = string.Empty;
		// An empty team slot of None is sent as an empty name.
		character1Name = ((character1 == SonicDash.Constants.CharacterDefines.Type.None) ? string.Empty : character1.ToString());
		character2Name = ((character2 == SonicDash.Constants.CharacterDefines.Type.None) ? string.Empty : character2.ToString());
		character3Name = ((character3 == SonicDash.Constants.CharacterDefines.Type.None) ? string.Empty : character3.ToString());
		string character1Level = string.Empty;
		string character2Level = string.Empty;
		string character3Level = string.Empty;
		character1Level = (SonicDash.PlayerState.Instance.GetCharacterState(character1).UpgradableLevel + 1).ToString();
		// The second and third levels are empty for a None slot; upgradable level 2 is sent as
		// "3".
		character2Level = ((character2 == SonicDash.Constants.CharacterDefines.Type.None) ? string.Empty : (SonicDash.PlayerState.Instance.GetCharacterState(character2).UpgradableLevel + 1).ToString());
		character3Level = ((character3 == SonicDash.Constants.CharacterDefines.Type.None) ? string.Empty : (SonicDash.PlayerState.Instance.GetCharacterState(character3).UpgradableLevel + 1).ToString());
		string eventName = "sd_pve_runend";
		System.Collections.Generic.Dictionary<string, string> parameters = new System.Collections.Generic.Dictionary<string, string>();
		parameters.Add("characterID", character1Name.ToLowerInvariant());
		parameters.Add("characterLevel", character1Level);
		parameters.Add("character2ID", character2Name.ToLowerInvariant());
		parameters.Add("character2Level", character2Level);
		parameters.Add("character3ID", character3Name.ToLowerInvariant());
		parameters.Add("character3Level", character3Level);
		parameters.Add("endState", endState.ToLowerInvariant());
		parameters.Add("bestScore", SonicDash.PlayerState.Instance.BestScore.ToString());
		parameters.Add("enemyKillCount", MonoSingleton<PlayerStats>.Instance.GetStat(PlayerStats.Stat.EnemiesDestroyed_Run).ToString());
		parameters.Add("runStatsDistance", MonoSingleton<PlayerStats>.Instance.GetStat(PlayerStats.Stat.DistanceRun_Run).ToString());
		// The run-time stat is divided by 1000, so 83500 is sent as "83.5".
		parameters.Add("runStatsDuration", (MonoSingleton<PlayerStats>.Instance.GetStat(PlayerStats.Stat.TimeRun_Run) / 1000f).ToString());
		parameters.Add("goldRingsCollected", MonoSingleton<PlayerStats>.Instance.GetStat(PlayerStats.Stat.RingsCollected_Run).ToString());
		parameters.Add("goldRingsBanked", MonoSingleton<PlayerStats>.Instance.GetStat(PlayerStats.Stat.RingsBanked_Run).ToString());
		parameters.Add("redRingsCollected", MonoSingleton<PlayerStats>.Instance.GetStat(PlayerStats.Stat.RSRCollected_Run).ToString());
		parameters.Add("pickupsCollected", MonoSingleton<PlayerStats>.Instance.GetStat(PlayerStats.Stat.CollectedPowerup_Run).ToString());
		parameters.Add("highestMultiplier", MonoSingleton<global::SonicDash.Gameplay.Combo>.Instance.MaxComboAmountThisRun.ToString());
		parameters.Add("revivesFree", freeRevives.ToString());
		parameters.Add("revivesPaidCount", MonoSingleton<PlayerStats>.Instance.GetStat(PlayerStats.Stat.PaidRevive_Run).ToString());
		parameters.Add("revivesRedRingsSpent", MonoSingleton<PlayerStats>.Instance.GetStat(PlayerStats.Stat.RSRSpentReviving_Run).ToString());
		parameters.Add("eventID", eventId);
		parameters.Add("eventRewardsRewardID", eventReward.ToLowerInvariant());
		parameters.Add("spritesUsedSpriteID", sprite1Name.ToLowerInvariant());
		parameters.Add("spritesUsedSpriteLevel", sprite1Level);
		parameters.Add("spritesUsedSprite2ID", sprite2Name.ToLowerInvariant());
		parameters.Add("spritesUsedSprite2Level", sprite2Level);
		parameters.Add("spritesUsedSprite3ID", sprite3Name.ToLowerInvariant());
		parameters.Add("spritesUsedSprite3Level", sprite3Level);
		AlleLor.TrackingEvent.Send(eventName, parameters);
	}
}
