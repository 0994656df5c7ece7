/*
 * Supplies the text for the won-VIP dialog: a localised description with the VIP hours filled in,
 * using the extension wording when VipExtension is set.
 */
using SonicDash;
using UnityEngine;
using Lorsalio.Localisation;
using Sirenix.OdinInspector;
using Lorsalio;

namespace SonicDash.UI
{
    public class WonVipDialog : MonoBehaviour 
    {
        //-------------------------------------------------------------------------
        // Member Data
        //-------------------------------------------------------------------------

		public int VipHours { get; set; }

		public bool VipExtension { get; set; }

		[HideInInspector]
		[DefaultPropertyValue(true)]
		public bool m_showRewardText { get; set; }

        //-------------------------------------------------------------------------
        // External Interface
        //-------------------------------------------------------------------------

        // Description

        public string VipDescription
        {
            get
            {
                // Falls back to fixed text when localisation strings are not loaded.
                if (HLLanguage.Strings != null)
                {
					if(VipExtension) {
	                    return string.Format(HLLanguage.Strings.GetString(LanguageStringIdentifier.INBOX_VIP_EXTRA_DESCRIPTION), VipHours);
					}
					else {
	                    return string.Format(HLLanguage.Strings.GetString(LanguageStringIdentifier.INBOX_VIP_DESCRIPTION), VipHours);
					}
                }

                return "VIP Prize Text";
            }
            private set { }
        }

		public bool showRewardText
		{
			set
			{
				// Set VipHours first: the stored flag is true only when value is true and VipHours
				// is nonzero, so 0 hours hides the reward text.
				m_showRewardText = value && VipHours != 0;
			}
		}
    }
}
