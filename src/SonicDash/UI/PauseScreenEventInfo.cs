/*
 * Fills a pause-screen event panel from EventsController's last active event each time the
 * component is enabled. Title and time status go to optional label objects; a ranking event
 * activates the ranking container with three neighbouring leaderboard rows and a next-reward row,
 * while any other event activates the progress container with its prize boxes. Every serialized
 * reference is null-checked, so unassigned parts are skipped, and the properties only get and set
 * fields.
 */
namespace SonicDash.UI
{
	using System;
	using Boomlagoon.JSON;
	using SonicDash;
	using SonicDash.UI.Content;
	using SonicDash.Events;
	using UnityEngine;
	using UnityEngine.UI;
	using Event = SonicDash.Events.Event;

	public class PauseScreenEventInfo : MonoBehaviour 
	{

		[SerializeField]
		private	GameObject	m_label;
		[SerializeField]
		private	GameObject	m_timeLeft;
		[SerializeField]
		private	GameObject	m_scrollPanel = null;
		[SerializeField]
		private	GameObject	m_progress;
		[SerializeField]
		private	GameObject	m_ranking;
		[SerializeField]
		private	GameObject	m_currentProgressPrizeBox;
		[SerializeField]
		private	GameObject	m_nextProgressPrizeBox;
		[SerializeField]
		private	GameObject	m_nextRewardPlayerRankingEntry;
		[SerializeField]
		private	GameObject	m_playerAboveRankingEntry;  
		[SerializeField]
		private	GameObject	m_playerRankingEntry;
		[SerializeField]
		private	GameObject	m_playerBelowRankingEntry;
		[SerializeField]
		private	GameObject	m_promotionDivider;
		[SerializeField]
		private Text		m_rankingInfoText;
		[SerializeField]
		private float m_awardGap = 32.0f;


		public GameObject Progress
		{
			get { return m_progress; }
			set { m_progress = value; }
		}

		public GameObject Ranking
		{
			get { return m_ranking; }
			set { m_ranking = value; }
		}

		public GameObject ScrollPanel
		{
			get { return m_scrollPanel; }
			set { m_scrollPanel = value; }
		}

		public float AwardGap
		{
			get { return m_awardGap; }
			set { m_awardGap = value; }
		}

		public GameObject Label
		{
			get { return m_label; }
			set { m_label = value; }
		}

		public GameObject TimeLeft
		{
			get { return m_timeLeft; }
			set { m_timeLeft = value; }
		}

		public void OnEnable()
		{	
			// Without a last active event nothing changes, so the containers keep their previous
			// active state.
			Event eventInfo = MonoSingleton<EventsController>.Instance.LastActiveEvent;
			if(eventInfo != null) 
			{
				if(m_label != null)
				{
					EventInfo.SetText(m_label, eventInfo.Title);
				}

				if(m_timeLeft != null)
				{
					EventInfo.SetText(m_timeLeft, eventInfo.TimeStatus());
				}

				if( eventInfo.EventClassification == EventDefinition.Classification.Ranking )
				{
					if(m_ranking != null)
					{
						m_ranking.SetActive(true);

						DoRankingEventContainer(eventInfo, false);

                        if( m_rankingInfoText != null )
                        {   
                            m_rankingInfoText.text = eventInfo.Info;
                        }

					}

					if(m_progress != null)
					{
						m_progress.SetActive(false);
					}
				}
				else
				{
					if(m_progress != null)
					{
						m_progress.SetActive(true);

						SetupProgressPrizeBoxes(eventInfo);

						EventProgress progress = m_progress.GetComponent<EventProgress>();
						
						if(progress != null)
						{
							progress.Refresh();
						}
					}
					
					if(m_ranking != null)
					{
						m_ranking.SetActive(false);
					}
				}

			}


		}
		
