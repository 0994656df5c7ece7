/*
 * Opens the general information dialog with the passed display properties, either at once on top
 * of any other dialog or queued behind the dialogs already waiting.
 */
namespace SonicDash.UI
{
    public static class DialogGeneralInformationHelper
    {
        public static void OpenDialogGeneralInformation(DialogGeneralInformation.DisplayProperties properties, bool showImmediately)
        {
            if (showImmediately)
            {
                DialogSystem.Instance.ShowPage(DialogPageIdentifier.general_information, properties);
            }
            else
            {
                DialogSystem.Instance.EnqueuePage(DialogPageIdentifier.general_information, properties);
            }
        }
    }
}
