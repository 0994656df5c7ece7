using UnityEngine;
using System;
using SonicDash;
using SonicDash.FTUE;
using SonicDash.Constants;
using SonicDash.Objects;
using SonicDash.Inventory;
using SonicDash.Player;
using SonicDash.Gameplay;
using Lorsalio.Localisation;

namespace SonicDash.Missions
{
	public class Mission : MonoBehaviour
	{
		public enum SecondaryCriteriaFunction
		{
			NoSecondaryCriteria,
			MustBeEqualToSecondaryCriteria,
			MustBeAtLeastSecondaryCriteria,
		}


		public CharacterDefines.Type m_RequiredCharacter = CharacterDefines.Type.None;
		public int m_NumericalTarget = 0;
		public int m_ID = 0; //Mission identifier
		public bool m_IsFTUEMission = false; // if this is true we will award the player with a FTUE phase completion
		public PowerUp.Type m_PowerUpType = PowerUp.Type.BOOST;
		public bool m_IsDLC = false;
		public bool m_IsChainA = true;

		public bool m_AnyType = false;
		private bool m_Complete = false;
		private bool m_Skipped = false;

		public bool m_endRunOnCompletion = false;

		private bool m_everActivated = false;

		private Reward[] m_rewards;

		private int m_runStageIdx = 0;
		public InboxManager.InboxItem InboxItemRewarded
		{
			get;
			private set;
		}

		[SerializeField]
		private FTUEActionTelemetryEvent m_OnComplete;

		[SerializeField]
		private FTUEActionTelemetryEvent m_OnAward;

		private long m_progress;

		private long m_primaryProgressAtStart;
		private long m_secondaryProgress;
		private long m_secondaryProgressAtStart;
		private string m_description;
		public string m_skipProductID = string.Empty;
        private CharacterDefines.Type m_currentCharacterType;
		private MissionCriteria m_trackingPrimaryCriteria;
		private MissionCriteria m_trackingSecondaryCriteria;

		//Criteria type to monitor, set by the Mission Manager
		[SerializeField]
		private MissionCriteria.CriteriaType m_primaryCriteria;
		[SerializeField]
		private MissionCriteria.CriteriaType m_secondaryCriteria;
		[SerializeField]
		private SecondaryCriteriaFunction m_secondaryFunction;
		//Target to reach
		[SerializeField]
		private int m_secondaryTarget;
		[SerializeField]
		private LanguageStringIdentifier m_descriptionId;

		public bool m_InOneRun = true; // if this is true mission will be restored next run else it will be added to mission chain and return the next time the chain is run
		public int m_skipCostIndex; // if this mission can be skipped this is the index of the power up used

		[BitMask(typeof(FTUEManager.Phase))]
		public FTUEManager.Phase m_completeFTUEPhaseOnCompletion = FTUEManager.Phase.FTUE_Start; // the phase to complete when mission target reached. FTUE_Start for nothing.

		public MissionCriteria.CriteriaType PrimaryCriteria
		{
			get
			{
				return m_primaryCriteria;
			}
		}

		public MissionCriteria.CriteriaType SecondaryCriteria
		{
			get
			{
				return m_secondaryCriteria;
			}
		}

		public SecondaryCriteriaFunction SecondaryFunction
		{
			get
			{
				return m_secondaryFunction;
			}
		}

		public int SecondaryTarget
		{
			get
			{
				return m_secondaryTarget;
			}
		}

		public LanguageStringIdentifier DescriptionId
		{
			get
			{
				return m_descriptionId;
			}
		}
		public string Description
		{
			get
			{
				return m_description;
			}
		}

		[SerializeField]
		private Sprite m_image;
		public Sprite Image
		{
			get
			{
				if (m_image != null)
				{
					return m_image;
				}

				if (m_trackingPrimaryCriteria != null)
				{
					return m_trackingPrimaryCriteria.Image;
				}

				return null;
			}
		}

		public string SkipProductID
		{
			get
			{
				return m_skipProductID;
			}
			set
			{
				m_skipProductID = value;
			}
		}

	
		public bool Complete
		{
			get
			{
				return m_Complete;
			}
		}

		public void GetProgressFromPlayerState()
		{
			if (!m_InOneRun)
			{
				if (m_IsChainA)
				{
					m_progress = PlayerState.Instance.ChainAMissionProgress;
				}
				else
				{
					m_progress = PlayerState.Instance.ChainBMissionProgress;
				}
			}
			else
			{
				m_progress = 0;
			}
		}

