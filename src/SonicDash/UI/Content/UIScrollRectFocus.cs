/*
 * Scrolls a vertical list so that one of its items is in view: the list's scroll position follows
 * the item's place among the list's shown items, top to bottom. A smooth focus glides there over
 * m_focusTime seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace SonicDash.UI.Content
{
    public class UIScrollRectFocus : MonoBehaviour
    {
        [SerializeField]
        private ScrollRect m_scrollRect;

        [SerializeField]
        private float m_focusTime = 0.3f;

        public void SetSelectedItem(GameObject item, bool smooth)
        {
            Transform content = m_scrollRect.content;
            int place = 0;
            int count = 0;
            for (int i = 0; i < content.childCount; ++i)
            {
                GameObject child = content.GetChild(i).gameObject;
                if (child == item)
                {
                    place = count;
                }
                if (child.activeSelf)
                {
                    ++count;
                }
            }

            float target = count > 1 ? 1.0f - (float)place / (count - 1) : 1.0f;
            StopAllCoroutines();
            if (smooth && gameObject.activeInHierarchy)
            {
                StartCoroutine(Glide(target));
            }
            else
            {
                m_scrollRect.verticalNormalizedPosition = target;
            }
        }

        private IEnumerator Glide(float target)
        {
            float start = m_scrollRect.verticalNormalizedPosition;
            for (float time = 0.0f; time < m_focusTime; time += Time.deltaTime)
            {
                m_scrollRect.verticalNormalizedPosition = Mathf.Lerp(start, target, time / m_focusTime);
                yield return null;
            }
            m_scrollRect.verticalNormalizedPosition = target;
        }
    }
}
