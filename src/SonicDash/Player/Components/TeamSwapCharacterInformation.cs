namespace SonicDash.Player.Components
{
	using UnityEngine;
	using SonicDash.Constants;
    using SonicDash.Gameplay;
    using Lorsalio.Localisation;
    using System.Collections.Generic;
    using SonicDash.Progress;

	/// <summary>
	/// Team swap character information.
	/// Prefab containing character information 
    ///   eg. Sonic's colours, icons, description
	/// </summary>
	public class TeamSwapCharacterInformation : MonoBehaviour
	{
		[SerializeField] public Color m_gradientStart = new Color();
		[SerializeField] public Color m_gradientEnd = new Color();
		[SerializeField] public Color m_characterAccentColor = new Color();
		[SerializeField] public Color m_panelBaseColour = new Color();
		[SerializeField] public Sprite m_junctionImage = null;
		[SerializeField] public Sprite m_backgroundImage = null;
		[SerializeField] public Sprite m_characterImage = null;
		[SerializeField] public Sprite m_characterButtonImage = null;
		[SerializeField] public int m_unlocksAtLevel = 0;

		[SerializeField] private LanguageStringIdentifier m_name;
		// Signature ability texts
		[SerializeField] private LanguageStringIdentifier m_abilityDescription;
		[SerializeField] private LanguageStringIdentifier m_abilityShortDescription;
		[SerializeField] private LanguageStringIdentifier m_abilityLongDescription;
		[SerializeField] private LanguageStringIdentifier m_abilityUpgradeDescription;
		// Score bonus texts
		[SerializeField] private LanguageStringIdentifier m_scoreBonusDescription;
		[SerializeField] private LanguageStringIdentifier m_scoreBonusShortDescription;
		[SerializeField] private LanguageStringIdentifier m_scoreBonusLongDescription;
		[SerializeField] private LanguageStringIdentifier m_scoreMultiplierType;

		[SerializeField] public List<ProgressLadderMasterColours.ProgressLadderPanelColoursListElement> m_progressLaddderPanelColours;
		[SerializeField] public List<ProgressLadderMasterColours.ProgressLadderRewardColoursListElement> m_progressLaddderRewardColours;

		[SerializeField] private bool m_usedInGame = true;

		public CharacterDefines.Type m_character = CharacterDefines.Type.None;

		/// <summary>
		/// Gets the character.
		/// </summary>
		/// <value>The character.</value>
		public CharacterDefines.Type Character 
		{
			get { return m_character; }
		}

		/// <summary>
		/// Gets the name.
		/// </summary>
		/// <value>The name.</value>
		public LanguageStringIdentifier Name
		{
			get { return m_name; }
		}

		/// <summary>
		/// Gets the signature short description.
		/// </summary>
		/// <value>The signature short description.</value>
		public LanguageStringIdentifier AbilityDescription
		{
			get { return m_abilityDescription; }
		}

		/// <summary>
		/// Gets the short description.
		/// </summary>
		/// <value>The short description.</value>
		public LanguageStringIdentifier AbilityShortDescription
		{
			get { return m_abilityShortDescription; }
		}

		/// <summary>
		/// Gets the long description.
		/// </summary>
		/// <value>The long description.</value>
		public LanguageStringIdentifier AbilityLongDescription
		{
			get { return m_abilityLongDescription; }
		}

		/// <summary>
		/// Gets the upgrade signature description.
		/// </summary>
		/// <value>The upgrade signature description.</value>
		public LanguageStringIdentifier UpgradeAbilityDescription
		{
			get { return m_abilityUpgradeDescription; }
		}

		/// <summary>
		/// Gets the score bonus description.
		/// </summary>
		/// <value>The score bonus description.</value>
		public LanguageStringIdentifier ScoreBonusDescription
		{
			get { return m_scoreBonusDescription; }
		}

		/// <summary>
		/// Gets the score bonus short description.
		/// </summary>
		/// <value>The score bonus short description.</value>
		public LanguageStringIdentifier ScoreBonusShortDescription
		{
			get { return m_scoreBonusShortDescription; }
		}

		/// <summary>
		/// Gets the score bonus long description.
		/// </summary>
		/// <value>The score bonus long description.</value>
		public LanguageStringIdentifier ScoreBonusLongDescription
		{
			get { return m_scoreBonusLongDescription; }
		}

		/// <summary>
		/// Gets the type of the score multiplier.
		/// </summary>
		/// <value>The type of the score multiplier.</value>
		public LanguageStringIdentifier scoreMultiplierType
		{
			get { return m_scoreMultiplierType; }
		}

		/// <summary>
		/// Gets the junction image.
		/// </summary>
		/// <value>The junction image.</value>
		public Sprite JunctionImage
		{
			get { return m_junctionImage; }
		}

		/// <summary>
		/// Gets the background image.
		/// </summary>
		/// <value>The background image.</value>
		public Sprite BackgroundImage
		{
			get { return m_backgroundImage; }
		}

		/// <summary>
		/// Gets the gradient start.
		/// </summary>
		/// <value>The gradient start.</value>
		public Color GradientStart
		{
			get { return m_gradientStart; }
		}

		/// <summary>
		/// Gets the gradient end.
		/// </summary>
		/// <value>The gradient end.</value>
		public Color GradientEnd
		{
			get { return m_gradientEnd; }
		}

		/// <summary>
		/// Gets the accent colour.
		/// </summary>
		/// <value>The accent colour.</value>
		public Color AccentColour
		{
			get		 { return m_characterAccentColor; }
		}

		/// <summary>
		/// Gets the level.
		/// </summary>
		/// <returns>The level.</returns>
		public int GetLevel()
		{
			if (PlayerState.Instance != null)
			{
                return PlayerState.Instance.GetCharacterState(m_character).UpgradableLevel + 1;
			}

			return 1;
		}

		/// <summary>
		/// Updates the values.
		/// </summary>
		public void UpdateValues(TeamSwapCharacterInformation other)
		{
			global::Utilities.DeepCopy_Slow(other, this);
		}

		/// <summary>
		/// Raises the enable event.
		/// </summary>
		void OnEnable()
		{
			CharacterDefines.Type character = CharacterDefines.Type.None;

			if(m_usedInGame)
			{
                if (MonoSingleton<Team>.Instance != null
                && MonoSingleton<Team>.Instance.CurrentCharacter != null)
                {
                    character = MonoSingleton<Team>.Instance.CurrentCharacter.GetCharacterType();
                }
			}
			else
			{
				character = UI.Content.CharacterSelectedInfo.Instance.Type;
			}

			if(character != CharacterDefines.Type.None 
			&& CharacterInformationController.Instance != null)
			{
				UpdateValues(CharacterInformationController.Instance.GetTeamSwapCharacterInformation(character));
			}

            BroadcastMessage("OnCharacterChange", m_character, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// Updates the localised strings.
        /// </summary>
        /// <param name="character">Character.</param>
        public void UpdateLocalisedStrings(CharacterDefines.Type character)
		{
			if (character == CharacterDefines.Type.None)
			{
				return;
			}

			m_name = CharacterDefines.GetLocalisedName(character);

			m_abilityDescription = CharacterDefines.GetLocalisedSignatureAbility(character);
			m_abilityShortDescription = CharacterDefines.GetLocalisedSignatureAbility(character, true);
			m_abilityLongDescription = CharacterDefines.GetLocalisedSignatureAbility(character, false, true);

			m_scoreBonusDescription = CharacterDefines.GetLocalisedScoreBonusDescription(character, false);
			m_scoreBonusShortDescription = CharacterDefines.GetLocalisedScoreBonusDescription(character, true);
			m_scoreBonusLongDescription = CharacterDefines.GetLocalisedScoreBonusDescription(character, false, true);
			m_scoreMultiplierType = CharacterDefines.GetLocalisedScoreMultiplierType(character);
		}

		/// <summary>
		/// Updates the character.
		/// </summary>
		/// <param name="character">Character.</param>
		public void UpdateCharacter(CharacterDefines.Type character)
		{
			if (CharacterInformationController.Instance != null)
			{
				UpdateValues (CharacterInformationController.Instance.GetTeamSwapCharacterInformation (character));
			}
		}
	}
}
