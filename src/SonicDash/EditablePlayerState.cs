/*
 * The writable view of the player state that a PlayerStateWriter or NonCriticalPlayerStateWriter
 * hands out. Changes go straight into the PlayerState it was made for, so PlayerState.Instance
 * shows them at once; the manager saves them and, for a critical writer, queues them for the server.
 */
using System;
using SonicDash.Constants;
using SonicDash.Inventory;

namespace SonicDash
{
    public partial class PlayerState
    {
        /// <summary>
        /// This holds one PlayerState and writes its private fields in place; being nested inside
        /// PlayerState is what lets it reach them. None of its setters checks ranges or indices
        /// unless stated below.
        /// </summary>
        public class EditablePlayerState
        {
            private PlayerState m_state;

            /// <summary>
            /// The manager is marked dirty as soon as this view is made, before any change. Merely
            /// creating one therefore flags the state, even if nothing is then written. Without a
            /// manager instance, nothing is marked.
            /// </summary>
            public EditablePlayerState(PlayerState state)
            {
                m_state = state;
                if (PlayerStateManager.Instance != null)
                {
                    PlayerStateManager.Instance.SetDirty();
                }
            }

            /// <summary>
            /// These read-only balances let callers check what is held before spending or adding.
            /// </summary>
            public int RedStarRingsFree { get { return m_state.m_redStarRingsFree; } }
            public int RedStarRingsPurchased { get { return m_state.m_redStarRingsPurchased; } }
            public int GoldRings { get { return m_state.m_rings; } }

            public void SetProfileAPIVersion(int version)
            {
                m_state.m_profileAPIVersion = version;
            }

            public void AddRings(int amount)
            {
                // A negative amount lowers the balance, but never below zero: 50 rings plus -80
                // leaves 0.
                m_state.m_rings = Math.Max(0, m_state.m_rings + amount);
            }

            public void AddFreeRedStarRings(int amount)
            {
                m_state.m_redStarRingsFree = Math.Max(0, m_state.m_redStarRingsFree + amount);
            }

            public void AddPurchasedRedStarRings(int amount)
            {
                m_state.m_redStarRingsPurchased = Math.Max(0, m_state.m_redStarRingsPurchased + amount);
            }

            // Free red star rings are spent before purchased ones.
            public void SpendRedStarRings(int amount)
            {
                // With 3 free and 10 purchased, spending 5 takes all 3 free and 2 purchased,
                // leaving 0 and 8. Overspending 20 empties both, because purchased is clamped at
                // zero. A negative amount adds to the free rings.
                int fromFree = Math.Min(amount, m_state.m_redStarRingsFree);
                m_state.m_redStarRingsFree -= fromFree;
                m_state.m_redStarRingsPurchased = Math.Max(0, m_state.m_redStarRingsPurchased - (amount - fromFree));
            }

            public void SetXP(int xp)
            {
                m_state.m_xp = xp;
            }

            public void AddXP(int xp)
            {
                // Unlike the ring and ticket counts, XP is not clamped, so a negative amount can
                // take it below zero.
                m_state.m_xp += xp;
            }

            public void SetProgressLadderAnimatedXPAmount(int xp)
            {
                m_state.m_progressLadderAnimatedXPAmount = xp;
            }

            public void SetProgressLadderFirstXPAmount(int xp)
            {
                m_state.m_progressLadderFirstXPAmount = xp;
            }

            public void SetGlobalMultiplier(float multiplier)
            {
                m_state.m_globalMultiplier = multiplier;
            }

            public void SetBestScore(long score, CTNetTypes.PlayerSnapshot snapshot)
            {
                // A null snapshot still stores the score, with 0 for both snapshot data values.
                m_state.m_bestScore = score;
                m_state.m_bestScoreSnapShotPlayerData1 = snapshot != null ? snapshot.PlayerData1 : 0L;
                m_state.m_bestScoreSnapShotPlayerData2 = snapshot != null ? snapshot.PlayerData2 : 0L;
            }

            public void SetActiveFTUEPhases(int phases)
            {
                m_state.m_activeFTUEPhases = phases;
            }

            public void SetCompletedFTUEPhases(int phases)
            {
                m_state.m_completedFTUEPhases = phases;
            }

            public void LogFTUEActionTriggered(string action)
            {
                // Each action name is recorded once; later calls with the same name leave the list
                // unchanged.
                if (!m_state.m_ftueActionsTriggered.Contains(action))
                {
                    m_state.m_ftueActionsTriggered.Add(action);
                }
            }