		/// <summary>
		/// Puts the first unawarded progress reward in the next box and the reward before it in the
		/// current box. With three rewards, 0 and 1 awarded, the loop stops at curr 2, the next box
		/// shows prize 2, then curr drops to 1 for the current box; with none awarded curr ends at
		/// -1, hiding the current box.
		/// </summary>
		private void SetupProgressPrizeBoxes(Event theEvent)
		{
			int curr = -1;
			
			if (m_nextProgressPrizeBox != null)
			{
				EventPrizebox prizebox = m_nextProgressPrizeBox.GetComponent<EventPrizebox>();
				if (prizebox != null)
				{
					for (curr = 0; curr < theEvent.GetNumProgressRewards(); curr++)
					{
						if (theEvent.IsProgressRewardAwarded(curr) == false)
						{
							prizebox.SetPrize(curr);
							m_nextProgressPrizeBox.SetActive(true);
							break;
						}
					}
					// If all rewards are awarded curr equals the count, hiding the next box while
					// the current box shows the last reward; with no rewards both end hidden.
					if (curr >= theEvent.GetNumProgressRewards())
					{
						m_nextProgressPrizeBox.SetActive(false);
					}
				}
			}
			
			// curr is still -1 here when the next box or its EventPrizebox is missing, so the
			// current box is hidden.
			curr--;
			
			if (m_currentProgressPrizeBox != null)
			{
				if (curr >= 0)
				{
					m_currentProgressPrizeBox.SetActive(true);
					EventPrizebox prizebox = m_currentProgressPrizeBox.GetComponent<EventPrizebox>();
					if (prizebox != null)
					{
						prizebox.SetPrize(curr);
					}
				}
				else
				{
					m_currentProgressPrizeBox.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Chooses the entry indices and displayed ranks for the above, player and below rows, then
		/// sets up the next-reward row; local ranks are 1-based, entry indices 0-based.
		/// </summary>
		private void DoRankingEventContainer(Event theEvent, bool refresh)
		{
			int playerLocalRank, numEntries;
			theEvent.LocalPlayerRanking(out playerLocalRank, out numEntries);

			// The estimate stays 0 while the listed entry is current; it is computed only when the
			// player is unlisted (rank 0 or less) or live progress beats the score at their listed
			// index, e.g. listed 4th with 100 but now at 150.
			int	playerEstimatedRank = 0;
			if(playerLocalRank > 0)
			{
				long currentProgress = theEvent.Progress;
				long lastEntryProgress = theEvent.GetUserScore(playerLocalRank - 1);
				if(currentProgress > lastEntryProgress)
				{
					playerEstimatedRank = theEvent.EstimateRank(theEvent.Progress);
				}
			}
			else
			{
				playerEstimatedRank = theEvent.EstimateRank(theEvent.Progress);
			}
			
			// offset names the player's row: 1 top, 2 middle, 3 bottom. The rows take consecutive
			// indices from indexAbove, so local rank 5 of 20 gives 3, 4, 5 with the player, index
			// 4, in the middle.
			int offset = 2;
			
			int indexAbove = playerLocalRank - 2;
			
			// The bottom-of-list test comes before the rank 0 test, so rank 0 only gets its own
			// layout when numEntries is 2 or more. Rank 10 of 10 gives indices 7, 8, 9 with the
			// player last.
			if(playerLocalRank == 1)
			{
				indexAbove = playerLocalRank - 1;
				offset = 1;
			}
			else if(playerLocalRank >= numEntries -1)
			{
				indexAbove = playerLocalRank - 3;
				offset = 3;
			}
			else if(playerLocalRank == 0)
			{
				indexAbove = 0;
				offset = -1;
			}
			
			int indexRel = indexAbove + 1;
			int indexBelow = indexRel + 1;
			
			// An estimate overrides that layout; the row given index -1 carries the estimated
			// rank, and the other rows show neighbouring entries with shifted ranks.
			if(playerEstimatedRank > 0)
			{
				if(playerEstimatedRank == 1)
				{
					offset = 1;
					indexAbove = -1;
					indexRel = 0;
					//playerEstimatedRank = index 0, JSON -1 : So we now cap the indexRel at 0
					if(playerLocalRank == (indexRel +1))
					{
						indexRel++;
					}
					indexBelow = indexRel + 1;
					if(playerLocalRank == (indexBelow +1))
					{
						indexRel++;
					}
				}
				else if(playerEstimatedRank >= numEntries)
				{
					// Estimate 60 with 50 entries: indices 48 and 49 show as ranks 58 and 59, and
					// the bottom row takes the player at 60.
					offset = 3;
					indexAbove = numEntries-2;
					indexRel = numEntries-1;
					indexBelow = -1;//make it not render
				}
				else
				{
					// Estimate 5: the above row shows index 3 as rank 4, the player row rank 5,
					// and the below row index 4 as rank 6.
					offset = 2;
					indexAbove = playerEstimatedRank - 2;
					indexRel = -1;
					indexBelow = playerEstimatedRank - 1;
					if(playerLocalRank == (indexBelow +1))
					{
						indexRel++;
					}
				}
			}
			
			// A row shows when its index is below numEntries and either non-negative or in the row
			// named by offset; otherwise it is deactivated.
			if(m_playerAboveRankingEntry != null)
			{
				if(indexAbove < numEntries && (indexAbove >= 0 || offset == 1)) 
				{
					m_playerAboveRankingEntry.SetActive(true);
					RankingEventEntryPicker playerAbove = m_playerAboveRankingEntry.GetComponent<RankingEventEntryPicker>();
					if(playerAbove != null)
					{
						if(playerEstimatedRank > 0)
						{
							if(offset == 1)
							{
								playerAbove.FakeEntry(theEvent, 1, indexAbove);
							}
							else if(offset == 3)
							{
								playerAbove.FakeEntry(theEvent, playerEstimatedRank-2, indexAbove);
							}
							else
							{
								playerAbove.FakeEntry(theEvent, playerEstimatedRank-1, indexAbove);
							}
						}
						else
						{
							playerAbove.setup(theEvent, indexAbove);
						}
					}
				}
				else
				{
					m_playerAboveRankingEntry.SetActive(false);
				}
			}
			
			if(m_playerRankingEntry != null)
			{
				if(indexRel < numEntries && (indexRel >= 0 || offset == 2)) 
				{
					m_playerRankingEntry.SetActive(true);
					RankingEventEntryPicker player = m_playerRankingEntry.GetComponent<RankingEventEntryPicker>();
					if(player != null)
					{
						if(playerEstimatedRank > 0)
						{
							if(offset == 2)
							{
								player.FakeEntry(theEvent, playerEstimatedRank, indexRel);
							}
							else if (offset == 1)
							{
								player.FakeEntry(theEvent, playerEstimatedRank+1, indexRel);
							}
							else
							{
								player.FakeEntry(theEvent, playerEstimatedRank-1, indexRel);
							}
						}
						else
						{
							player.setup(theEvent, indexRel);
						}
					}
				}
				else
				{
					m_playerRankingEntry.SetActive(false);
				}
			}
			if(m_playerBelowRankingEntry != null)
			{
				if(indexBelow < numEntries && (indexBelow >= 0 || offset == 3)) 
				{
					m_playerBelowRankingEntry.SetActive(true);
					RankingEventEntryPicker playerBelow = m_playerBelowRankingEntry.GetComponent<RankingEventEntryPicker>();
					if(playerBelow != null)
					{
						if(playerEstimatedRank > 0)
						{
							if(offset == 3)
							{
								playerBelow.FakeEntry(theEvent, playerEstimatedRank, indexBelow);
							}
							else
							{
								playerBelow.FakeEntry(theEvent, playerEstimatedRank+1, indexBelow);
							}
						}
						else
						{
							playerBelow.setup(theEvent, indexBelow);
						}
					}
				}
				else
				{
					m_playerBelowRankingEntry.SetActive(false);
				}
			}
			
			// Uses the estimate when there is one, else the listed rank; ranks 0, 1 and 2 hide
			// this row and the promotion divider.
			int indexOfNextReward = playerEstimatedRank > 0 ? playerEstimatedRank : playerLocalRank;
			
			if(indexOfNextReward > 2)
			{
				if(m_nextRewardPlayerRankingEntry != null)
				{
					m_nextRewardPlayerRankingEntry.SetActive(true);

					RankingEventEntryPicker player = m_nextRewardPlayerRankingEntry.GetComponent<RankingEventEntryPicker>();
					if(player != null)
					{
						//we actually need the reward above this entry
						int prevIdx = theEvent.CalcRewardIndexFromRank(indexOfNextReward-1);
						// Threshold - 1 is used as an entry index, so a threshold of 5 sets up
						// index 4; a prevIdx of 0 or less shows index 0.
						if(prevIdx > 0)
						{
							EventReward reward = theEvent.GetRankingReward(prevIdx-1);
							
							int prevPos = reward.Threshold-1;
							
							player.setup(theEvent, prevPos);
						}
						else
						{
							player.setup(theEvent, 0);
						}
					}
					
				}

				if(m_promotionDivider != null)
				{
					m_promotionDivider.SetActive(true);
				}
			}
			else
			{
				if(m_nextRewardPlayerRankingEntry != null)
				{
					m_nextRewardPlayerRankingEntry.SetActive(false);
				}

				if(m_promotionDivider != null)
				{
					m_promotionDivider.SetActive(false);
				}
			}


		}

	}
}
