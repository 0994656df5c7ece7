/*
 * Describes one character's upgradeable score multiplier: which criteria and character it applies
 * to, whether it only counts during a dash, and a table of values indexed by upgrade level. The
 * level is read live from PlayerState on each lookup, and UpdateStrings fills the display names
 * from localisation string IDs.
 */
using System;
using Lorsalio.Localisation;
using SonicDash.Constants;
using static SonicDash.Gameplay.Scoring;
using UnityEngine;

namespace SonicDash.Gameplay
{
	public class ScoreMultiplier : MonoBehaviour
	{
		[SerializeField]
		private CharacterDefines.Type m_affectsCharacterType;

		[SerializeField]
		private ScoreCriteria m_affectsScoreModifier;

		[SerializeField]
		private bool m_onlyActiveDuringDash;

		/// <summary>
		/// One entry per upgrade level, where level 0 reads the first entry.
		/// </summary>
		[SerializeField]
		private float[] m_multiplierValues = new float[]
		{
			1f
		};

		public string m_abilityNameStringID = string.Empty;

		public string m_abilityNameShortStringID = string.Empty;

		[SerializeField]
		private string m_abilityMultiplierStringID = string.Empty;

		/// <summary>
		/// Filled by UpdateStrings; until then it holds whatever was serialized.
		/// </summary>
		public string m_abilityName = string.Empty;

		public string m_abilityNameShort = string.Empty;

		public string m_abilityValuePrefix = string.Empty;

		public int CurrentLevel
		{
			get
			{
				// Read from the global PlayerState on every access; nothing is cached here.
				return PlayerState.Instance.GetCharacterState(this.m_affectsCharacterType).UpgradableLevel;
			}
		}

		public ScoreCriteria AffectsScoreModifier
		{
			get
			{
				return this.m_affectsScoreModifier;
			}
			set
			{
				this.m_affectsScoreModifier = value;
			}
		}

		public CharacterDefines.Type AffectsCharacterType
		{
			get
			{
				return this.m_affectsCharacterType;
			}
			set
			{
				this.m_affectsCharacterType = value;
			}
		}

		public int GetNumMultipliers()
		{
			return this.m_multiplierValues.Length;
		}

		public float GetMultiplier()
		{
			// Clamps to the last entry: with three values and CurrentLevel 5, Math.Min(5, 2) picks
			// index 2.
			return this.m_multiplierValues[Math.Min(this.CurrentLevel, this.m_multiplierValues.Length - 1)];
		}

		public float GetMultiplierAtLevel(int level)
		{
			// Same clamp as GetMultiplier, but for any level a caller passes in.
			return this.m_multiplierValues[Math.Min(level, this.m_multiplierValues.Length - 1)];
		}

		public float GetNextMultiplier()
		{
			// At or past the top level this matches GetMultiplier; with three values at level 2,
			// both read index 2.
			return this.m_multiplierValues[Math.Min(this.CurrentLevel + 1, this.m_multiplierValues.Length - 1)];
		}

		public string AbilityValuePrefix
		{
			get
			{
				return this.m_abilityValuePrefix;
			}
			set
			{
				this.m_abilityValuePrefix = value;
			}
		}

		public string AbilityName
		{
			get
			{
				return this.m_abilityName;
			}
			set
			{
				this.m_abilityName = value;
			}
		}

		public string AbilityNameStringID
		{
			get
			{
				return this.m_abilityNameStringID;
			}
			set
			{
				this.m_abilityNameStringID = value;
			}
		}

		public string AbilityNameShortStringID
		{
			get
			{
				return this.m_abilityNameShortStringID;
			}
			set
			{
				this.m_abilityNameShortStringID = value;
			}
		}

		public string AbilityMultiplierStringID
		{
			get
			{
				return this.m_abilityMultiplierStringID;
			}
			private set
			{
				this.m_abilityMultiplierStringID = value;
			}
		}

		public void UpdateStrings(HLLanguageStrings languageStrings)
		{
			// Each ID must exactly match a LanguageStringIdentifier member name, or Enum.Parse
			// throws. The multiplier string ID is not used here.
			LanguageStringIdentifier strKey = (LanguageStringIdentifier)Enum.Parse(typeof(LanguageStringIdentifier), this.m_abilityNameStringID);
			this.m_abilityName = languageStrings.GetString(strKey);
			LanguageStringIdentifier strKey2 = (LanguageStringIdentifier)Enum.Parse(typeof(LanguageStringIdentifier), this.m_abilityNameShortStringID);
			this.m_abilityNameShort = languageStrings.GetString(strKey2);
		}

		public bool OnlyActiveDuringDash
		{
			get
			{
				return this.m_onlyActiveDuringDash;
			}
			set
			{
				this.m_onlyActiveDuringDash = value;
			}
		}
	}
}
