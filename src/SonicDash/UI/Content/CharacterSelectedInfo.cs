/*
 * Gathers display data for the character currently chosen on the character select screen and
 * exposes it as read-only properties for UI bindings. SelectedCharacter is the entry point: it
 * resolves localised names and descriptions, builds one score-bonus string and one colour set per
 * upgrade level, tells an attached TeamSwapCharacterInformation about the change, and refreshes
 * the purchase or upgrade cost strings. All results live in static fields, so every reader sees
 * whatever the last SelectedCharacter call computed, and the arrays stay null until the first call
 * with a real character. Purchase and upgrade actions are passed on to other singletons.
 */
using Common.Utils;
using UnityEngine;
using SonicDash.Events;
using SonicDash.Constants;
using SonicDash.Inventory;
using SonicDash.Player;
using SonicDash.Player.Components;
using SonicDash.Progress;
using Lorsalio.Localisation;
using Lorsalio.Analytic;

namespace SonicDash.UI.Content
{
	public class CharacterSelectedInfo : MonoSingleton<CharacterSelectedInfo> {

		/// <summary>
		/// Colours for one row of the upgrade-level list; SelectedCharacter fills one entry per
		/// level from one of the five inspector colour groups below.
		/// </summary>
		public struct AbilityLevelInfo
		{
			public Color m_backgroundGradientStart;
			public Color m_backgroundGradientEnd;
			public Color m_lvlColor;
			public Color m_textColor;
			public Color m_valueGradientStart;
			public Color m_valueGradientEnd;
		}
		
		//-------------------------------------------------------------------------
		// Inspector
		//-------------------------------------------------------------------------

		[SerializeField]
		private int[] m_specialLevels;

		/// <summary>
		/// Five groups of six colours follow (normal, special, owned, current, next), each matching
		/// the AbilityLevelInfo fields; the zero-based level indices listed in m_specialLevels mark
		/// the levels that can use the special group.
		/// </summary>
		[SerializeField]
		private Color m_abilityGradientNormalStart = Color.black;
		[SerializeField]
		private Color m_abilityGradientNormalEnd = Color.black;
		[SerializeField]
		private Color m_abilityColorLevelNormal = Color.black;
		[SerializeField]
		private Color m_abilityColorTextNormal = Color.black;
		[SerializeField]
		private Color m_abilityGradientValueNormalStart = Color.black;
		[SerializeField]
		private Color m_abilityGradientValueNormalEnd = Color.black;

		[SerializeField]
		private Color m_abilityGradientSpecialStart = Color.black;
		[SerializeField]
		private Color m_abilityGradientSpecialEnd = Color.black;
		[SerializeField]
		private Color m_abilityColorLevelSpecial = Color.black;
		[SerializeField]
		private Color m_abilityColorTextSpecial = Color.black;
		[SerializeField]
		private Color m_abilityGradientValueSpecialStart = Color.black;
		[SerializeField]
		private Color m_abilityGradientValueSpecialEnd = Color.black;

		[SerializeField]
		private Color m_abilityGradientOwnedStart = Color.black;
		[SerializeField]
		private Color m_abilityGradientOwnedEnd = Color.black;
		[SerializeField]
		private Color m_abilityColorLevelOwned = Color.black;
		[SerializeField]
		private Color m_abilityColorTextOwned = Color.black;
		[SerializeField]
		private Color m_abilityGradientValueOwnedStart = Color.black;
		[SerializeField]
		private Color m_abilityGradientValueOwnedEnd = Color.black;
        
        [SerializeField]
		private Color m_abilityGradientCurrentStart = Color.black;
		[SerializeField]
		private Color m_abilityGradientCurrentEnd = Color.black;
		[SerializeField]
		private Color m_abilityColorLevelCurrent = Color.black;
		[SerializeField]
		private Color m_abilityColorTextCurrent = Color.black;
		[SerializeField]
		private Color m_abilityGradientValueCurrentStart = Color.black;
		[SerializeField]
		private Color m_abilityGradientValueCurrentEnd = Color.black;

		[SerializeField]
		private Color m_abilityGradientNextStart = Color.black;
		[SerializeField]
		private Color m_abilityGradientNextEnd = Color.black;
		[SerializeField]
		private Color m_abilityColorLevelNext = Color.black;
		[SerializeField]
		private Color m_abilityColorTextNext = Color.black;
		[SerializeField]
		private Color m_abilityGradientValueNextStart = Color.black;
		[SerializeField]
		private Color m_abilityGradientValueNextEnd = Color.black;
		
