/*
 * The saved player: currencies, XP, team, sprites, tickets, VIP, settings, tutorials and the
 * other records of one profile. Read it through PlayerState.Instance; change it only through the
 * EditablePlayerState of a PlayerStateWriter or NonCriticalPlayerStateWriter. Every private
 * field is saved (PlayerStateDictionary turns them into the saved dictionary and back).
 */
using System;
using System.Collections.Generic;
using SonicDash.Constants;
using SonicDash.Inventory;
using SonicDash.Progress;

namespace SonicDash
{
    public partial class PlayerState
    {
        /// <summary>
        /// A new PlayerState starts its m_profileAPIVersion at this value; ProfileAPIVersion
        /// reports the stored one.
        /// </summary>
        public const int CurrentProfileAPIVersion = 6;
        /// <summary>
        /// The arrays m_characterSlots and m_spriteSlots are written with three literal entries
        /// each, matching these counts.
        /// </summary>
        public const int NumCharacterSlots = 3;
        public const int NumSpriteSlots = 3;

        /// <summary>
        /// Anyone can set it, and it is null until someone does.
        /// </summary>
        public static PlayerState Instance { get; set; }

        private int m_profileAPIVersion = CurrentProfileAPIVersion;

        private int m_rings;
        /// <summary>
        /// Red star rings are kept in two pools; RedStarRings reports their sum.
        /// </summary>
        private int m_redStarRingsFree;
        private int m_redStarRingsPurchased;

        private int m_xp;
        private int m_progressLadderAnimatedXPAmount;
        private int m_progressLadderFirstXPAmount;
        /// <summary>
        /// Starts at 1, so a new profile has no bonus or penalty.
        /// </summary>
        private float m_globalMultiplier = 1.0f;

        private long m_bestScore;
        private long m_bestScoreSnapShotPlayerData1;
        private long m_bestScoreSnapShotPlayerData2;

        private int m_activeFTUEPhases;
        private int m_completedFTUEPhases;
        private List<string> m_ftueActionsTriggered = new List<string>();
        private int m_ftueMission;
        // Records of the tutorial state of older profile versions, read by the migration.
        private Dictionary<string, int> m_ftueState = new Dictionary<string, int>();
        private int m_gameplayTutorialComplete;
        private bool m_knucklesTutorialComplete;
        private int m_enerbeamTutorialComplete;

        /// <summary>
        /// One bit per character ID, set when the character is unlocked; a new profile has only
        /// Sonic's bit.
        /// </summary>
        private int m_characterUnlocks = 1 << CharacterDefines.GetCharacterID(CharacterDefines.Type.Sonic);
        /// <summary>
        /// A new profile has Sonic in the middle slot, index 1, and the other two slots empty.
        /// </summary>
        private CharacterDefines.Type[] m_characterSlots = { CharacterDefines.Type.None, CharacterDefines.Type.Sonic, CharacterDefines.Type.None };
        /// <summary>
        /// One entry per character ID, read by GetCharacterState.
        /// </summary>
        private CharacterState[] m_characterStates = new CharacterState[CharacterDefines.NumCharacterIDs];

        private List<PackedSpriteState> m_spriteInventoryState = new List<PackedSpriteState>();
        /// <summary>
        /// A new profile has −1 in every slot; GetSpriteInventoryIndexInSlot returns the stored
        /// value unchanged, so callers must handle −1.
        /// </summary>
        private int[] m_spriteSlots = { -1, -1, -1 };

        private int m_tickets;
        private DateTime m_lastTicketRefresh;
        private int m_numTicketAdsUsed;
        private DateTime m_lastWatchedTicketAd;

        private DateTime m_vipSubscriptionDate;
        private int m_vipDurationHours;
        private DateTime m_currentVipUpsellDailyDate;
        private int m_currentVipUpsellDailyCounter;

        private DateTime m_turboChargeAquiredTime;
        private float m_turboChargeAdditionalMultiplier;

        private List<int> m_enteredEvents = new List<int>();
        /// <summary>
        /// Holds DateTime.MinValue until a first play time is stored.
        /// </summary>
        private DateTime m_firstEventPlayTime = DateTime.MinValue;

        private List<InboxManager.InboxItem> m_localInboxItems = new List<InboxManager.InboxItem>();
        /// <summary>
        /// Starts at 1 for a new profile.
        /// </summary>
        private long m_nextInboxItemId = 1;

        /// <summary>
        /// −1 stands for no age set, a value no real age takes.
        /// </summary>
        private int m_playersAge = -1;
        private float m_musicVolume = 1.0f;
        private float m_sfxVolume = 1.0f;
        private bool m_notificationsEnabled;
        private bool m_notificationsAsked;

        private List<FriendRequestManager.PendingFriendRequest> m_friendsRequests = new List<FriendRequestManager.PendingFriendRequest>();
        private Dictionary<string, float> m_achievementProgress = new Dictionary<string, float>();
        private Dictionary<string, long> m_stats = new Dictionary<string, long>();

        private int m_chainAMissionProgress;
        private int m_chainBMissionProgress;
        private int m_chainAMissionRuns;
        private int m_chainBMissionRuns;
        private int m_chainAMissionIndex;
        private int m_chainBMissionIndex;

        public int ProfileAPIVersion { get { return m_profileAPIVersion; } }

        public int Rings { get { return m_rings; } }
        public int RedStarRings { get { return m_redStarRingsFree + m_redStarRingsPurchased; } }
        public int RedStarRingsFree { get { return m_redStarRingsFree; } }
        public int RedStarRingsPurchased { get { return m_redStarRingsPurchased; } }

