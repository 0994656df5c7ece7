/*
 * One live timed event: its definition from the server plus the player's side of it - progress,
 * global progress, leaderboard, segments, latest reward, promotion, banner and rank images. An
 * enrolled event scores the run it was enrolled for: at the run's end the run's score (by the
 * event's scoring criteria) goes to the server with the player-state transaction.
 */
using System;
using UnityEngine;
using Lorsalio.Localisation;
using SonicDash.Missions;
using SonicDash.Progress;
using SonicDash.Constants;

namespace SonicDash.Events
{
    /// <summary>
    /// Holds the player's side of one server event. Enrol readies the coming run.
    /// Event_StartRunning records a baseline and a team snapshot. Event_EndRunning turns the change
    /// since that baseline into the run's score, reports it, and folds it into m_progress.
    /// </summary>
    public class Event
    {
        /// <summary>
        /// Each key is prefixed with the caller's tag, so several events can share one property
        /// list; renaming a key leaves older saves without that value, and on load the field keeps
        /// its default.
        /// </summary>
        const string SaveProperty_Progress = "Event_Progress";
        const string SaveProperty_GlobalProgress = "Event_GlobalProgress";
        const string SaveProperty_GlobalProgressVelocity = "Event_GlobalProgressVelocity";
        const string SaveProperty_LatestReward = "Event_LatestReward";
        const string SaveProperty_PromotionConfirmed = "Event_PromotionConfirmed";
        const string SaveProperty_RankAtStart = "Event_RankAtStart";

        private EventDefinition m_def;
        private int m_progress;
        private long m_globalProgress;
        private float m_globalProgressVelocity;
        /// <summary>
        /// MinValue means global progress was never set, so GlobalProgress returns the stored total
        /// without projecting it forward.
        /// </summary>
        private DateTime m_globalProgressTime = DateTime.MinValue;
        private EventLeaderboard m_leaderboard;
        private EventSegments m_segments;
        private string m_latestReward;
        private bool m_promotionConfirmed;
        /// <summary>
        /// -1 means no starting rank recorded yet; Enrol takes the rank only while this is
        /// negative, so the first enrolment in a ranking event fixes it.
        /// </summary>
        private int m_rankAtStart = -1;
        private Sprite m_bannerImage;
        private Sprite m_rankIcon;
        private bool m_enrolled;
        /// <summary>
        /// Finished state as of the last Update; seeding it in the constructor means an event that
        /// is already over when created asks for no refresh.
        /// </summary>
        private bool m_wasFinished;
        /// <summary>
        /// Criterion progress when the run began; the run's score is measured from here.
        /// </summary>
        private long m_runStartProgress;
        private TeamSnapshot m_runTeam;

        public Event(EventDefinition def)
        {
            m_def = def;
            // Uses the definition just assigned, so a loaded event that has already ended starts
            // out as finished.
            m_wasFinished = HasFinished();
        }

        public EventDefinition Def { get { return m_def; } }
        public int EventId { get { return m_def.EventId; } }
        public EventDefinition.Classification EventClassification { get { return m_def.EventClassification; } }
        public string Title { get { return m_def.Title; } }
        public string Info { get { return m_def.Info; } }
        public int Cost { get { return m_def.Cost; } }
        public bool ShowInterstitial { get { return m_def.ShowInterstitial; } }
        public bool IsOpen { get { return m_def.IsOpen; } }
        public TimeSpan Duration { get { return m_def.Duration; } }
        /// <summary>
        /// Goes negative once the expiry has passed; HasExpired relies on that.
        /// </summary>
        public TimeSpan TimeRemaining { get { return m_def.Expiry - HLTime.GetCurrentTime().CurrentTime; } }
        public bool Enrolled { get { return m_enrolled; } }
        public int Progress { get { return m_progress; } }
        public string LatestReward { get { return m_latestReward; } }
        public bool PromotionConfirmed { get { return m_promotionConfirmed; } }
        public int RankAtStart { get { return m_rankAtStart; } }
        public string BannerImageName { get { return m_def.BannerImage; } }
        public Sprite RankIcon { get { return m_rankIcon; } }

        // The global total, carried on at the server's rate since it was last told.
        public long GlobalProgress
        {
            get
            {
                if (m_globalProgressTime == DateTime.MinValue)
                {
                    return m_globalProgress;
                }
                // Example: 1000 stored with velocity 2.5 per second, read 10 seconds later: 1000 +
                // (long)25.0 = 1025; the cast drops any fraction.
                double seconds = (HLTime.GetCurrentTime().CurrentTime - m_globalProgressTime).TotalSeconds;
                return m_globalProgress + (long)(m_globalProgressVelocity * seconds);
            }
        }

