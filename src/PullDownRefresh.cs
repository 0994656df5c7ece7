/*
 * Turns a downward over-pull of a ScrollRect's content into a refresh event. Update measures the
 * pull each frame and publishes it through three read-only properties. The drag callbacks track
 * whether the finger is down, and the event fires on release only if the pull stayed past the full
 * distance long enough.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(ScrollRect))]
public class PullDownRefresh : MonoBehaviour, IDragHandler, IEndDragHandler
{
    [SerializeField] UnityEvent m_onRefresh = default(UnityEvent);
    [SerializeField] float m_refreshTime = 0.2f;
    [SerializeField] float m_dragDistance = 100.0f;
	[SerializeField] float m_dragMargin = 0.2f;

    private ScrollRect m_scrollRect;
    private RectTransform m_target;
    private float m_timer;
    private bool m_dragging;

	public bool StartedScrolledForRefresh { get; private set; }
	public float ProgressScrolledForRefresh { get; private set; }
    public bool EnoughScrolledForRefresh { get; private set; }

    void Start()
    {
        m_scrollRect = GetComponent<ScrollRect>();
        m_target = m_scrollRect.content.GetComponent<RectTransform>();
        m_timer = 0.0f;
        m_dragging = false;
    }

    void Update()
    {
		// Pulling the content down makes its y negative, so y = -150 with m_dragDistance 100 gives
		// 1.5. Started is true only strictly between m_dragMargin and 1.
		ProgressScrolledForRefresh = (m_target.anchoredPosition.y / -m_dragDistance);
		if(ProgressScrolledForRefresh > m_dragMargin && ProgressScrolledForRefresh < 1f)
		{
			StartedScrolledForRefresh = true;
		}
		else
		{
			StartedScrolledForRefresh = false;
		}
		
		if(m_dragging)
        {
            if (m_target != null && ProgressScrolledForRefresh >= 1f)
            {
                m_timer += Time.deltaTime;
                // OnDrag restarts the timer when a drag begins, so time builds up over
                // frames spent past the full distance during the current drag.
                if (m_timer > m_refreshTime)
                {
                    EnoughScrolledForRefresh = true;
                    StartedScrolledForRefresh = false;
                }
            }
            else if (m_target != null)
            {
                EnoughScrolledForRefresh = false;
                m_timer = 0.0f;
            }
        }

	}

    public void OnDrag(PointerEventData data)
    {
        if (!m_dragging)
            m_timer = 0.0f;
        m_dragging = true;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        m_dragging = false;

        if (EnoughScrolledForRefresh)
        {
            // State is cleared after the event so the next pull starts again from zero.
            m_onRefresh.Invoke();
			StartedScrolledForRefresh = false;
			ProgressScrolledForRefresh = 0f;
            EnoughScrolledForRefresh = false;
            m_timer = 0.0f;
        }
    }
}