        public int XP { get { return m_xp; } }
        /// <summary>
        /// Gives level 0 when no ProgressLadderManager exists.
        /// </summary>
        public int GetXPLevel { get { return ProgressLadderManager.Instance != null ? ProgressLadderManager.Instance.GetLevelForXp(m_xp) : 0; } }
        public int ProgressLadderAnimatedXPAmount { get { return m_progressLadderAnimatedXPAmount; } }
        public int ProgressLadderFirstXPAmount { get { return m_progressLadderFirstXPAmount; } }
        public float GlobalMultiplier { get { return m_globalMultiplier; } }

        public long BestScore { get { return m_bestScore; } }
        public long BestScoreSnapShotPlayerData1 { get { return m_bestScoreSnapShotPlayerData1; } }
        public long BestScoreSnapShotPlayerData2 { get { return m_bestScoreSnapShotPlayerData2; } }

        public int ActiveFTUEPhases { get { return m_activeFTUEPhases; } }
        public int CompletedFTUEPhases { get { return m_completedFTUEPhases; } }
        /// <summary>
        /// These IList getters return the stored collections themselves, so a caller who edits them
        /// changes the saved state.
        /// </summary>
        public IList<string> FTUEActionsTriggered { get { return m_ftueActionsTriggered; } }
        public int FTUEMission { get { return m_ftueMission; } }
        /// <summary>
        /// Hands out the dictionary itself, not a copy.
        /// </summary>
        public Dictionary<string, int> FTUEState { get { return m_ftueState; } }
        public int GameplayTutorialComplete { get { return m_gameplayTutorialComplete; } }
        public bool KnucklesTutorialComplete { get { return m_knucklesTutorialComplete; } }
        public int EnerbeamTutorialComplete { get { return m_enerbeamTutorialComplete; } }

        public int CharacterUnlocks { get { return m_characterUnlocks; } }
        public IList<PackedSpriteState> SpriteInventoryState { get { return m_spriteInventoryState; } }
        /// <summary>
        /// The array is wrapped as an IList, so its size stays three: Add or Remove throw
        /// NotSupportedException, while setting an element writes into the array.
        /// </summary>
        public IList<int> SpriteSlots { get { return m_spriteSlots; } }

        public int Tickets { get { return m_tickets; } }
        public DateTime LastTicketRefresh { get { return m_lastTicketRefresh; } }
        public int NumTicketAdsUsed { get { return m_numTicketAdsUsed; } }
        public DateTime LastWatchedTicketAd { get { return m_lastWatchedTicketAd; } }

        public DateTime VipSubscriptionDate { get { return m_vipSubscriptionDate; } }
        public int VipDurationHours { get { return m_vipDurationHours; } }
        public DateTime CurrentVipUpsellDailyDate { get { return m_currentVipUpsellDailyDate; } }
        public int CurrentVipUpsellDailyCounter { get { return m_currentVipUpsellDailyCounter; } }

        /// <summary>
        /// Each read builds a new HLDateTime from the stored value.
        /// </summary>
        public HLTime.HLDateTime TurboChargeAquiredTime { get { return new HLTime.HLDateTime(m_turboChargeAquiredTime, true); } }
        public float TurboChargeAdditionalMultiplier { get { return m_turboChargeAdditionalMultiplier; } }

        public IList<int> EnteredEvents { get { return m_enteredEvents; } }
        public DateTime FirstEventPlayTime { get { return m_firstEventPlayTime; } }

        public IList<InboxManager.InboxItem> LocalInboxItems { get { return m_localInboxItems; } }

        public int PlayersAge { get { return m_playersAge; } }
        public float MusicVolume { get { return m_musicVolume; } }
        public float SFXVolume { get { return m_sfxVolume; } }
        public bool NotificationsAsked { get { return m_notificationsAsked; } }

        public IList<FriendRequestManager.PendingFriendRequest> FriendsRequests { get { return m_friendsRequests; } }

        public int ChainAMissionProgress { get { return m_chainAMissionProgress; } }
        public int ChainBMissionProgress { get { return m_chainBMissionProgress; } }
        public int ChainAMissionRuns { get { return m_chainAMissionRuns; } }
        public int ChainBMissionRuns { get { return m_chainBMissionRuns; } }
        public int ChainAMissionIndex { get { return m_chainAMissionIndex; } }
        public int ChainBMissionIndex { get { return m_chainBMissionIndex; } }

        /// <summary>
        /// No range check: a slot outside 0 to 2 throws IndexOutOfRangeException.
        /// </summary>
        public CharacterDefines.Type GetCharacterSlot(int slot)
        {
            return m_characterSlots[slot];
        }

        public CharacterState GetCharacterState(CharacterDefines.Type character)
        {
            // Indexed by character ID, so it can return an entry for a character that has not been
            // unlocked.
            return m_characterStates[CharacterDefines.GetCharacterID(character)];
        }

        public int GetSpriteInventoryIndexInSlot(int slot)
        {
            return m_spriteSlots[slot];
        }

        public bool IsNotificationEnabled(NotificationManager.NotificationType type)
        {
            return m_notificationsEnabled;
        }

        public float GetAchievementProgress(string achievement)
        {
            float progress;
            // A missing achievement reads as 0.
            return m_achievementProgress.TryGetValue(achievement, out progress) ? progress : 0.0f;
        }

        public long GetStat(string key)
        {
            long value;
            // A missing stat reads as 0.
            return m_stats.TryGetValue(key, out value) ? value : 0L;
        }
    }
}