		//-------------------------------------------------------------------------
		// Static Member Data
		//-------------------------------------------------------------------------

		private static CharacterDefines.Type s_character = CharacterDefines.Type.Sonic;
		private static LanguageStringIdentifier s_name = LanguageStringIdentifier.NAME_SONIC;
		/// <summary>
		/// Placeholder text until SelectedCharacter runs with a character other than None.
		/// </summary>
		private static string s_nameString = "Name";
		private static string s_abilityShortDescription = "Ability Description";
		private static string s_scoreBonusShortDescription = string.Empty;
		private static string s_purchaseCharacterCost = "0";
		private static string s_upgradeAbilityCost = "0";
		/// <summary>
		/// Both arrays are null until the first SelectedCharacter call with a real character, then
		/// hold one entry per upgrade level, indexed from zero.
		/// </summary>
		private static string[] s_scoreBonusValues;
		private static AbilityLevelInfo[] s_abilitiesLevelsValues;
		/// <summary>
		/// s_nextLevel is the current upgrade level plus one and equals the array length when the
		/// character is fully upgraded; s_nextLevelSpecial is true when that level appears in
		/// m_specialLevels.
		/// </summary>
		private static int s_nextLevel;
		private static bool s_nextLevelSpecial;
		
		//-------------------------------------------------------------------------
		// External Interface
		//-------------------------------------------------------------------------
		
		// Type

		public CharacterDefines.Type Type
		{
			get { return s_character; }
		}

		// Name

		public LanguageStringIdentifier Name
		{
			get { return s_name; }
		}

		/// <summary>
		/// The empty setter here and on the properties below discards any assigned value; the data
		/// only changes through SelectedCharacter.
		/// </summary>
		public string NameString
		{
			get { return s_nameString; }
			set { }
		}

		// Skill Description

		public string AbilityShortDescription
		{
			get { return s_abilityShortDescription; }
			set { }
		}

		// Ability Description

		public string ScoreBonusShortDescription
		{
			get { return s_scoreBonusShortDescription; }
			set { }
		}

		// Ability Info

		public string[] ScoreBonusValueLevels
		{
			get { return s_scoreBonusValues; }
			set { }
		}

		public AbilityLevelInfo[] AbilitiesLevelsInfo
		{
			get { return s_abilitiesLevelsValues; }
		}

		// Next Level

		public int NextLevel
		{
			get { return s_nextLevel; }
		}

		public bool NextLevelSpecial
		{
			get { return s_nextLevelSpecial; }
		}

		public string NextLevelScoreBonusValue
		{
			get
			{
				// Covers a null array before any selection and a next level past the last entry;
				// with five levels and current level 4, s_nextLevel is 5 and an empty string is
				// returned.
				if (s_nextLevel >= 0 && s_scoreBonusValues != null && s_nextLevel < s_scoreBonusValues.Length)
				{
					return s_scoreBonusValues[s_nextLevel];
				}
				
				return string.Empty;
			}
			set { }
		}

		/// <summary>
		/// Maps a level index to an XP figure: the two locked levels from CharacterAbilityLevels
		/// get the first and second evolve XP, and every other level, including earlier ones, gets
		/// the final evolve XP.
		/// </summary>
		public string XPvalue(int level)
		{
			if(level == CharacterAbilityLevels.Instance.firstAbilityLockedLevel)
			{
				return ProgressLadderManager.Instance.CharacterFirstEvolveXP.ToString();
			}

			if(level == CharacterAbilityLevels.Instance.secondAbilityLockedLevel)
			{
				return ProgressLadderManager.Instance.CharacterSecondEvolveXP.ToString();
			}

			return ProgressLadderManager.Instance.CharacterFinalEvolveXP.ToString();
		}

		// Purchase Character Cost

		public string PurchaseCharacterCost
		{
			get { return s_purchaseCharacterCost; }
			set { }
		}

		// Upgrade Ability Cost

		public string UpgradeAbilityCost
		{
			get { return s_upgradeAbilityCost; }
			set { }
		}

		// Upgrade Ability Level

		public int SelectedCharacterLevel 
		{ 
			get 
			{ 
				// Read from CharacterAbilityLevels on each get instead of from the cached
				// s_nextLevel, so it reflects upgrades made after SelectedCharacter ran.
				return CharacterAbilityLevels.Instance.GetUpgradableLevel(s_character);
			} 
			private set { } 
		}

		/// <summary>
		/// Asks CharacterSelectPage to update its selected character when the dialog closes.
		/// </summary>
		public void DialogShutdown() 
		{
			CharacterSelectPage.Instance.UpdateCharacterSelected();
		}

