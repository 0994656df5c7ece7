/*
 * A single shared dialog stack, reached through Instance because the constructor is private, that
 * turns DialogPageIdentifier values into the int ids PageStackSystem works with. Each method
 * forwards to one base member: adding on top, at the base or before the current page, closing
 * pages, and checking whether a page is in the stack.
 */
namespace SonicDash.UI
{
    public sealed class DialogSystem : PageStackSystem<DialogPage>
    {
        private DialogSystem() {}

        public static readonly DialogSystem Instance = new DialogSystem();

        public void ShowPage(DialogPageIdentifier identifier, object data = null, OnPageLoaded onLoadedCallback = null)
        {
            AddPage((int)identifier, data, onLoadedCallback, false);
        }

        public void EnqueuePage(DialogPageIdentifier identifier, object data = null, OnPageLoaded onLoadedCallback = null)
        {
            AddPageAtBase((int)identifier, data, onLoadedCallback);
        }

        public void EnqueuePageAfterCurrent(DialogPageIdentifier identifier, object data = null, OnPageLoaded onLoadedCallback = null)
        {
            AddPageBeforeCurrent((int)identifier, data, onLoadedCallback);
        }

        public void CloseCurrentPage()
        {
            CloseCurrent(true);
        }

        /// <summary>
        /// Hides the inherited member with new, but only forwards to it.
        /// </summary>
        public new void CloseAllPages()
        {
            base.CloseAllPages();
        }

        public void CloseAllPagesExcept(DialogPageIdentifier identifier)
        {
            base.CloseAllPagesExcept((int)identifier);
        }

        public bool IsPageOpen(DialogPageIdentifier identifier)
        {
            return IsPageInStack((int)identifier);
        }
    }
}