            public void SetCharacterUnlocked(CharacterDefines.Type character, bool unlocked)
            {
                // This builds a one-bit mask from the character id and sets or clears only that
                // bit. An id of 3 gives mask 8 (binary 1000), and all other bits keep their state.
                int bit = 1 << CharacterDefines.GetCharacterID(character);
                m_state.m_characterUnlocks = unlocked ? (m_state.m_characterUnlocks | bit) : (m_state.m_characterUnlocks & ~bit);
            }

            public void SetCharacterUnlocks(int unlocks)
            {
                // This replaces the whole unlock mask, unlike SetCharacterUnlocked, which changes
                // a single bit.
                m_state.m_characterUnlocks = unlocks;
            }

            public void SetCharacterSlots(CharacterDefines.Type[] slots)
            {
                // Exactly NumCharacterSlots entries are copied. Array.Copy throws if the given
                // array is shorter, and any extra entries are ignored.
                Array.Copy(slots, m_state.m_characterSlots, NumCharacterSlots);
            }

            public void SetCharacterState(CharacterDefines.Type character, CharacterState state)
            {
                // The array is indexed by character id, so None writes index 0.
                m_state.m_characterStates[CharacterDefines.GetCharacterID(character)] = state;
            }

            public int AddSprite(PackedSpriteState sprite)
            {
                m_state.m_spriteInventoryState.Add(sprite);
                // The returned index is the new entry's position, which sprite slots store to
                // refer to it.
                return m_state.m_spriteInventoryState.Count - 1;
            }

            public void SetSprite(int index, PackedSpriteState sprite)
            {
                m_state.m_spriteInventoryState[index] = sprite;
            }

            // Removes an inventory entry; slots that held it are emptied and later ones move down.
            public void RemoveSprite(int index)
            {
                // Removing index 2 when the slots hold [2, 4, 1] leaves [-1, 3, 1]. The slot that
                // held the removed entry is emptied, and slots pointing past it shift down to
                // match the shorter list. Empty slots (-1) are left alone.
                m_state.m_spriteInventoryState.RemoveAt(index);
                for (int i = 0; i < m_state.m_spriteSlots.Length; ++i)
                {
                    if (m_state.m_spriteSlots[i] == index)
                    {
                        m_state.m_spriteSlots[i] = -1;
                    }
                    else if (m_state.m_spriteSlots[i] > index)
                    {
                        --m_state.m_spriteSlots[i];
                    }
                }
            }

            public void SetSpriteSlot(int slot, int inventoryIndex)
            {
                m_state.m_spriteSlots[slot] = inventoryIndex;
            }

            public void SetTickets(int tickets)
            {
                m_state.m_tickets = tickets;
            }

            public void AddTickets(int tickets)
            {
                // Adding tickets clamps at zero, whereas SetTickets stores any value as given.
                m_state.m_tickets = Math.Max(0, m_state.m_tickets + tickets);
            }

            public void SetLastTicketRefresh(DateTime time)
            {
                m_state.m_lastTicketRefresh = time;
            }

            // Records one more ticket advert watched, at the given time.
            public void SetWatchedLastTicketRefresh(DateTime time)
            {
                m_state.m_lastWatchedTicketAd = time;
                // Each call counts one more advert in the current window.
                // ResetWatchedLastTicketRefresh starts a new window with the count back at 0.
                ++m_state.m_numTicketAdsUsed;
            }

            // Starts a new ticket advert window at the given time.
            public void ResetWatchedLastTicketRefresh(DateTime time)
            {
                m_state.m_lastWatchedTicketAd = time;
                m_state.m_numTicketAdsUsed = 0;
            }

            public void SetVipSubscriptionDate(DateTime date)
            {
                m_state.m_vipSubscriptionDate = date;
            }

            public void SetVipDurationHours(int hours)
            {
                m_state.m_vipDurationHours = hours;
            }

            public void ResetVipUpsellDailyDate(DateTime date)
            {
                m_state.m_currentVipUpsellDailyDate = date;
                // Moving to a new date restarts that day's upsell count at zero.
                m_state.m_currentVipUpsellDailyCounter = 0;
            }

            public void IncrementVipUpsellDailyCounter()
            {
                ++m_state.m_currentVipUpsellDailyCounter;
            }

