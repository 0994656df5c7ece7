using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine;

using SonicDash.AgeLimit;

namespace SonicDash.UI.Content
{
    // Used for cycling through the various bits of content that appear in the social bar - i.e. inbox, progress ladders, leaderboards.
    public class SocialBarController : MonoBehaviour
    {
        [Serializable]
        public class SocialBarContent
        {
            [SerializeField]
            public bool m_includeInCycle = false;
            [SerializeField]
            public bool m_ageGated = false;
            [SerializeField]
            public GameObject m_gameObject = null;
            [SerializeField]
            public UnityEvent m_showContent = null;
            [SerializeField]
            public UnityEvent m_hideContent = null;
            [SerializeField]
            public string m_contentName = string.Empty;
        }

        public enum SocialBarLocation
        {
            None,
            ProgressLadder,
            LeaderBoard
        }

        [SerializeField]
        List<SocialBarContent> m_contentList;
        List<int> m_enabledContent;

        int m_currentContent;

        [SerializeField]
        float m_cycleFrequencyInSeconds = 15.0f;
        float m_timer = -1.0f;

        void OnEnable()
        {
            // initial setting
            if (m_enabledContent == null)
            {
                m_enabledContent = new List<int>();
            }

            m_enabledContent.Clear();

            for (int i = 0; i < m_contentList.Count; i++)
            {
                if (m_contentList[i].m_includeInCycle)
                {
                    //  If we are old enough - or we are not old enough but the content is NOT age gated - or we are not old enough and the content IS age gated and we ARE NOT facebook logged in, then add it to visible list
                    if (MonoSingleton<AgeLimitManager>.Instance.IsOldEnough
                        || (!m_contentList[i].m_ageGated)
                        || (m_contentList[i].m_ageGated && !SLPluginSocial.IsSocialLoggedIn()))
                    {
                        m_enabledContent.Add(i);
                    }
                }
            }

            UpdateContent();
        }

        void Update()
        {
            if (m_enabledContent != null && m_enabledContent.Count > 1)
            {
                if (m_timer < 0.0f)
                {
                    m_timer = m_cycleFrequencyInSeconds;

                    UpdateContent();
                }
                else
                {
                    m_timer -= Time.deltaTime;
                }
            }
        }

        void UpdateContent()
        {
            RefreshFacebookContentState();

            if (m_enabledContent.Count == 0)
            {
                return;
            }

            m_currentContent++;

            if (m_currentContent >= m_enabledContent.Count)
            {
                m_currentContent = 0;
            }

            if (m_enabledContent[m_currentContent] < m_contentList.Count)
            {
                SwapContent(m_enabledContent[m_currentContent]);
            }
            else if (m_contentList != null && m_contentList[0] != null)
            {
                SwapContent(m_enabledContent[0]);
            }
        }

        void SwapContent(int contentToActivate)
        {
            if (m_contentList != null)
            {
                for (int i = 0; i < m_contentList.Count; i++)
                {
                    if (i == contentToActivate)
                    {
                        m_contentList[i].m_showContent.Invoke();
                    }
                    else if (m_contentList[i].m_gameObject.activeInHierarchy)
                    {
                        m_contentList[i].m_hideContent.Invoke();
                    }
                }
            }
        }

        // function used to refresh the state of content based upon fb login state, as fb login state is dynamic and we may need to remove facebook friends image from content.
        // Need to remove the age gated contend from the cycling content we display , once fb is logged in
        void RefreshFacebookContentState()
        {
            if (m_contentList != null)
            {
                for (int i = 0; i < m_contentList.Count; i++)
                {
                    if (m_contentList[i].m_ageGated)
                    {
                        if (!MonoSingleton<AgeLimitManager>.Instance.IsOldEnough &&
                             SLPluginSocial.IsSocialLoggedIn())
                        {
                            RemoveElementFromEnabledContent(i);
                        }
                    }
                }
            }
        }

        void RemoveElementFromEnabledContent(int value)
        {
            int indextoRemove = -1;

            // figure out the index
            if (m_enabledContent != null)
            {
                for (int i = 0; i < m_enabledContent.Count; i++)
                {
                    if (m_enabledContent[i] == value)
                    {
                        indextoRemove = i;
                    }
                }

                if (indextoRemove != -1)
                {
                    m_enabledContent.RemoveAt(indextoRemove);
                }
            }
        }
    }
}
