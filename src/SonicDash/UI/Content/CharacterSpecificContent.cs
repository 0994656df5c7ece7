/*
 * Shows one child object per character, using an array indexed by the character enum value plus an
 * optional parallel list of extra objects each tied to a type. Setting the character stores it and
 * reactivates the matching objects, while the lock overlay is toggled separately.
 */
using UnityEngine;

using Constants = SonicDash.Constants;
using Player = SonicDash.Player;

namespace SonicDash.UI.Content
{
    public class CharacterSpecificContent : MonoBehaviour
    {
        #region Member variables.

        [SerializeField]
        private GameObject[]                        m_characterContent;

        [SerializeField]
        private GameObject                          m_characterContentLocked;

        /// <summary>
        /// Parallel to m_extraContentObjects: each entry names the character whose object at the
        /// same index is shown.
        /// </summary>
        [SerializeField]
        private Constants.CharacterDefines.Type[]   m_extraContentTypes;

        [SerializeField]
        private GameObject[]                        m_extraContentObjects;

        private Constants.CharacterDefines.Type     m_character;
        #endregion



        #region Public interface.

        public Constants.CharacterDefines.Type GetCharacter()
        {
            return( m_character );
        }


        public void SetCharacter( Constants.CharacterDefines.Type character )
        {
            m_character = character;
            RefreshContent();
        }

        /// <summary>
        /// Returns null for INVALID_CHARACTER; otherwise returns the array entry at the enum's
        /// integer value, which may be null if that entry was left empty in the inspector.
        /// </summary>
        public GameObject GetCharacterContent()
        {
            if( m_character == Constants.CharacterDefines.Type.INVALID_CHARACTER )
            {
                return( null );
            }

            return( m_characterContent[ (int) m_character ] );
        }

        public virtual void RefreshContent()
        {
            // Only the element whose index equals the character's enum value is activated, and
            // null entries are skipped.
            for( int i = 0; i < m_characterContent.Length; ++i )
            {
                if( m_characterContent[ i ] != null )
                {
                    m_characterContent[ i ].SetActive( (int) m_character == i );
                }
            }
			
            // Extra objects are only touched when both arrays exist and have equal length;
            // otherwise they keep their current state.
            if( m_extraContentTypes != null && m_extraContentObjects != null &&
                m_extraContentTypes.Length == m_extraContentObjects.Length )
            {
                for( int i = 0; i < m_extraContentObjects.Length; ++i )
                {
                    if( m_extraContentObjects[ i ] != null )
                    {
                        m_extraContentObjects[ i ].SetActive( m_character == m_extraContentTypes[ i ] );
                    }
                }
            }

        }

        public void Lock( bool bLock )
        {
            if( m_characterContentLocked != null )
            {
                m_characterContentLocked.SetActive( bLock );
            }
        }
        #endregion
    }

}
