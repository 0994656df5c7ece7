/*
 * Counts a run's score combo by listening to Scoring. Each score whose criteria is marked in
 * m_isComboCriteria adds a combo step, awards a combo score, refills a countdown and may raise the
 * combo level. Update runs the countdown and breaks the combo when it reaches zero. Bank-ring and
 * team-swap events and the pause and resume calls stop and restart it, and the events let
 * listeners follow starts, increases, level rises and ends.
 */
using System;
using System.Collections;
using AlleLor;
using SonicDash;
using SonicDash.Sprites;
using SonicDash.SpriteBehaviour;
using UnityEngine;
using SonicDash.Utils;
using SonicDash.Inventory;

namespace SonicDash.Gameplay
{
	public class Combo : MonoSingleton<Combo>
	{
		private int m_totalComboCount;

		private int m_currentLevelComboCount;

		private int m_currentLevel;

		private float m_currentComboTime;

		private float m_maxComboTime;

		private int m_maxComboAmountThisRun;

		private bool m_timerIsPaused;

		private bool m_pendingComboStart;

		private Scoring.ScoreCriteria m_pendingCriteria = Scoring.ScoreCriteria.Combo;

		private float m_pendingScore;

		[SerializeField]
		private float m_comboLostBaseTime = 1f;

		[SerializeField]
		private int m_baseComboScore = 20;

		[SerializeField]
		private int m_additionalComboScore = 5;

		[SerializeField]
		private int m_numCombosPerLevel = 5;

		/// <summary>
		/// Indexed by the criteria's integer value, so it needs one entry per ScoreCriteria member.
		/// </summary>
		[SerializeField]
		private bool[] m_isComboCriteria = new bool[EnumUtilities.GetCount<Scoring.ScoreCriteria>()];

		[SerializeField]
		private float m_protectionReviveTimer = 4f;

		[SerializeField]
		private float m_tunnelResumeTimer = 3f;

		public event Action<Scoring.ScoreCriteria, int> OnComboStart = delegate { };
		
		public event Action<Scoring.ScoreCriteria, int> OnComboIncrease = delegate { };
		
		public event Action<int> OnComboLevelIncrease = delegate { };
		
		public event Action OnComboEnd = delegate { };

		public float ComboTimer
		{
			get
			{
				return m_currentComboTime;
			}
		}

		public float MaxComboTimer
		{
			get
			{
				return m_maxComboTime;
			}
		}

		public int ComboCount
		{
			get
			{
				return m_totalComboCount;
			}
		}

		public int ComboLevel
		{
			get
			{
				return m_currentLevel;
			}
		}

		public int MaxComboAmountThisRun
		{
			get
			{
				return m_maxComboAmountThisRun;
			}
		}

		public void BreakCombo()
		{
			OnComboEnd();
			m_totalComboCount = 0;
			m_currentLevelComboCount = 0;
			m_currentLevel = 0;
			m_currentComboTime = 0f;
			m_maxComboTime = 0f;
			m_pendingComboStart = false;
		}

		public void PauseTimer()
		{
			// Cancels any pending resume so the timer stays paused.
			StopAllCoroutines();
			m_timerIsPaused = true;
		}

		/// <summary>
		/// Acts only when paused: the countdown is refilled to its last full length, and counting
		/// resumes after m_protectionReviveTimer seconds.
		/// </summary>
		public void ResumeTimer(float timer)
		{
			if (m_timerIsPaused)
			{
				StartCoroutine(ResumeTimerAfterPause(m_protectionReviveTimer, true));
			}
		}