            public void SetTurboCharger(HLTime.HLDateTime acquired, float additionalMultiplier)
            {
                // Only the time value of the acquisition moment is kept, together with the extra
                // multiplier.
                m_state.m_turboChargeAquiredTime = acquired.CurrentTime;
                m_state.m_turboChargeAdditionalMultiplier = additionalMultiplier;
            }

            public void AddEnteredEvent(int eventId)
            {
                // Each event id is kept once. The first play time is set only while it still holds
                // DateTime.MinValue, so it records the very first event entered. Later entries,
                // including re-entering an event after removal, leave it unchanged.
                if (!m_state.m_enteredEvents.Contains(eventId))
                {
                    m_state.m_enteredEvents.Add(eventId);
                }
                if (m_state.m_firstEventPlayTime == DateTime.MinValue)
                {
                    m_state.m_firstEventPlayTime = HLTime.GetCurrentTime().CurrentTime;
                }
            }

            public void RemoveEnteredEvent(int eventId)
            {
                // Because AddEnteredEvent stores each id only once, removing the first match
                // removes the event entirely.
                m_state.m_enteredEvents.Remove(eventId);
            }

            public long AddInboxItem(InboxManager.InboxItem item)
            {
                // The item's Id is overwritten with the counter, which then moves on by one. With
                // the counter at 7, this item gets 7 and the next one added gets 8.
                item.Id = m_state.m_nextInboxItemId++;
                m_state.m_localInboxItems.Add(item);
                return item.Id;
            }

            public void RemoveInboxItem(long id)
            {
                // Every item with that id is removed; an unknown id removes nothing.
                m_state.m_localInboxItems.RemoveAll(item => item.Id == id);
            }

            public void SetPlayersAge(int age)
            {
                m_state.m_playersAge = age;
            }

            public void SetMusicVolume(float volume)
            {
                m_state.m_musicVolume = volume;
            }

            public void SetSFXVolume(float volume)
            {
                m_state.m_sfxVolume = volume;
            }

            public void SetNotificationsEnabled(bool enabled)
            {
                m_state.m_notificationsEnabled = enabled;
                // Answering either way also records that the player has been asked about
                // notifications.
                m_state.m_notificationsAsked = true;
            }

            public void AddFriendRequest(FriendRequestManager.PendingFriendRequest request)
            {
                m_state.m_friendsRequests.Add(request);
            }

            public void ChangeFriendRequestStatus(string friendCode, FriendRequestManager.RequestStatus status)
            {
                // Each matching request is read, changed and written back into the list. Every
                // request with that friend code is updated, not just the first.
                for (int i = 0; i < m_state.m_friendsRequests.Count; ++i)
                {
                    FriendRequestManager.PendingFriendRequest request = m_state.m_friendsRequests[i];
                    if (request.FriendCode == friendCode)
                    {
                        request.RequestCurrentStatus = status;
                        m_state.m_friendsRequests[i] = request;
                    }
                }
            }

            public void SetAchievementProgress(string achievement, float progress)
            {
                // Indexer assignment adds the key if it is new and overwrites its value otherwise;
                // the same applies to SetStat below.
                m_state.m_achievementProgress[achievement] = progress;
            }

            public void SetStat(string key, long value)
            {
                m_state.m_stats[key] = value;
            }

            public void SetChainAMissionProgress(int progress)
            {
                m_state.m_chainAMissionProgress = progress;
            }

            public void SetChainBMissionProgress(int progress)
            {
                m_state.m_chainBMissionProgress = progress;
            }

            public void IncChainAMissionRuns()
            {
                // Only the run count moves on here; the chain's mission index stays until
                // AdvanceMissionChain is called.
                ++m_state.m_chainAMissionRuns;
            }

            public void IncChainBMissionRuns()
            {
                ++m_state.m_chainBMissionRuns;
            }

            // Moves a chain on to its next mission: its stored progress and run count start again.
            public void AdvanceMissionChain(bool chainA)
            {
                if (chainA)
                {
                    ++m_state.m_chainAMissionIndex;
                    m_state.m_chainAMissionProgress = 0;
                    m_state.m_chainAMissionRuns = 0;
                }
                else
                {
                    ++m_state.m_chainBMissionIndex;
                    m_state.m_chainBMissionProgress = 0;
                    m_state.m_chainBMissionRuns = 0;
                }
            }

            // The tutorial mission the player is on; -1 when the tutorial missions are over.
            public void SetFTUEMission(int index)
            {
                m_state.m_ftueMission = index;
            }
        }
    }
}