		public void SelectedCharacter(CharacterDefines.Type selected)
		{
			// While the won_VIP page is current or about to open, the call returns at once and all
			// cached data stays as it was.
			if(DialogSystem.Instance.CurrentPageID == (int)DialogPageIdentifier.won_VIP || 
			   DialogSystem.Instance.NextPageID == (int)DialogPageIdentifier.won_VIP)
				return;
				// These assignments also run for None, so selecting None updates s_character and
				// clears s_nextLevelSpecial but keeps the strings and arrays of the previous
				// character.
				s_character = selected;

			    s_nextLevelSpecial = false;

				if(selected != CharacterDefines.Type.None)
				{
				    // Index into the per-character amounts table of CharacterAbilityLevels, used
				    // for the multipliers below.
				    int index = CharacterDefines.GetCharacterID(s_character);

					s_name = CharacterDefines.GetLocalisedName(s_character);
					s_nameString = HLLanguage.Strings.GetString(s_name);
					s_abilityShortDescription = HLLanguage.Strings.GetString(CharacterDefines.GetLocalisedSignatureAbility(s_character));

					s_scoreBonusShortDescription = HLLanguage.Strings.GetString(CharacterAbilityLevels.Instance.GetUpgradableMultiplierNameShortStringId(s_character));

					int currentLevel = CharacterAbilityLevels.Instance.GetUpgradableLevel(s_character);
					s_nextLevel = currentLevel + 1;

					// totalLevels is the highest zero-based level index; with GetNumUpgradeLevels
					// returning 5 it is 4 and both arrays get five entries.
					int totalLevels = CharacterAbilityLevels.Instance.GetNumUpgradeLevels(s_character) - 1;

					s_scoreBonusValues = new string[totalLevels + 1];
					s_abilitiesLevelsValues = new AbilityLevelInfo[totalLevels + 1];

					for(int level = 0; level <= totalLevels; level++)
					{
						// A multiplier of 1.25 becomes (1.25 - 1) * 100 = 25 and is shown as
						// "+25%"; a multiplier of 1.0 shows "+0%".
						s_scoreBonusValues[level] = string.Format("+{0}%", ((CharacterAbilityLevels.Instance.m_CharacterAbilityLevelsAmounts[index].GetScoreMultiplierAtLevel(level) - 1.0f) * 100.0f).ToString());
						
						// special check

						bool special = false;

						// Linear scan of the inspector list; a level listed twice just sets the
						// same flags again. If this level is also s_nextLevel, the flag exposed as
						// NextLevelSpecial is raised.
						for(int i = 0; i < m_specialLevels.Length; i++)
						{
							if(level == m_specialLevels[i])
							{
								if(level == s_nextLevel)
								{
									s_nextLevelSpecial = true;
								}

								special = true;
							}
						}

						// now do the calculations to store the needed values.

						// level owned
						if(level < currentLevel)
						{
							// Background and text colours come from the first matching case in the
							// order owned, current, next, special, normal, so a special level at
							// or below the next level uses those tier colours. Example: current
							// level 2 gives levels 0 and 1 owned, 2 current, 3 next, and later
							// levels special or normal.
							s_abilitiesLevelsValues[level].m_backgroundGradientStart = m_abilityGradientOwnedStart;
							s_abilitiesLevelsValues[level].m_backgroundGradientEnd = m_abilityGradientOwnedEnd;
							s_abilitiesLevelsValues[level].m_lvlColor = m_abilityColorLevelOwned;
							s_abilitiesLevelsValues[level].m_textColor = m_abilityColorTextOwned;
							s_abilitiesLevelsValues[level].m_valueGradientStart = m_abilityGradientValueOwnedStart;
							s_abilitiesLevelsValues[level].m_valueGradientEnd = m_abilityGradientValueOwnedEnd;
						}
						// at level
						else if(level == currentLevel)
						{
							s_abilitiesLevelsValues[level].m_backgroundGradientStart = m_abilityGradientCurrentStart;
							s_abilitiesLevelsValues[level].m_backgroundGradientEnd = m_abilityGradientCurrentEnd;
							s_abilitiesLevelsValues[level].m_lvlColor = m_abilityColorLevelCurrent;
							s_abilitiesLevelsValues[level].m_textColor = m_abilityColorTextCurrent;
							s_abilitiesLevelsValues[level].m_valueGradientStart = m_abilityGradientValueCurrentStart;
							s_abilitiesLevelsValues[level].m_valueGradientEnd = m_abilityGradientValueCurrentEnd;
						}
						// the next level
						else if(level == currentLevel + 1)
						{
							s_abilitiesLevelsValues[level].m_backgroundGradientStart = m_abilityGradientNextStart;
							s_abilitiesLevelsValues[level].m_backgroundGradientEnd = m_abilityGradientNextEnd;
							s_abilitiesLevelsValues[level].m_lvlColor = m_abilityColorLevelNext;
							s_abilitiesLevelsValues[level].m_textColor = m_abilityColorTextNext;
							s_abilitiesLevelsValues[level].m_valueGradientStart = m_abilityGradientValueNextStart;
							s_abilitiesLevelsValues[level].m_valueGradientEnd = m_abilityGradientValueNextEnd;
						}
						// special level
						else if(special)
						{
							s_abilitiesLevelsValues[level].m_backgroundGradientStart = m_abilityGradientSpecialStart;
							s_abilitiesLevelsValues[level].m_backgroundGradientEnd = m_abilityGradientSpecialEnd;
							s_abilitiesLevelsValues[level].m_lvlColor = m_abilityColorLevelSpecial;
							s_abilitiesLevelsValues[level].m_textColor = m_abilityColorTextSpecial;
							s_abilitiesLevelsValues[level].m_valueGradientStart = m_abilityGradientValueSpecialStart;
							s_abilitiesLevelsValues[level].m_valueGradientEnd = m_abilityGradientValueSpecialEnd;
						}
						// normal level
						else
						{
							s_abilitiesLevelsValues[level].m_backgroundGradientStart = m_abilityGradientNormalStart;
							s_abilitiesLevelsValues[level].m_backgroundGradientEnd = m_abilityGradientNormalEnd;
							s_abilitiesLevelsValues[level].m_lvlColor = m_abilityColorLevelNormal;
							s_abilitiesLevelsValues[level].m_textColor = m_abilityColorTextNormal;
							s_abilitiesLevelsValues[level].m_valueGradientStart = m_abilityGradientValueNormalStart;
							s_abilitiesLevelsValues[level].m_valueGradientEnd = m_abilityGradientValueNormalEnd;
						}

						// always override value colours for special levels
						if(special)
						{
							// Special value gradients apply to a special level in every tier, so a
							// special level that is also the next level keeps the next background
							// but gets the special value gradient.
							s_abilitiesLevelsValues[level].m_valueGradientStart = m_abilityGradientValueSpecialStart;
							s_abilitiesLevelsValues[level].m_valueGradientEnd = m_abilityGradientValueSpecialEnd;
						}
					}

	                // The team-swap update and broadcast run only when a
	                // TeamSwapCharacterInformation sits on the same GameObject; BroadcastMessage
	                // reaches this GameObject and its children, and DontRequireReceiver avoids an
	                // error when none handles OnCharacterChange.
	                TeamSwapCharacterInformation teamInfo = GetComponent<TeamSwapCharacterInformation>();
	                if (teamInfo!= null)
	                {
	                    teamInfo.UpdateValues(CharacterInformationController.Instance.GetTeamSwapCharacterInformation(selected));
	                    BroadcastMessage("OnCharacterChange", selected, SendMessageOptions.DontRequireReceiver);
	                }
				}

			    // Runs for every selection that passes the won_VIP check, including None.
			    RefreshUpgradeAbilityButton();
		}

		public void PurchaseCharacter()
		{
			// Buys whichever character the last SelectedCharacter call cached.
			CharacterUnLocks.Instance.PurchaseCharacter(s_character);
		}
		
		public void UpgradeAbilityLevel()
		{
			// Hands the upgrade to CharacterSelectPage without passing s_character.
			CharacterSelectPage.Instance.UpgradeAbilityLevel();
		}

		// Internal

		private void RefreshUpgradeAbilityButton()
		{
			// Only one cost string is refreshed per call: the purchase cost for a locked
			// character, the upgrade cost for an unlocked one that can still upgrade; a fully
			// upgraded character leaves both strings at their earlier values.
			if(!CharacterUnLocks.Instance.GetIsUnlocked(s_character))
			{
				s_purchaseCharacterCost = CharacterUnLocks.Instance.GetCharacterCost(s_character).ToString();
			}
			else if(CharacterAbilityLevels.Instance.CanUpgrade(s_character))
			{
				s_upgradeAbilityCost = CharacterAbilityLevels.Instance.CalcNextAbilityLevelCost(s_character).ToString();	
			}
		}
	}
}
