/*
 * The general information dialog: a title, a message and up to three buttons (positive, negative,
 * close), all described by the DisplayProperties it is shown with. Its texts are bound properties
 * read by the dialog's labels. The positive button closes the dialog and runs the confirmation
 * callback; the negative and close buttons just close it.
 */
using Lorsalio.Localisation;

namespace SonicDash.UI
{
    /// <summary>
    /// Show copies everything from its DisplayProperties into properties that the labels read, and
    /// the two buttons share one stored callback, so the confirmation action can run at most once
    /// for each Show.
    /// </summary>
    public class DialogGeneralInformation : DialogPage
    {
        /// <summary>
        /// A parameterless action that the dialog runs when the positive button confirms.
        /// </summary>
        public delegate void DialogOperation();

        /// <summary>
        /// Any field left unset gives a blank text or a hidden option: an id left at its default
        /// reads as an empty string, both bools default to false, and a null callback makes the
        /// positive button only close the dialog.
        /// </summary>
        public class DisplayProperties : DialogPageData
        {
            public LanguageStringIdentifier m_titleID;
            public LanguageStringIdentifier m_informationLabelID;
            public LanguageStringIdentifier m_confirmationLabelID;
            public LanguageStringIdentifier m_positiveButtonLabelID;
            public LanguageStringIdentifier m_negativeButtonLabelID;
            public bool m_negativeButtonEnabled;
            public bool m_closeButtonEnabled;
            public DialogOperation m_confirmationCallback;
        }

        /// <summary>
        /// This is set on each Show, replacing any earlier callback. Both buttons clear it, so a
        /// later tap cannot run it again.
        /// </summary>
        private DialogOperation m_confirmationCallback;

        public string Title { get; private set; }

        public string Information { get; private set; }

        public string Confirmation { get; private set; }

        public string PositiveButtonLabel { get; private set; }

        public string NegativeButtonLabel { get; private set; }

        public bool NegativeButtonEnabled { get; private set; }

        public bool CloseButtonEnabled { get; private set; }

        public override void Show(object parameters)
        {
            base.Show(parameters);

            // A null parameter, or one of another type, falls back to empty properties. The dialog
            // then shows with blank texts, no negative or close button and no callback, and does
            // not throw.
            DisplayProperties properties = parameters as DisplayProperties ?? new DisplayProperties();
            Title = GetString(properties.m_titleID);
            Information = GetString(properties.m_informationLabelID);
            Confirmation = GetString(properties.m_confirmationLabelID);
            PositiveButtonLabel = GetString(properties.m_positiveButtonLabelID);
            NegativeButtonLabel = GetString(properties.m_negativeButtonLabelID);
            NegativeButtonEnabled = properties.m_negativeButtonEnabled;
            CloseButtonEnabled = properties.m_closeButtonEnabled;
            m_confirmationCallback = properties.m_confirmationCallback;
        }

        public void PositiveButton()
        {
            // The callback is taken out and the field cleared before Close, so a repeated tap
            // finds nothing to run. The callback itself runs only after Close has been called.
            DialogOperation callback = m_confirmationCallback;
            m_confirmationCallback = null;
            Close();
            if (callback != null)
            {
                callback();
            }
        }

        public void NegativeButton()
        {
            // The callback is dropped without being run.
            m_confirmationCallback = null;
            Close();
        }

        private static string GetString(LanguageStringIdentifier id)
        {
            // An id left at its default, or language strings that are not loaded yet, give an
            // empty string instead of a lookup.
            if (id == default(LanguageStringIdentifier) || HLLanguage.Strings == null)
            {
                return string.Empty;
            }
            return HLLanguage.Strings.GetString(id);
        }
    }
}
