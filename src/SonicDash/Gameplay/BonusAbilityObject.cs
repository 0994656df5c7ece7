/*
 * Holds the inspector data for one bonus ability: whether it is unlocked, which character type it
 * applies to, a value prefix, and two localisation IDs with the display names resolved from them.
 */
using Lorsalio.Localisation;
using UnityEngine;

namespace SonicDash.Gameplay
{
	public class BonusAbilityObject : MonoBehaviour
	{
		[SerializeField]
		protected bool m_unlocked;
		[SerializeField]
		private SonicDash.Constants.CharacterDefines.Type m_affectsCharacterType;
		[SerializeField]
		private string m_abilityNameStringID = string.Empty;
		[SerializeField]
		private string m_abilityName = string.Empty;
		[SerializeField]
		private string m_abilityNameShortStringID = string.Empty;
		[SerializeField]
		private string m_abilityNameShort = string.Empty;
		[SerializeField]
		private string m_abilityValuePrefix = string.Empty;
		
		public bool Unlocked
		{
			get
			{
				return m_unlocked;
			}
			set
			{
				m_unlocked = value;
			}
		}

		public SonicDash.Constants.CharacterDefines.Type AffectsCharacterType
		{
			get
			{
				return m_affectsCharacterType;
			}
			set
			{
				m_affectsCharacterType = value;
			}
		}

		public string AbilityValuePrefix
		{
			get
			{
				return m_abilityValuePrefix;
			}
			set
			{
				m_abilityValuePrefix = value;
			}
		}

		public string AbilityName
		{
			get
			{
				return m_abilityName;
			}
			set
			{
				m_abilityName = value;
			}
		}

		public string AbilityNameStringID
		{
			get
			{
				return m_abilityNameStringID;
			}
			set
			{
				m_abilityNameStringID = value;
			}
		}

		public string AbilityNameShort
		{
			get
			{
				return m_abilityNameShort;
			}
			set
			{
				m_abilityNameShort = value;
			}
		}

		public string AbilityNameShortStringID
		{
			get
			{
				return m_abilityNameShortStringID;
			}
			set
			{
				m_abilityNameShortStringID = value;
			}
		}

		/// <summary>
		/// Resolves both names from their string IDs in the given language table. Each ID must be a
		/// LanguageStringIdentifier member name or Enum.Parse throws. If only the short ID fails,
		/// the full name has already been replaced.
		/// </summary>
		public void UpdateStrings(HLLanguageStrings languageStrings)
		{
			LanguageStringIdentifier key = (LanguageStringIdentifier) System.Enum.Parse(typeof(LanguageStringIdentifier), m_abilityNameStringID);
			m_abilityName = languageStrings.GetString(key);
			LanguageStringIdentifier key2 = (LanguageStringIdentifier) System.Enum.Parse(typeof(LanguageStringIdentifier), m_abilityNameShortStringID);
			m_abilityNameShort = languageStrings.GetString(key2);
		}
	}
}