		public void ScoreAddedHandler(Scoring.ScoreCriteria criteria, float quantity, int scoreDelta)
		{
			// Combo score itself is ignored, so it never counts as a step.
			if (criteria == Scoring.ScoreCriteria.Combo || !m_isComboCriteria[(int) criteria])
			{
				return;
			}
			// Combo score grows with level: with the defaults 20 and 5, level 2 gives 20 + 2 × 5 =
			// 30.
			float comboScore = m_baseComboScore + m_currentLevel * m_additionalComboScore;
			float extraDuration = 0f;
			SpriteInstance spriteInstance;
			ComboWindowBehaviour equippedBehaviour = MonoSingleton<SpriteInventory>.Instance.GetEquippedBehaviour<ComboWindowBehaviour>(out spriteInstance);
			if (equippedBehaviour != null)
			{
				extraDuration += equippedBehaviour.GetExtraDuration(spriteInstance, false);
			}
			// Each step refills the countdown to the base time plus any extra duration from an
			// equipped combo-window sprite.
			m_currentComboTime = m_comboLostBaseTime + extraDuration;
			m_maxComboTime = m_currentComboTime;
			comboScore = MonoSingleton<Scoring>.Instance.AddSpecificScoreBeforeMultipliers(Scoring.ScoreCriteria.Combo, 1f, comboScore);
			// The first step defers OnComboStart to the next Update; later steps report the
			// increase at once.
			if (m_totalComboCount == 0)
			{
				m_pendingComboStart = true;
				m_pendingCriteria = criteria;
				m_pendingScore = comboScore;
			}
			else
			{
				OnComboIncrease(criteria, (int)comboScore);
			}
			m_totalComboCount++;
			m_currentLevelComboCount++;
			MonoSingleton<PlayerStats>.Instance.IncreaseStatBy(PlayerStats.GenericStat.ComboAccumulation, 1L);
			if (m_totalComboCount > m_maxComboAmountThisRun)
			{
				m_maxComboAmountThisRun = m_totalComboCount;
			}
			// With 5 combos per level, steps 5, 10 and 15 raise the level to 1, 2 and 3.
			if (m_currentLevelComboCount >= m_numCombosPerLevel)
			{
				m_currentLevel++;
				OnComboLevelIncrease(m_currentLevel);
				m_currentLevelComboCount = 0;
			}
		}

		protected override void Awake()
		{
			base.Awake();
			m_timerIsPaused = false;
			StartCoroutine(DoAwake());
			HLEventDispatch.RegisterInterest("ResetRunning", this);
			HLEventDispatch.RegisterInterest("StartBankRings", this);
			HLEventDispatch.RegisterInterest("EndTeamSwap", this);
		}

		private void Update()
		{
			if (!m_timerIsPaused)
			{
				m_currentComboTime -= Time.deltaTime;
				// The deferred start is reported here, and that frame skips the break check.
				if (m_pendingComboStart)
				{
					OnComboStart(m_pendingCriteria, (int)m_pendingScore);
					m_pendingComboStart = false;
				}
				else if (m_currentComboTime <= 0f && m_totalComboCount > 0)
				{
					BreakCombo();
				}
			}
		}

		private void OnDestroy()
		{
			MonoSingleton<Scoring>.Instance.OnScoreAdded -= ScoreAddedHandler;
			HLEventDispatch.UnregisterAllInterests(this);
		}

		private IEnumerator DoAwake()
		{
			// Subscribing waits until the Scoring instance exists.
			yield return StartCoroutine(MonoSingleton<Scoring>.WaitOnInstance());
			MonoSingleton<Scoring>.Instance.OnScoreAdded += ScoreAddedHandler;
		}

		private void Event_ResetRunning()
		{
			// Clears the run's maximum and the combo, unpauses the timer and tells listeners the combo ended.
			m_maxComboAmountThisRun = 0;
			m_timerIsPaused = false;
			BreakCombo();
		}

		private void Event_StartBankRings()
		{
			StopAllCoroutines();
			m_timerIsPaused = true;
		}

		private void Event_EndTeamSwap()
		{
			// Resumes after m_tunnelResumeTimer seconds without refilling the countdown.
			StartCoroutine(ResumeTimerAfterPause(m_tunnelResumeTimer, false));
		}

		private IEnumerator ResumeTimerAfterPause(float seconds, bool refillCombo)
		{
			if (refillCombo)
			{
				m_currentComboTime = m_maxComboTime;
			}
			yield return new WaitForSeconds(seconds);
			m_timerIsPaused = false;
		}
	}
}
