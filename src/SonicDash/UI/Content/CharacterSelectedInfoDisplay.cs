/*
 * Shows the details panel for the character held by the CharacterSelectedInfo singleton. The text
 * properties read straight through to that singleton, so bindings see its present values. Each
 * time the panel is enabled it scrolls the level list to the current level, shows only the
 * matching background, recolours banner gradients, picks the purchase or upgrade button, and
 * decides whether the next-level row or the red star ring balance row appears.
 * RefreshUpgradeAbilityButton must run before the next-level check, because that check reads the
 * purchase button's active state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SonicDash.UI.Content
{
    public class CharacterSelectedInfoDisplay : MonoBehaviour
    {
        #region Member variables.

        [SerializeField]
        private GameObject[] m_characterBackgrounds;

        [SerializeField]
        private GameObject m_purchaseCharacterButton;
        
        [SerializeField]
        private GameObject m_abilityUpgradeButton;
		
        [SerializeField]
        private GameObject m_nextLevelInfo;
        
        [SerializeField]
        private GameObject m_rsrBalanceInfo;
        
        [SerializeField]
        private Text m_rsrBalanceAmount;

		[SerializeField]
        private ScrollRect m_scroll;

        #endregion



        #region Public Intreface.

        /// <summary>
        /// Each getter reads the singleton on every call; the setters discard the value, so
        /// assigning has no effect.
        /// </summary>
        public string NameString
		{
			get
			{
				return(  MonoSingleton<CharacterSelectedInfo>.Instance.NameString );
			}
			
			set
			{}
		}

		public string AbilityShortDescription
		{
			get
			{
				return(  MonoSingleton<CharacterSelectedInfo>.Instance.AbilityShortDescription );
			}
			
			set
			{}
		}
		
		public string ScoreBonusShortDescription
        {
            get
            {
                return (  MonoSingleton<CharacterSelectedInfo>.Instance.ScoreBonusShortDescription );
            }

            set
            {}
        }

		public string[] ScoreBonusValueLevels
		{
			get
			{
				return( MonoSingleton<CharacterSelectedInfo>.Instance.ScoreBonusValueLevels );
			}
			
			set
			{}
		}

		public string PurchaseCharacterCost
		{
			get
			{
				return( MonoSingleton<CharacterSelectedInfo>.Instance.PurchaseCharacterCost );
			}
			
			set
			{}
		}


		public string UpgradeAbilityCost
		{
			get
			{
				return( MonoSingleton<CharacterSelectedInfo>.Instance.UpgradeAbilityCost );
			}
			
			set
			{}
		}
		
		public string NextLevelScoreBonusValue
		{
			get
			{
				return( MonoSingleton<CharacterSelectedInfo>.Instance.NextLevelScoreBonusValue );
			}
			
			set
			{}
		}
		
		/// <summary>
		/// Current upgradable level of the selected character, looked up in the ability-level
		/// inventory by the selected type.
		/// </summary>
		public int SelectedCharacterLevel
		{
			get
			{
				return( MonoSingleton<Inventory.CharacterAbilityLevels>.Instance. 
				        GetUpgradableLevel( MonoSingleton<CharacterSelectedInfo>.Instance.Type ) );
			}
			
			private set
			{}
		}

		/// <summary>
		/// Hands control back to the character select page so it updates its selected character.
		/// </summary>
		public void DialogShutdown()
		{
			CharacterSelectPage.Instance.UpdateCharacterSelected();
		}
		
		
        public void OnEnable()
        {
			Constants.CharacterDefines.Type type = MonoSingleton<CharacterSelectedInfo>.Instance.Type;
			int characterId = Constants.CharacterDefines.GetCharacterID( type );
			
			int currentLevel = MonoSingleton<Inventory.CharacterAbilityLevels>.Instance.GetUpgradableLevel( type ); 			
			// Highest level index, which is the count of upgrade levels minus one.
			int maximumLevel = MonoSingleton<Inventory.CharacterAbilityLevels>.Instance.GetNumUpgradeLevels( type ) - 1;
			// A normalised position of 1 is the top. For example, level 2 out of 0..4 gives 1 -
			// 2/4 = 0.5, level 0 gives 1 (top), and the highest level gives 0 (bottom).
			m_scroll.verticalNormalizedPosition = 1.0f - ((float)(currentLevel) / (float)(maximumLevel));			
			
			// Backgrounds are indexed by character ID; only the one at that index stays active and
			// all others are hidden.
			for( int i = 0; i < m_characterBackgrounds.Length; ++i )
			{
				m_characterBackgrounds[ i ].SetActive( ( i == characterId ) );
			}
			
			UpdateBannerGradients();
            RefreshUpgradeAbilityButton();
			
            //set the rsr balance
            m_rsrBalanceAmount.text = PlayerState.Instance.RedStarRings.ToString();
            
            //if the purchase button is visible, we hide the next bonus level 
            bool showNextLevelInfo = !string.IsNullOrEmpty( MonoSingleton<CharacterSelectedInfo>.Instance.NextLevelScoreBonusValue );
            
			// Relies on RefreshUpgradeAbilityButton having already set the purchase button's state
			// for this character.
			if( m_purchaseCharacterButton != null && m_purchaseCharacterButton.activeSelf )
			{
				showNextLevelInfo = false;
			}                
 
			// At most one of the two rows is shown: next-level info for an ordinary next level, or
			// the balance row when the next level is special. Neither appears when there is no
			// next value or when the character is still for sale.
			if( m_nextLevelInfo != null )
			  m_nextLevelInfo.SetActive( showNextLevelInfo && !MonoSingleton<CharacterSelectedInfo>.Instance.NextLevelSpecial );

			if( m_rsrBalanceInfo != null )
			  m_rsrBalanceInfo.SetActive( showNextLevelInfo && MonoSingleton<CharacterSelectedInfo>.Instance.NextLevelSpecial );
        }
		
		
		public void PurchaseCharacter()
		{
			MonoSingleton<Inventory.CharacterUnLocks>.Instance.PurchaseCharacter( MonoSingleton<CharacterSelectedInfo>.Instance.Type, false );
		}

		public void UpgradeAbilityLevel()
		{
			CharacterSelectPage.Instance.UpgradeAbilityLevel();
		}		
		#endregion
		
		
		#region Private implementation.
		
		private void UpdateBannerGradients()
		{
			// Unity's overloaded equality makes a destroyed component compare equal to null, so
			// this returns early once the object has been destroyed.
			if( this == null )
			{
				return;
			}
			
			// Passing true includes inactive children, so hidden banners are recoloured as well.
			TeamColouriserGradient[] gradientColourisers = GetComponentsInChildren<TeamColouriserGradient>( true );
			for( int i = 0; i < gradientColourisers.Length; ++i )
			{
				gradientColourisers[ i ].Colourise( MonoSingleton<CharacterSelectedInfo>.Instance.Type );
			}
		}
		
        private void RefreshUpgradeAbilityButton()
        {
            // A locked character shows only the purchase button. An unlocked one hides it and
            // shows the upgrade button only while CanUpgrade allows a further level.
            if( !MonoSingleton<Inventory.CharacterUnLocks>.Instance.GetIsUnlocked( MonoSingleton<CharacterSelectedInfo>.Instance.Type ) )
			{
			  m_purchaseCharacterButton.SetActive( true );
              m_abilityUpgradeButton.SetActive( false );
			}
			else
			{
				m_purchaseCharacterButton.SetActive( false );
					
				if( MonoSingleton<Inventory.CharacterAbilityLevels>.Instance.CanUpgrade( MonoSingleton<CharacterSelectedInfo>.Instance.Type ) )
				{
					m_abilityUpgradeButton.SetActive( true );
				}				
				else
				{
					m_abilityUpgradeButton.SetActive( false );
				}
            }
        }
                
        #endregion
    }
}
