/*
 * Keeps a per-character allowance of bonus revives set up in the inspector. Reset fills a
 * character's counter from its configured amount, CanUseCharacterBonusRevive checks it and
 * UseCharacterBonusRevive spends one. A character with no setup, or a disabled one, never gets a
 * revive.
 */
using Lorsalio.Localisation;
using SonicDash.Constants;
using System;
using UnityEngine;

public class BonusReviveController : MonoSingleton<BonusReviveController>
{
	[Serializable]
	public class BonusReviveCharacterSetup
	{
		public SonicDash.Constants.CharacterDefines.Type m_character;
		public int m_bonusRevives;
		/// <summary>
		/// Not serialized, so it is zero until Reset is called. With m_bonusRevives 2, Reset
		/// followed by three UseRevive calls gives true, true, false.
		/// </summary>
		private int m_currentRevives;
		public bool m_enabled = true;
		public string m_abilityNameStringID = string.Empty;
		public string m_abilityName = string.Empty;

		public bool UseRevive()
		{
			if (m_enabled && m_currentRevives > 0)
			{
				m_currentRevives--;
				return true;
			}
			return false;
		}

		public bool CanUseRevive()
		{
			if (m_enabled && m_currentRevives > 0)
			{
				return true;
			}
			return false;
		}

		public void Reset()
		{
			m_currentRevives = m_bonusRevives;
		}
	}

	[SerializeField]
	private BonusReviveCharacterSetup[] m_characterSetups;

	public void Reset(SonicDash.Constants.CharacterDefines.Type character)
	{
		BonusReviveCharacterSetup characterRevive = GetCharacterRevive(character);
		if (characterRevive != null)
		{
			characterRevive.Reset();
		}
	}

	public bool UseCharacterBonusRevive(SonicDash.Constants.CharacterDefines.Type character)
	{
		BonusReviveCharacterSetup characterRevive = GetCharacterRevive(character);
		if (characterRevive != null)
		{
			return characterRevive.UseRevive();
		}
		return false;
	}

	public bool CanUseCharacterBonusRevive(SonicDash.Constants.CharacterDefines.Type character)
	{
		BonusReviveCharacterSetup characterRevive = GetCharacterRevive(character);
		if (characterRevive != null)
		{
			return characterRevive.CanUseRevive();
		}
		return false;
	}

	public bool GetName(SonicDash.Constants.CharacterDefines.Type character, ref string name)
	{
		BonusReviveCharacterSetup characterRevive = GetCharacterRevive(character);
		if (characterRevive != null)
		{
			// Looks the name up from the string ID on each call instead of reading m_abilityName;
			// name is left unchanged when the character has no setup.
			name = HLLanguage.Strings.GetString(characterRevive.m_abilityNameStringID);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Every setup's ID must name a LanguageStringIdentifier member or Enum.Parse throws.
	/// </summary>
	public void UpdateStrings(HLLanguageStrings languageStrings)
	{
		for (int i = 0; i < m_characterSetups.Length; i++)
		{
			LanguageStringIdentifier key = (LanguageStringIdentifier) Enum.Parse(typeof(LanguageStringIdentifier), m_characterSetups[i].m_abilityNameStringID);
			m_characterSetups[i].m_abilityName = languageStrings.GetString(key);
		}
	}

	/// <summary>
	/// Linear search; with duplicate entries for one character, the first wins.
	/// </summary>
	private BonusReviveCharacterSetup GetCharacterRevive(SonicDash.Constants.CharacterDefines.Type character)
	{
		for (int i = 0; i < m_characterSetups.Length; i++)
		{
			if (m_characterSetups[i].m_character == character)
			{
				return m_characterSetups[i];
			}
		}
		return null;
	}
}
