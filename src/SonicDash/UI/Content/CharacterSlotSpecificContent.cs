/*
 * Picks the character to show from a numbered slot, read either from the character select page or
 * from the player's saved slots depending on the inspector flag. It refreshes whenever enabled or
 * when Refresh is called, and the inherited content array then decides which child is active.
 */
using UnityEngine;
using UnityEngine.UI;


using Constants = SonicDash.Constants;
using Player = SonicDash.Player;

namespace SonicDash.UI.Content
{
    public class CharacterSlotSpecificContent : CharacterSpecificContent
    {
        #region Unity editor variables.

        [SerializeField]
        private int				m_slot;
		
		[SerializeField]
		private bool			m_characterSelectSlot;
		
		#endregion

        #region Public interface.

		public int Slot
		{
			get
			{
				return m_slot;
			}
		}

		public void Refresh()
		{
			SetFromCharacterToLoad();
		}	

		/// <summary>
		/// Returns the sprite of the active character's Image, or null when the slot holds no
		/// character.
		/// </summary>
		public Sprite GetCharacterImage()
		{
			GameObject obj = GetCharacterContent();
			
			if( obj == null )
			{
				return( null );
			}
			
			Image img = obj.GetComponent<Image>();
			return( img.sprite );
		}
		#endregion



        #region Implementation.
        
        protected void OnEnable()
        {			
			SetFromCharacterToLoad();
        }
		

		private void SetFromCharacterToLoad()
		{
			if( m_characterSelectSlot )
			{
			   SetCharacter( CharacterSelectPage.Instance.GetCharacterInSlot( m_slot ) ); 
			}
			else
			{
			   SetCharacter( PlayerState.Instance.GetCharacterSlot( m_slot ) );
			}
		}

		/// <summary>
		/// True when the slot maps to a character content object, false for an invalid character.
		/// </summary>
		public bool ValidCharacterSelected
		{
			get
			{
			  return( GetCharacterContent() != null );
            }
			
		    private set
			{}
		}
		
        #endregion
    }
}
