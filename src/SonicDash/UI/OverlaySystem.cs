/*
 * Shows and hides overlay pages (the in-game HUD, tutorial hints, menu backgrounds). Unlike menus
 * and dialogs overlays have no history: any number can be open at once, each shown or hidden on
 * its own. Pages come from the GuiPageRegistry by id.
 */
using System.Collections.Generic;

namespace SonicDash.UI
{
    public sealed class OverlaySystem
    {
        public static readonly OverlaySystem Instance = new OverlaySystem();

        private readonly Dictionary<int, OverlayPage> m_openPages = new Dictionary<int, OverlayPage>();

        private OverlaySystem() { }

        public void ShowPage(OverlayPageIdentifier identifier)
        {
            int id = (int)identifier;
            if (identifier == OverlayPageIdentifier.None || m_openPages.ContainsKey(id))
            {
                return;
            }
            OverlayPage page = GuiPageRegistry.Instance.LoadPage<OverlayPage>(id);
            m_openPages.Add(id, page);
            page.BeginShow(null, null);
        }

        public void HidePage(OverlayPageIdentifier identifier)
        {
            OverlayPage page;
            if (m_openPages.TryGetValue((int)identifier, out page))
            {
                m_openPages.Remove((int)identifier);
                page.BeginHide(true, null);
            }
        }

        public void HidePage(OverlayPage page)
        {
            foreach (KeyValuePair<int, OverlayPage> open in m_openPages)
            {
                if (open.Value == page)
                {
                    HidePage((OverlayPageIdentifier)open.Key);
                    return;
                }
            }
        }

        public void Reset()
        {
            m_openPages.Clear();
        }

        public bool IsOpen(OverlayPageIdentifier identifier)
        {
            return m_openPages.ContainsKey((int)identifier);
        }

        /// <summary>
        /// Readies the overlays of a run: the in-game HUD is shown, and for an event run the event
        /// overlay is loaded so that it can be shown at once when the run's intro ends.
        /// </summary>
        public void LoadInGameOverlays(SonicDash.Events.Event currentEvent)
        {
            ShowPage(OverlayPageIdentifier.ingameHUD);
            if (currentEvent != null)
            {
                GuiPageRegistry.Instance.LoadPage<OverlayPage>((int)OverlayPageIdentifier.ingame_event);
            }
        }
    }
}
