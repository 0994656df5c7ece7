/*
 * The event pop-up overlay: a short message about the event being looked at, such as the hurry-up
 * warning when little time is left. ShowNext picks the message the overlay shows when it opens;
 * its label is bound to Message.
 */
using Lorsalio.Localisation;

namespace SonicDash.UI.Content
{
    public class EventPopUp : OverlayPage
    {
        public enum PopUpType
        {
            HurryUp,
        }

        private static PopUpType s_next = PopUpType.HurryUp;

        [DefaultPropertyValue("Hurry up!")]
        public string Message
        {
            get
            {
                switch (s_next)
                {
                    case PopUpType.HurryUp:
                        return HLLanguage.Strings.GetString(LanguageStringIdentifier.LABEL_EVENT_HURRY_UP);
                }
                return string.Empty;
            }
            set { }
        }

        public static void ShowNext(PopUpType type)
        {
            s_next = type;
        }
    }
}
