/*
 * Holds the names of game events as public string constants, one per line, 76 in all, with no
 * other members. Every value is spelled exactly like its identifier, so the constant and the
 * literal text give the same string. Because they are const, the values are copied into the code
 * that uses them at compile time. They can also appear in switch case labels and attribute
 * arguments.
 */
using UnityEngine;

namespace SonicDash.Constants
{
	public class EventNames
	{
		/// <summary>
		/// Identifiers in a class must differ and every value repeats its identifier, so no two
		/// constants here share a string; a new entry keeps that only if its value matches its
		/// name.
		/// </summary>
		public const string StartRunning = "StartRunning";
		public const string OnPropertyStoreSave = "OnPropertyStoreSave";
		public const string OnPropertyStoreLoad = "OnPropertyStoreLoad";
		public const string InitialGameLoadCompletePreGui = "InitialGameLoadCompletePreGui";
		public const string InitialGameLoadComplete = "InitialGameLoadComplete";
		public const string EndRunning = "EndRunning";
		public const string ResetRunning = "ResetRunning";
		public const string PlayerStateCreated = "PlayerStateCreated";
		public const string PlayerStateMigrated = "PlayerStateMigrated";
		public const string PlayerStatePreLoadCompleteCheck = "PlayerStatePreLoadCompleteCheck";
		public const string PlayerStateLoadComplete = "PlayerStateLoadComplete";
		public const string PlayersAgeSet = "PlayersAgeSet";
		public const string CutsceneFinished = "CutsceneFinished";
		public const string ResetToOrigin = "ResetToOrigin";
		public const string CharacterLoadingComplete = "CharacterLoadingComplete";
		/// <summary>
		/// EndTeamSwap and FinishTeamSwap further down are separate strings, so code comparing
		/// against one never matches the other.
		/// </summary>
		public const string StartTeamSwap = "StartTeamSwap";
		public const string TeamSwapCharacterSelected = "TeamSwapCharacterSelected";
		public const string EndTeamSwap = "EndTeamSwap";
		public const string StartBankRings = "StartBankRings";
		public const string OnGamePause = "OnGamePause";
		public const string OnGameUnpause = "OnGameUnpause";
		public const string MenuSystemOpened = "MenuSystemOpened";
		public const string MenuSystemClosed = "MenuSystemClosed";
		public const string OnDashFilled = "OnDashFilled";
		public const string OnDashActivated = "OnDashActivated";
		public const string OnDashEnded = "OnDashEnded";
		public const string ChangeZone = "ChangeZone";
		public const string EnterTunnel = "EnterTunnel";
		public const string ExitTunnel = "ExitTunnel";
		public const string EventDefinitionsUpdated = "EventDefinitionsUpdated";
		/// <summary>
		/// EventDataUpdated and EventDataUpToDate further down differ only in their ending and are
		/// distinct values.
		/// </summary>
		public const string EventDataUpdated = "EventDataUpdated";
		public const string EnterEventResponse = "EnterEventResponse";
		public const string EventPlayerRankChanged = "EventPlayerRankChanged";
		public const string OnGroundSlam = "OnGroundSlam";
		public const string OnInboxMessagesFetched = "OnInboxMessagesFetched";
		public const string OnInboxMessagesHasNewMessage = "OnInboxMessagesHasNewMessage";
		public const string OnInboxMessageClaimed = "OnInboxMessageClaimed";
		public const string OnTicketsRefreshed = "OnTicketsRefreshed";
		public const string OnMagnetActivated = "OnMagnetActivated";
		public const string OnMagnetEnded = "OnMagnetEnded";
		public const string OnMissionCompleted = "OnMissionCompleted";
		public const string ShowMissionCompleted = "ShowMissionCompleted";
		public const string OnEventCompleted = "OnEventCompleted";
		public const string ShowEventCompleted = "ShowEventCompleted";
		public const string OnSegmentSpawned = "OnSegmentSpawned";
		public const string OnEnerbeamSegmentSpawned = "OnEnerbeamSegmentSpawned";
		public const string OnPauseXP = "OnPauseXP";
		public const string OnPauseCounterReset = "OnPauseCounterReset";
		public const string OnRevive = "OnRevive";
		public const string OnPlayerDeath = "OnPlayerDeath";
		public const string OnUnlockCharacter = "OnUnlockCharacter";
		public const string OnUpgradeCharacter = "OnUpgradeCharacter";
		public const string OnUnlockSprite = "OnUnlockSprite";
		public const string OnEvolveSprite = "OnEvolveSprite";
		public const string OnSpriteDropRefresh = "OnSpriteDropRefresh";
		public const string OnIncreaseXPLevel = "OnIncreaseXPLevel";
		public const string OnEnemyAttacked = "OnEnemyAttacked";
		public const string LeaderboardRequest = "LeaderboardRequest";
		public const string FriendLeaderboardResponse = "FriendLeaderboardResponse";
		public const string FacebookRewardClaimed = "FacebookRewardClaimed";
		public const string EventDataUpToDate = "EventDataUpToDate";
		public const string AddCustomFriendResponse = "AddCustomFriendResponse";
		/// <summary>
		/// The four MenuSystemPage names differ only in their Opening, Closing, Opened or Closed
		/// suffix, and MenuSystemOpened and MenuSystemClosed above are separate values again.
		/// </summary>
		public const string MenuSystemPageOpening = "MenuSystemPageOpening";
		public const string MenuSystemPageClosing = "MenuSystemPageClosing";
		public const string MenuSystemPageOpened = "MenuSystemPageOpened";
		public const string MenuSystemPageClosed = "MenuSystemPageClosed";
		public const string RemoveCustomFriendResponse = "RemoveCustomFriendResponse";
		public const string ChangeNameResponse = "ChangeNameResponse";
		public const string FinishTeamSwap = "FinishTeamSwap";
		/// <summary>
		/// CTNETLoginComplete is listed before CTNETLoginStarted; order here has no effect, since
		/// each constant stands alone.
		/// </summary>
		public const string CTNETLoginComplete = "CTNETLoginComplete";
		public const string CTNETLoginStarted = "CTNETLoginStarted";
		public const string DoubleScoreModeStarted = "DoubleScoreModeStarted";
		public const string DoubleScoreModeEnded = "DoubleScoreModeEnded";
		public const string DebugXPValueTweaked = "DebugXPValueTweaked";
		public const string LeaderboardFriendRequestChanged = "LeaderboardFriendRequestChanged";
		public const string OnTurboChargeModified = "OnTurboChargeModified";

	}
}