		public int GetRunStageIdx()
		{
			return m_runStageIdx;
		}

		private void Awake()
		{
			m_description = GetDescriptionInternal();
		}

		private void Start()
		{
			// add me to the mission manager
			MissionManager.Instance.Add(this);
		}

		private void Update()
		{
			if(!m_Complete)
			{
				bool complete = false;

				long progress = CalculateProgress();

				if(progress >= m_NumericalTarget)
				{
					complete = true;
				}

				if(complete)
				{
					m_Complete = true;

					m_runStageIdx = (int)PlayerStats.Instance.GetStat(PlayerStats.Stat.Stages_Run);
					MissionManager.Instance.Completed(this);

					PlayerStats.Instance.IncreaseStatBy(PlayerStats.GenericStat.MissionsCompleted, 1);

					HLEventDispatch.GenerateEvent("OnMissionCompleted", this);

					if (m_OnComplete != null)
					{
						m_OnComplete.TriggerFTUEActionTelemetryEvent();
					}

					if (m_endRunOnCompletion)
					{
						using (PlayerStateWriter psw = new PlayerStateWriter("Mission Run End"))
						{
							HLEventDispatch.GenerateEvent("EndRunning", psw, "EndedByMission");
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets the description using the internal left and right criteria
		/// </summary>
		/// <returns>The description internal.</returns>
		private string GetDescriptionInternal()
		{
			// Based on the trigger criteria, return the appropriate description string
			// Also localise the string

			if (HLLanguage.Strings != null)
			{
				string resultDescription = null;

				if (m_descriptionId != LanguageStringIdentifier.SERVER_INVALID_VALUE)
				{
					// just using one part of the mission
					resultDescription = HLLanguage.Strings.GetString(m_descriptionId);
				}
				else if(m_trackingPrimaryCriteria != null)
				{
					resultDescription = m_trackingPrimaryCriteria.InfoText;
				}

				if (resultDescription != null)
				{
					return string.Format(resultDescription, m_NumericalTarget, m_secondaryTarget);
				}
			}

			// otherwise no localised string found so just return null
			return null;
		}

		public void StartMission()
		{
			// activate the game object
			gameObject.SetActive(true);

			// cache the rewards on mission start
			m_rewards = gameObject.GetComponents<Reward>();
			
			GetProgressFromPlayerState();

			m_trackingPrimaryCriteria = MissionManager.Instance.FindMissionCriteriaByType(m_primaryCriteria);
			if (!m_everActivated && m_trackingPrimaryCriteria != null && !m_trackingPrimaryCriteria.IsPeakCriteria())
			{
				m_primaryProgressAtStart = m_trackingPrimaryCriteria.GetStartingProgress();
			}
			else
			{
				m_primaryProgressAtStart = 0;
			}
			
			if(m_secondaryFunction != SecondaryCriteriaFunction.NoSecondaryCriteria)
			{
				m_trackingSecondaryCriteria = MissionManager.Instance.FindMissionCriteriaByType(m_secondaryCriteria);
				if (!m_everActivated && m_trackingSecondaryCriteria != null && !m_trackingSecondaryCriteria.IsPeakCriteria())
				{
					m_secondaryProgressAtStart = m_trackingSecondaryCriteria.GetStartingProgress();
				}
				else
				{
					m_secondaryProgressAtStart = 0;
				}
			}
			else
			{
				m_trackingSecondaryCriteria = null;
				m_secondaryProgressAtStart = 0;
			}
			m_everActivated = true;			

			m_Complete = false;

			if (m_RequiredCharacter != CharacterDefines.Type.None)
			{
				HLEventDispatch.RegisterInterest("TeamSwapCharacterSelected", this);
			}
			m_currentCharacterType = Team.Instance.CurrentCharacterType;
		}

		public void Reset()
		{
			m_Complete = false;
			m_Skipped = false;
			m_progress = 0;
			m_secondaryProgress = 0;
			m_primaryProgressAtStart = 0;
			m_secondaryProgressAtStart = 0;
		}

		public void EndRun()
		{
			if (m_InOneRun)
			{
				m_progress = 0;
				m_secondaryProgress = 0;
			}
			else
			{
				if (m_trackingPrimaryCriteria != null)
				{
					m_progress = CalculateProgress();
				}
			}
			m_currentCharacterType = CharacterDefines.Type.None;
			gameObject.SetActive(false);
		}

		public void SetComplete(bool skipped)
		{
			m_Complete = true;
			m_Skipped = skipped;

			if (m_OnComplete != null)
			{
				m_OnComplete.TriggerFTUEActionTelemetryEvent();
			}

			if (skipped)
			{
				PlayerStats.Instance.IncreaseStatBy(PlayerStats.GenericStat.MissionSkipped, 1);
			}
		}

		public bool IsComplete()
		{
			return m_Complete;
		}
		
		public bool IsSkipped()
		{
			return m_Skipped;
		}

		public void AwardReward(PlayerStateWriter writer)
		{
			if(m_rewards == null)
			{
				//Cache the mission rewards the player should get.
				m_rewards = gameObject.GetComponents<Reward>();
			}

			for(int i = 0; i < m_rewards.Length; ++i)
			{
				// save the last inbox item created for this mission
				InboxItemRewarded = InboxManager.Instance.AddItem(LanguageStringIdentifier.INBOX_DEFAULT_TITLE, 
					                       Description, m_rewards[i].ProductID, m_rewards[i].RewardInteger, writer);
			}
		}

		// all completed FTUE missions goto completed phase, not skipped ones
		public void Award(PlayerStateWriter writer)
		{
			AwardReward(writer);

            if (m_OnAward != null)
            {
                m_OnAward.TriggerFTUEActionTelemetryEvent();
            }

            if (!m_Skipped && m_Complete && m_IsFTUEMission)
			{
				// complete the phase of the ftue chain this mission represents
				MonoSingleton<FTUEManager>.Instance.CompletePhaseImmediately(m_completeFTUEPhaseOnCompletion, writer);
			}
		}

		public float CalculateProgressFactor()
		{
			float progress = CalculateProgress();
			float getFloat = m_NumericalTarget;

			if(getFloat > 0.0f)
			{
				return progress/getFloat;
			}

			//Otherwise return 0.
			return 0;
		}

		public void StoreProgress(PlayerStateWriter writer)
		{
			long progress = CalculateProgress();

			if(m_IsChainA)
			{
				writer.PlayerState.SetChainAMissionProgress((int)progress);
				writer.PlayerState.IncChainAMissionRuns();
			}
			else
			{
				writer.PlayerState.SetChainBMissionProgress((int)progress);
				writer.PlayerState.IncChainBMissionRuns();
			}
		}

		private long CalculateProgress()
		{
			//Cant be lower than 0.
			long progress = m_progress;

			if (m_Complete || m_Skipped)
			{
				progress = m_NumericalTarget;
			}
			else if (!gameObject.activeSelf)
			{
				// will return the last calulated progress
				progress = m_progress;
			}
			else if (HasValidCharacter() && m_trackingPrimaryCriteria != null)
			{

				if (m_trackingPrimaryCriteria.IsPeakCriteria())
				{
					progress = Math.Max(m_progress, m_trackingPrimaryCriteria.GetProgress());
					m_progress = progress;
				}
				else
				{
					progress = m_trackingPrimaryCriteria.GetProgress() - m_primaryProgressAtStart + m_progress;
				}

				long secondaryProgress = 0;
				if (m_trackingSecondaryCriteria != null)
				{
					if (m_trackingSecondaryCriteria.IsPeakCriteria())
					{
						secondaryProgress = Math.Max(m_secondaryProgress, m_trackingSecondaryCriteria.GetProgress());
						m_secondaryProgress = secondaryProgress;
					}
					else
					{
						secondaryProgress = m_trackingSecondaryCriteria.GetProgress() - m_secondaryProgressAtStart + m_secondaryProgress;
					}
				
					bool secondaryCriteriaMet = true;
					switch (m_secondaryFunction)
					{
						case SecondaryCriteriaFunction.MustBeEqualToSecondaryCriteria:
							secondaryCriteriaMet = (secondaryProgress == m_secondaryTarget);
							break;
						case SecondaryCriteriaFunction.MustBeAtLeastSecondaryCriteria:
							secondaryCriteriaMet = (secondaryProgress >= m_secondaryTarget);
							break;
					}

					if (!secondaryCriteriaMet)
					{
						if (m_trackingPrimaryCriteria.IsPeakCriteria())
						{
							m_primaryProgressAtStart = 0;
						}
						else
						{
							m_primaryProgressAtStart = m_trackingPrimaryCriteria.GetProgress();
						}
						if (m_trackingSecondaryCriteria.IsPeakCriteria())
						{
							m_secondaryProgressAtStart = 0;
						}
						else
						{
							m_secondaryProgressAtStart = m_trackingSecondaryCriteria.GetProgress();
						}
						progress = 0;
						m_secondaryProgress = 0;
						m_progress = 0;
					}
				}
			}

			return progress > 0 ? progress : 0;
		}

		public void PowerUpConsumed(PowerUp.Type t)
		{
			if (gameObject.activeInHierarchy && HasValidCharacter())
			{
				if (m_AnyType || t == m_PowerUpType)
				{
					m_progress += 1;
				}
			}
		}

		void Event_TeamSwapCharacterSelected()
		{
			if (m_RequiredCharacter != CharacterDefines.Type.None)
			{
				if (m_currentCharacterType == m_RequiredCharacter)
				{
					if (m_trackingPrimaryCriteria != null)
					{
						if (m_trackingPrimaryCriteria.IsPeakCriteria())
						{
							m_progress = Math.Max(m_trackingPrimaryCriteria.GetProgress(), m_progress);
						}
						else
						{
							m_progress += m_trackingPrimaryCriteria.GetProgress() - m_primaryProgressAtStart;
						}
					}
					if (m_trackingSecondaryCriteria != null)
					{
						if (m_trackingSecondaryCriteria.IsPeakCriteria())
						{
							m_secondaryProgress = Math.Max(m_trackingSecondaryCriteria.GetProgress(), m_secondaryProgress);
						}
						else
						{
							m_secondaryProgress += m_trackingSecondaryCriteria.GetProgress() - m_secondaryProgressAtStart;
						}
					}
				}
				m_currentCharacterType = Team.Instance.CurrentCharacterType;
				if (m_currentCharacterType == m_RequiredCharacter)
				{
					if (m_trackingPrimaryCriteria != null)
					{
						if (m_trackingPrimaryCriteria.IsPeakCriteria())
						{
							m_primaryProgressAtStart = 0;
						}
						else
						{
							m_primaryProgressAtStart = m_trackingPrimaryCriteria.GetProgress();
						}
					}
					if (m_trackingSecondaryCriteria != null)
					{
						if (m_trackingSecondaryCriteria.IsPeakCriteria())
						{
							m_secondaryProgressAtStart = 0;
						}
						else
						{
							m_secondaryProgressAtStart = m_trackingSecondaryCriteria.GetProgress();
						}
					}
				}
            }
		}

		private bool HasValidCharacter()
		{
			return (m_RequiredCharacter == CharacterDefines.Type.None || m_RequiredCharacter == m_currentCharacterType);
		}

		public long Progress
		{
			get { return m_progress; }
		}

		public int SkipCostIndex
		{
			get { return m_skipCostIndex; }
			set { m_skipCostIndex = value; }
		}
	}

	[System.Serializable]
	public class MissionCriteria : IComparable<MissionCriteria>
	{
		public enum CriteriaType
		{
			CriteriaDistance,
			CriteriaCollectRings,
			CriteriaBankRings,
			CriteriaScore,
			CriteriaDestroyEnemy,
			CriteriaDestroyBee,
			CriteriaDestroyCrab,
			CriteriaDestroyMotoBug,
			CriteriaUseDash,
			CriteriaDashDistance,
			CriteriaUseRevive,
			CriteriaChangeLanes,
			CriteriaSwapCharacters,
			CriteriaUseSprite,
			CriteriaUseConsumableSprite,
			CriteriaUseDurableSprite,
			CriteriaJump,
			CriteriaJumpObstacle,
			CriteriaJumpEnemy,
			CriteriaRoll,
			CriteriaRollDistance,
			CriteriaDropRings,
			CriteriaUsedSpring,
			CriteriaCollectOrbs,
			CriteriaUsedPowerup,
			CriteriaUsedDashpad,
			CriteriaEnteredHoop,
			CriteriaComboLength,
			CriteriaUseEnerbeam,
			CriteriaEnerbeamDistance,
			CriteriaRailDistance,
			CriteriaNearMiss,
			CriteriaSmashObjectsDuringDash,
			CriteriaUseMagnet,
			CriteriaUseX2Multiplier,
			CriteriaUseShield,
			CriteriaCollectRingsWithMagnet,
			CriteriaAvoidDamageDistance,
			CriteriaUseEvolvedSprite,
			CriteriaAccumulateCombo,
			CriteriaDestroyMines,
            CriteriaCharacterLevel,
            CriteriaHitEggman
		}
		
		[SerializeField]
		private string m_key;
		
		[SerializeField]
		private Sprite m_image;		

		[SerializeField]
		private LanguageStringIdentifier m_infoText;

		[SerializeField]
		private LanguageStringIdentifier m_goalText;

		[SerializeField]
		private CriteriaType m_type;

		[SerializeField]
		private PlayerStats.Stat m_playerStat = PlayerStats.Stat.DistanceRun_Run;

		[SerializeField]
		private bool m_usePlayerStat = true;

		public MissionCriteria(string keyValue)
		{
			m_key = keyValue;
		}

		public string Key
		{
			get
			{
				return m_key;
			}
			set
			{
				m_key = value;
			}
		}

		public string InfoText
		{
			get
			{
				return HLLanguage.Strings != null ? HLLanguage.Strings.GetString(m_infoText) : null;
			}
		}

		public string GoalText
		{
			get
			{
				return HLLanguage.Strings != null ? HLLanguage.Strings.GetString(m_goalText) : null;
			}
		}

		public Sprite Image
		{
			get
			{
				return m_image;
			}
			set
			{
				m_image = value;
			}
		}
		
		public LanguageStringIdentifier InfoStringId
		{
			get
			{
				return m_infoText;
			}
			set
			{
				m_infoText = value;
			}
		}
		
		public LanguageStringIdentifier GoalStringId
		{
			get
			{
				return m_goalText;
			}
			set
			{
				m_goalText = value;
			}
		}

		public CriteriaType Type
		{
			get
			{
				return m_type;
			}
			set
			{
				m_type = value;
			}
		}

		public PlayerStats.Stat PlayerStat
		{
			get
			{
				return m_playerStat;
			}
			set
			{
				m_playerStat = value;
			}
		}

		public bool UsePlayerStat
		{
			get
			{
				return m_usePlayerStat;
			}
			set
			{
				m_usePlayerStat = value;
			}
		}
		
		#region IComparable Methods
		public int CompareTo(MissionCriteria compare)
		{
			return m_key.CompareTo(compare.m_key);
		}
		#endregion

		/// <summary>
		/// Gets the progress since the server handshake (not the start of the mission!)
		/// </summary>
		/// <returns>The current progress value</returns>
		public long GetProgress()
		{
			if (m_usePlayerStat)
			{
				return PlayerStats.Instance.GetStat(m_playerStat);
			}

			// Otherwise work out the progress manually, based on type.
			switch (m_type) {
				case CriteriaType.CriteriaScore:
					return Scoring.Instance.GetTotalScore();
				case CriteriaType.CriteriaComboLength:
					return Gameplay.Combo.Instance.MaxComboAmountThisRun;
                case CriteriaType.CriteriaCharacterLevel:
                    if (PlayerState.Instance != null
                        && Team.Instance != null
                        && Team.Instance.CurrentCharacter != null )
                    {
                        var characterType = Team.Instance.CurrentCharacter.GetCharacterType();
                        var characterState = PlayerState.Instance.GetCharacterState(characterType);
                        return characterState.UpgradableLevel + 1;
                    }
                    else
                    {
                        return 0;
                    }
			}

			// Otherwise just return zero
			return 0;
		}

		/// <summary>
		/// Gets the progress to measure from when the mission starts
		/// </summary>
		/// <returns>The starting progress value</returns>
		public long GetStartingProgress()
		{
			// Otherwise work out the progress manually, based on type.
			switch(m_type)
			{
			case CriteriaType.CriteriaScore:
				return 0;
			case CriteriaType.CriteriaComboLength:
				return 0;
            case CriteriaType.CriteriaCharacterLevel:
                return 0;
            }

			return GetProgress();
		}

		public bool IsPeakCriteria()
		{
			switch (m_type)
			{
				case CriteriaType.CriteriaComboLength:
					return true;
			}
			return false;
		}
	}
}
