using UnityEngine;
using System;

namespace SonicDash.UI
{
    /// <summary>
    /// This class manages the menu system's navigation, and is a singleton object.
    /// </summary>
    public sealed class MenuSystem : PageStackSystem<MenuPage>
    {
        private MenuSystem() { }

        /// <summary>
        /// The single instance of MenuSystem.
        /// </summary>
        public static readonly MenuSystem Instance = new MenuSystem();

        /// <summary>
        /// Moves the page system to the passed page. Any parameters will have been used or passed along to the
        /// destination page at this point.
        /// </summary>
        /// <param name="identifier">The id of the page to switch to.</param>
        /// <param name="replaceCurrent">Whether replace the current page in the history, instead of or not adding it to the stack.</param>
        /// <param name="onLoadedCallback">A function to run when this page has loaded, or null if nothing needs to happen.</param>
        public void MoveToPage(MenuPageIdentifier identifier, bool replaceCurrent, OnPageLoaded onLoadedCallback = null)
        {
            AddPage((int)identifier, null, onLoadedCallback, replaceCurrent);
        }

        /// <summary>
        /// Moves the page system to the passed page. Any parameters will have been used or passed along to the
        /// destination page at this point.
        /// </summary>
        /// <param name="identifier">The id of the page to switch to.</param>
        /// <param name="onLoadedCallback">A function to run when this page has loaded, or null if nothing needs to happen.</param>
        public void MoveToPage(MenuPageIdentifier identifier, OnPageLoaded onLoadedCallback = null)
        {
            MoveToPage(identifier, false, onLoadedCallback);
        }

        /// <summary>
        /// Moves the page system to the passed page, with data passed to the next page's Show method.
        /// </summary>
        /// <param name="identifier">The id of the page to switch to.</param>
        /// <param name="replaceCurrent">Whether replace the current page in the history, instead of or not adding it to the stack.</param>
        /// <param name="data">Optional arbitrary data to pass to the new page.</param>
        /// <param name="onLoadedCallback">A function to run when this page has loaded, or null if nothing needs to happen.</param>
        public void MoveToPageWithData(MenuPageIdentifier identifier, bool replaceCurrent, object data, OnPageLoaded onLoadedCallback = null)
        {
            AddPage((int)identifier, data, onLoadedCallback, replaceCurrent);
        }

        /// <summary>
        /// Moves to the previous page in the history stack, if there is one.
        /// </summary>
        public void MoveToPreviousPage()
        {
            base.MoveToPreviousPage();
        }

        /// <summary>
        /// Closes all in-history menus.
        /// </summary>
        public void CloseAllPages()
        {
            base.CloseAllPages();
        }

        /// <summary>
        /// Returns whether the current page can be left. Use this method to prevent screen rotation on some menu pages.
        /// </summary>
        /// <returns>Whether leaving the current page would result in a menu system state change, no matter how minute.</returns>
        public bool CanLeaveCurrentPage()
        {
            return base.CanLeaveCurrentPage();
        }

        /// <summary>
        /// Called before the current page will close as a result of navigation.
        /// </summary>
        protected override void OnPageClosing()
        {
            HLEventDispatch.GenerateEvent("MenuSystemPageClosing", CurrentPage);
        }

        /// <summary>
        /// Called before a new page is shown as a result of navigation.
        /// </summary>
        protected override void OnPageOpening()
        {
            HLEventDispatch.GenerateEvent("MenuSystemPageOpening", CurrentPage);
        }

        /// <summary>
        /// Called when navigation results in a new page being shown.
        /// </summary>
        protected override void OnPageOpened()
        {
            HLEventDispatch.GenerateEvent("MenuSystemPageOpened", CurrentPage);
        }

        /// <summary>
        /// Called immediately after a page has been closed as a result of
        /// menu navigation.
        /// </summary>
        protected override void OnPageClosed()
        {
            HLEventDispatch.GenerateEvent("MenuSystemPageClosed", CurrentPage);
        }

        /// <summary>
        /// Called if the page system was empy, and now contains exactly one page.
        /// </summary>
        protected override void OnNoLongerEmpty()
        {
            HLEventDispatch.GenerateEvent("MenuSystemOpened");
        }

        /// <summary>
        /// Called after the last page in the system was closed.
        /// </summary>
        protected override void OnEmpty()
        {
            HLEventDispatch.GenerateEvent("MenuSystemClosed");
        }
    }
}