        public void UpdateDefinition(EventDefinition def)
        {
            // Only the definition changes; progress, leaderboard and m_wasFinished are kept.
            m_def = def;
        }

        // Asks the server for the event's data once, on the frame an entered event runs out.
        public void Update()
        {
            bool finished = HasFinished();
            // Fires only on the frame finished turns true, because m_wasFinished is updated on
            // every call below.
            if (finished && !m_wasFinished && MonoSingleton<EventsController>.Instance.HasEnteredEvent(EventId))
            {
                MonoSingleton<EventsController>.Instance.DelayedRefreshEventData(EventId, 0.0f, true);
            }
            m_wasFinished = finished;
        }

        public bool HasStarted()
        {
            return m_def.TimeUntilStart.TotalSeconds <= 0;
        }

        public bool HasExpired()
        {
            return TimeRemaining.TotalSeconds <= 0;
        }

        public bool HasFinished()
        {
            // A closed event counts as finished even before its expiry.
            return HasExpired() || m_def.IsClosed;
        }

        public void CloseEvent()
        {
            m_def.CloseEvent();
        }

        // The player's level reaches the required one and any required character is unlocked.
        public bool IsEligible()
        {
            PlayerState state = PlayerState.Instance;
            // GetLevelForXp's result plus one is compared with RequiredXP. Example: result 4 gives
            // level 5, so an event needing 6 is refused.
            int level = ProgressLadderManager.Instance.GetLevelForXp(state.ProgressLadderAnimatedXPAmount) + 1;
            if (level < m_def.RequiredXP)
            {
                return false;
            }
            CharacterDefines.Type character = m_def.RequiredCharacter;
            // Each character id is one bit of CharacterUnlocks; id 3 tests the mask 8.
            return character == CharacterDefines.Type.None || (state.CharacterUnlocks & (1 << CharacterDefines.GetCharacterID(character))) != 0;
        }

        public string TimeStatus()
        {
            // Checked in this order, so an event that has not started shows its start time even if
            // it is already closed.
            if (!HasStarted())
            {
                return TimeDisplayUtility.FormatTimeStartsIn(m_def.TimeUntilStart);
            }
            if (HasFinished())
            {
                return HLLanguage.Strings.GetString(LanguageStringIdentifier.LABEL_EVENT_TIMES_UP);
            }
            return TimeDisplayUtility.FormatTimeRemaining(TimeRemaining);
        }

        // Makes the coming run this event's run.
        public void Enrol()
        {
            if (m_rankAtStart < 0 && EventClassification == EventDefinition.Classification.Ranking)
            {
                m_rankAtStart = MonoSingleton<ServerDispatchEvents>.Instance.PlayerRank;
            }
            m_enrolled = true;
            MonoSingleton<EventsController>.Instance.LastActiveEvent = this;
            HLEventDispatch.RegisterInterest("StartRunning", this);
            HLEventDispatch.RegisterInterest("EndRunning", this);
        }

        private void Event_StartRunning()
        {
            MissionCriteria criteria = m_def.Criteria;
            // For peak criteria the baseline is 0, so the run's raw value is the score. Otherwise
            // the starting progress is subtracted, so only this run counts: 500 at the start and
            // 740 at the end gives 240.
            m_runStartProgress = criteria != null && !criteria.IsPeakCriteria() ? criteria.GetStartingProgress() : 0;
            m_runTeam = new TeamSnapshot();
            m_runTeam.SnapshotCurrentTeam();
        }

        // Reports the run's score with the end-of-run transaction and marks the event entered.
        private void Event_EndRunning(PlayerStateWriter writer, string reason)
        {
            // Unregistering first makes the handlers run once per enrolment; the next run needs
            // Enrol again.
            HLEventDispatch.UnregisterAllInterests(this);
            MissionCriteria criteria = m_def.Criteria;
            // With no criteria the score is 0, but the report is still attached and the event
            // still marked entered.
            long score = criteria != null ? criteria.GetProgress() - m_runStartProgress : 0;
            if (criteria == null)
            {
                Debug.LogWarning("Event " + EventId + " has no scoring criteria");
            }

            CTNetTypes.EventScoreReport report = new CTNetTypes.EventScoreReport();
            report.EventId = EventId;
            report.Score = score;
            // Null when the run ended without Event_StartRunning having taken a snapshot.
            report.Snapshot = m_runTeam != null ? m_runTeam.toServerSnapshot() : null;
            writer.AttachEventScoreData(report);
            writer.PlayerState.AddEnteredEvent(EventId);

            // With progress 300 and score 240, keep-the-best gives 300 and add gives 540; the
            // result is cast to int.
            m_progress = m_def.UpdateScoreNotAdd ? (int)Math.Max(m_progress, score) : (int)(m_progress + score);
            if (m_leaderboard != null)
            {
                // Puts the new total on the cached board at once, so rank lookups see it before
                // the server sends a new board.
                m_leaderboard.UpdateScore(ServerDispatch.SafeLocalPlayerID, m_progress);
            }
            m_enrolled = false;
            MonoSingleton<EventsController>.Instance.EventRunEnded = this;
        }

