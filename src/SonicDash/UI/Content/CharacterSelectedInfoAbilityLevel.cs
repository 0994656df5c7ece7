/*
 * Binds one row of the upgrade-level list to the data CharacterSelectedInfo cached in its last
 * SelectedCharacter call, using the inspector-set m_level as a zero-based index into those arrays.
 */
using SonicDash.Events;
using SonicDash.Inventory;
using SonicDash.Progress;
using Lorsalio.Localisation;
using UnityEngine;

namespace SonicDash.UI.Content
{
	public class CharacterSelectedInfoAbilityLevel : MonoBehaviour 
	{
		//-------------------------------------------------------------------------
		// Serialised Member Data
		//-------------------------------------------------------------------------

		[SerializeField]
		private int m_level;
		
		//-------------------------------------------------------------------------
		// External Interface
		//-------------------------------------------------------------------------

		public int Level
		{
			// Shown one-based: m_level 0 displays as level 1.
			get { return m_level + 1; }
			set { }
		}

		public string ScoreBonusShortDescription
		{
			get { return CharacterSelectedInfo.Instance.ScoreBonusShortDescription; }
			set { }
		}

		public string ScoreBonusValue
		{
			// Needs SelectedCharacter to have built the arrays with more than m_level entries;
			// indexing a null or shorter array throws, and the colour getters below share this
			// rule.
			get { return CharacterSelectedInfo.Instance.ScoreBonusValueLevels[m_level]; }
			set { }
		}

		public string XPBonusValue
		{
			// Passes the zero-based index, which XPvalue compares with the locked-level values.
			get { return CharacterSelectedInfo.Instance.XPvalue(m_level); }
			set { }
		}

		// Colours

		public Color AbilitiesLevelsBackgroundGradientStart
		{
			get
			{
				return CharacterSelectedInfo.Instance.AbilitiesLevelsInfo[m_level].m_backgroundGradientStart;
			}
			set { }
		}

		public Color AbilitiesLevelsBackgroundGradientEnd
		{
			get
			{
				return CharacterSelectedInfo.Instance.AbilitiesLevelsInfo[m_level].m_backgroundGradientEnd;
			}
			set { }
		}

		public Color AbilitiesLevelsColor
		{
			get
			{
				return CharacterSelectedInfo.Instance.AbilitiesLevelsInfo[m_level].m_lvlColor;
				
			}
			set { }
		}

		public Color AbilitiesLevelsColorText
		{
			get
			{
				return CharacterSelectedInfo.Instance.AbilitiesLevelsInfo[m_level].m_textColor;
				
			}
			set { }
		}

		public Color AbilitiesLevelsValueGradientStart
		{
			get
			{
				return CharacterSelectedInfo.Instance.AbilitiesLevelsInfo[m_level].m_valueGradientStart;
			}
			set { }
		}

		public Color AbilitiesLevelsValueGradientEnd
		{
			get
			{
				
				return CharacterSelectedInfo.Instance.AbilitiesLevelsInfo[m_level].m_valueGradientEnd;
			}
			set { }
		}
	}
}
