using UnityEngine;

namespace SonicDash.UI.Content
{
    /// <summary>
    /// General-purpose overlay containing a simple text message.
    /// </summary>
    public class GenericTextBox : OverlayPage
    {
        #region Variables

        [SerializeField]
        private PropertyReference m_textProperty = null;
        
        #endregion


        #region Methods

        /// <summary>
        /// Sets the text property.
        /// </summary>
        /// <param name="text">The text string to display.</param>
        public void SetText(string text)
        {
            m_textProperty.Set(text);
        }

        #endregion
    }
}