        public void SetProgress(int progress)
        {
            m_progress = progress;
        }

        public void SetGlobalProgress(long globalProgress, float velocity)
        {
            m_globalProgress = globalProgress;
            m_globalProgressVelocity = velocity;
            // Stamps the time so GlobalProgress projects forward from this moment.
            m_globalProgressTime = HLTime.GetCurrentTime().CurrentTime;
        }

        public void SetSegments(CTNetTypes.EventSegmentEntry[] segments)
        {
            // A null array leaves the previous segments in place.
            if (segments != null)
            {
                m_segments = new EventSegments();
                m_segments.CreateFromServerData(segments);
            }
        }

        // Once the event is closed its last leaderboard stays as the final standing.
        public void SetLeaderboard(CTNetTypes.EventLeaderboardEntry[] entries, int rankUpThreshold, bool closed)
        {
            // A closed update with no cached board is still stored. Any other update replaces the
            // whole board.
            if (closed && m_def.IsClosed && m_leaderboard != null)
            {
                return;
            }
            m_leaderboard = new EventLeaderboard();
            m_leaderboard.CreateFromServerData(entries, rankUpThreshold);
        }

        public EventLeaderboard GetLeaderboard()
        {
            return m_leaderboard;
        }

        public int GetNumEntriesInLeaderboard()
        {
            return m_leaderboard != null ? m_leaderboard.GetNumEntries() : 0;
        }

        public long GetUserScore(int index)
        {
            return m_leaderboard != null ? m_leaderboard.GetUserScore(index) : -1;
        }

        public long GetLocalPlayerScore()
        {
            int rank;
            int numEntries;
            LocalPlayerRanking(out rank, out numEntries);
            // Rank is 1-based, so its entry is at rank - 1. Rank 0 (not on the board) falls back
            // to the local progress.
            return rank > 0 ? GetUserScore(rank - 1) : m_progress;
        }

        // The player's place on the leaderboard (1 = top, 0 = not on it) and the number of entries.
        public void LocalPlayerRanking(out int rank, out int numEntries)
        {
            numEntries = GetNumEntriesInLeaderboard();
            // GetRanking is called only when the board has entries, so a missing board gives rank
            // 0.
            rank = numEntries > 0 ? m_leaderboard.GetRanking(ServerDispatch.SafeLocalPlayerID) : 0;
        }

        // The place a score would take among the other players on the leaderboard.
        public int EstimateRank(long score)
        {
            int rank = 1;
            // Own entry is skipped so the old score doesn't compete. Ties don't push the rank
            // down. Others at 900, 700, 600 and 500 with score 600 give rank 3.
            for (int i = 0; i < GetNumEntriesInLeaderboard(); i++)
            {
                if (m_leaderboard.GetPlayerId(i) != ServerDispatch.SafeLocalPlayerID && m_leaderboard.GetUserScore(i) > score)
                {
                    rank++;
                }
            }
            return rank;
        }

        public int GetPromotionRank()
        {
            return m_leaderboard != null ? m_leaderboard.GetPromotionRank() : 0;
        }

        public int GetNumProgressRewards()
        {
            return m_def.ProgressRewards != null ? m_def.ProgressRewards.Length : 0;
        }

        public EventReward GetProgressReward(int index)
        {
            // An index out of range gives null, so IsProgressRewardAwarded reports false for it.
            return index >= 0 && index < GetNumProgressRewards() ? m_def.ProgressRewards[index] : null;
        }

        public bool IsProgressRewardAwarded(int index)
        {
            EventReward reward = GetProgressReward(index);
            // A reward counts once local progress reaches its threshold; this doesn't check
            // whether it was handed out.
            return reward != null && m_progress >= reward.Threshold;
        }

        public int GetNumRankingRewards()
        {
            return m_def.RankingRewards != null ? m_def.RankingRewards.Length : 0;
        }

        public EventReward GetRankingReward(int index)
        {
            return index >= 0 && index < GetNumRankingRewards() ? m_def.RankingRewards[index] : null;
        }

