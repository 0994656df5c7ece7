/*
 * A stack of pages with history, the base of the menu and dialog systems. Requests change the
 * stack at once; the page on top of the stack is the one shown. When the top changes, the shown
 * page runs its hide transition first and the new top is shown after it, so requests made while a
 * transition runs are taken up when it ends. Pages come from the GuiPageRegistry by id.
 */
using System;
using System.Collections.Generic;

namespace SonicDash.UI
{
    public abstract class PageStackSystem<T> where T : GuiPage
    {
        public delegate void OnPageLoaded(T page);

        public enum State
        {
            Closed,
            Opening,
            Open,
            Closing,
        }

        private class Entry
        {
            public int m_id;
            public object m_data;
            public OnPageLoaded m_onLoaded;
        }

        private readonly List<Entry> m_stack = new List<Entry>();
        private Entry m_shownEntry;
        private T m_currentPage;
        private State m_state = State.Closed;
        private int m_nextPageID;
        private bool m_systemOpen;

        public event Action OnSystemOpened;
        public event Action OnSystemClosed;

        protected PageStackSystem() { }

        /// <summary>
        /// The page shown now (also while it transitions out), or null.
        /// </summary>
        public T CurrentPage
        {
            get { return m_currentPage; }
        }

        public int CurrentPageID
        {
            get { return m_shownEntry != null ? m_shownEntry.m_id : 0; }
        }

        /// <summary>
        /// The id of the page that will be shown once the current one has closed, or 0.
        /// </summary>
        public int NextPageID
        {
            get { return m_nextPageID; }
        }

        public State CurrentState
        {
            get { return m_state; }
        }

        public bool Empty
        {
            get { return m_stack.Count == 0 && m_currentPage == null; }
        }

        public bool CanMoveBack
        {
            get { return m_stack.Count > 1; }
        }

        protected void AddPage(int id, object data, OnPageLoaded onLoaded, bool replaceCurrent)
        {
            if (replaceCurrent && m_stack.Count > 0)
            {
                m_stack.RemoveAt(m_stack.Count - 1);
            }
            m_stack.Add(NewEntry(id, data, onLoaded));
            Sync(true);
        }

        protected void AddPageAtBase(int id, object data, OnPageLoaded onLoaded)
        {
            m_stack.Insert(0, NewEntry(id, data, onLoaded));
            Sync(true);
        }

        protected void AddPageBeforeCurrent(int id, object data, OnPageLoaded onLoaded)
        {
            m_stack.Insert(Math.Max(0, m_stack.Count - 1), NewEntry(id, data, onLoaded));
            Sync(true);
        }

        /// <summary>
        /// Closes the top page; the one beneath it, if any, is shown again.
        /// </summary>
        protected void CloseCurrent(bool useTransition)
        {
            if (m_stack.Count > 0)
            {
                m_stack.RemoveAt(m_stack.Count - 1);
                Sync(useTransition);
            }
        }

        public void CloseAllPages()
        {
            m_stack.Clear();
            Sync(true);
        }

        public void CloseAllPagesExcept(int id)
        {
            m_stack.RemoveAll(entry => entry.m_id != id);
            Sync(true);
        }

        public bool IsPageInStack(int id)
        {
            return m_stack.Exists(entry => entry.m_id == id);
        }

        public void MoveToPreviousPage()
        {
            if (CanMoveBack)
            {
                CloseCurrent(true);
            }
        }

        /// <summary>
        /// Whether a navigation request would be acted on now rather than after a running transition.
        /// </summary>
        public bool CanLeaveCurrentPage()
        {
            return m_state == State.Open;
        }

        /// <summary>
        /// Forgets every page, as at the game's start: pages of an earlier start are gone with their scenes.
        /// </summary>
        public void Reset()
        {
            m_stack.Clear();
            m_shownEntry = null;
            m_currentPage = null;
            m_nextPageID = 0;
            m_state = State.Closed;
            m_systemOpen = false;
        }

        protected virtual void OnPageClosing() { }

        protected virtual void OnPageOpening() { }

        protected virtual void OnPageOpened() { }

        protected virtual void OnPageClosed() { }

        protected virtual void OnNoLongerEmpty() { }

        protected virtual void OnEmpty() { }

        private static Entry NewEntry(int id, object data, OnPageLoaded onLoaded)
        {
            Entry entry = new Entry();
            entry.m_id = id;
            entry.m_data = data;
            entry.m_onLoaded = onLoaded;
            return entry;
        }

        /// <summary>
        /// Brings the shown page in line with the top of the stack: hides the shown page if it is no
        /// longer on top, then shows the top. Does nothing while a transition runs; the transition's
        /// end calls it again.
        /// </summary>
        private void Sync(bool useTransition)
        {
            if (m_state == State.Opening || m_state == State.Closing)
            {
                return;
            }
            Entry top = m_stack.Count > 0 ? m_stack[m_stack.Count - 1] : null;
            if (top == m_shownEntry)
            {
                return;
            }
            if (m_currentPage != null)
            {
                m_nextPageID = top != null ? top.m_id : 0;
                m_state = State.Closing;
                OnPageClosing();
                m_currentPage.BeginHide(useTransition, PageHidden);
                return;
            }

            m_shownEntry = top;
            m_currentPage = GuiPageRegistry.Instance.LoadPage<T>(top.m_id);
            m_state = State.Opening;
            if (!m_systemOpen)
            {
                m_systemOpen = true;
                OnNoLongerEmpty();
                if (OnSystemOpened != null)
                {
                    OnSystemOpened();
                }
            }
            if (top.m_onLoaded != null)
            {
                OnPageLoaded onLoaded = top.m_onLoaded;
                top.m_onLoaded = null;
                onLoaded(m_currentPage);
            }
            OnPageOpening();
            m_currentPage.BeginShow(top.m_data, PageShown);
        }

        private void PageShown()
        {
            m_state = State.Open;
            OnPageOpened();
            Sync(true);
        }

        private void PageHidden()
        {
            OnPageClosed();
            m_currentPage = null;
            m_shownEntry = null;
            m_nextPageID = 0;
            m_state = State.Closed;
            if (m_stack.Count == 0)
            {
                m_systemOpen = false;
                OnEmpty();
                if (OnSystemClosed != null)
                {
                    OnSystemClosed();
                }
            }
            Sync(true);
        }
    }
}
