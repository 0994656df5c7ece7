/*
 * A bonus ability giving a whole-number multiplier for one score criteria. While it is locked,
 * Multiplier returns 1 instead of the configured value, which the inspector limits to 1 to 50.
 */
using Lorsalio.Localisation;
using UnityEngine;

namespace SonicDash.Gameplay
{
	public class ComboCountMultiplier : BonusAbilityObject
	{
		[SerializeField]
		[Range(1f, 50f)]
		private int m_multiplier = 2;
		[SerializeField]
		private Scoring.ScoreCriteria m_affectsScoreModifier;
		
		public int Multiplier
		{
			get 
			{
				return (!m_unlocked) ? 1 : m_multiplier;
			}
			private set
			{
				m_multiplier = value;
			}
		}

		public Scoring.ScoreCriteria AffectsScoreModifier
		{
			get
			{
				return m_affectsScoreModifier;
			}
			set
			{
				m_affectsScoreModifier = value;
			}
		}
	}
}