        // Ranking rewards are sorted by threshold, the last place each one covers; -1 for no place,
        // GetNumRankingRewards() for a place below every reward.
        public int CalcRewardIndexFromRank(int rank)
        {
            if (rank <= 0)
            {
                return -1;
            }
            int index = 0;
            // Thresholds 1, 3, 10: rank 1 gives 0, rank 2 gives 1, rank 11 gives 3, which is the
            // count.
            while (index < GetNumRankingRewards() && rank > m_def.RankingRewards[index].Threshold)
            {
                index++;
            }
            return index;
        }

        public float PercentageComplete()
        {
            int target = m_def.Target;
            // A target of zero or less gives 0 rather than dividing by it.
            if (target <= 0)
            {
                return 0.0f;
            }
            // Global events use the projected shared total; others use the player's own progress.
            // Target 2000 with 500 gives 25, and the result is capped at 100.
            long progress = EventClassification == EventDefinition.Classification.Global ? GlobalProgress : m_progress;
            return Mathf.Min(100.0f, progress * 100.0f / target);
        }

        public void SetLatestReward(string productId)
        {
            m_latestReward = productId;
        }

        public void SetPromotionConfirmed()
        {
            m_promotionConfirmed = true;
        }

        public void SetBannerImage(Sprite image)
        {
            m_bannerImage = image;
        }

        public void SetRankImage(Sprite image)
        {
            m_rankIcon = image;
        }

        public void SetupNotifications()
        {
            m_def.SetupNotifications(HasStarted(), MonoSingleton<EventsController>.Instance.HasEnteredEvent(EventId));
        }

        public void OnPropertyStoreSave(HLPropertyList propertyList, string tag)
        {
            m_def.OnPropertyStoreSave(propertyList, tag);
            propertyList.AddProperty<int>(tag + SaveProperty_Progress, m_progress);
            // Saves the projected total. Load stamps the load time, so time between save and load
            // is not projected.
            propertyList.AddProperty<long>(tag + SaveProperty_GlobalProgress, GlobalProgress);
            propertyList.AddProperty<float>(tag + SaveProperty_GlobalProgressVelocity, m_globalProgressVelocity);
            // A null reward is not written, so it loads back as null.
            if (m_latestReward != null)
            {
                propertyList.AddProperty<string>(tag + SaveProperty_LatestReward, m_latestReward);
            }
            // Stored as 1 or 0 because load reads it back with AsInt.
            propertyList.AddProperty<int>(tag + SaveProperty_PromotionConfirmed, m_promotionConfirmed ? 1 : 0);
            propertyList.AddProperty<int>(tag + SaveProperty_RankAtStart, m_rankAtStart);
            EventLeaderboard.OnPropertyStoreSave(m_leaderboard, propertyList, tag);
            EventSegments.OnPropertyStoreSave(m_segments, propertyList, tag);
        }

        public static Event OnPropertyStoreLoad(HLPropertyList propertyList, string tag)
        {
            // The definition reads its own values under the same tag before the event is built
            // around it.
            EventDefinition def = new EventDefinition();
            def.OnPropertyStoreLoad(propertyList, tag);
            Event theEvent = new Event(def);
            // Each value is read only if its key exists, so missing keys keep the constructor
            // defaults, such as -1 for the starting rank.
            if (propertyList.PropertyValid(tag + SaveProperty_Progress))
            {
                theEvent.m_progress = propertyList.AsInt(tag + SaveProperty_Progress);
            }
            if (propertyList.PropertyValid(tag + SaveProperty_GlobalProgress))
            {
                // The velocity is read together with the total and restamped at load time.
                theEvent.SetGlobalProgress(propertyList.AsLong(tag + SaveProperty_GlobalProgress), propertyList.AsFloat(tag + SaveProperty_GlobalProgressVelocity));
            }
            if (propertyList.PropertyValid(tag + SaveProperty_LatestReward))
            {
                theEvent.m_latestReward = propertyList.AsString(tag + SaveProperty_LatestReward);
            }
            if (propertyList.PropertyValid(tag + SaveProperty_PromotionConfirmed))
            {
                theEvent.m_promotionConfirmed = propertyList.AsInt(tag + SaveProperty_PromotionConfirmed) != 0;
            }
            if (propertyList.PropertyValid(tag + SaveProperty_RankAtStart))
            {
                theEvent.m_rankAtStart = propertyList.AsInt(tag + SaveProperty_RankAtStart);
            }
            theEvent.m_leaderboard = EventLeaderboard.OnPropertyStoreLoad(propertyList, tag);
            theEvent.m_segments = EventSegments.OnPropertyStoreLoad(propertyList, tag);
            return theEvent;
        }
    }
}
