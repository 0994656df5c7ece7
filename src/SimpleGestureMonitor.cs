/*
 * Turns the device's touches into the game's gestures: swipes left, right, up and down, taps and
 * double taps, and reports the device tilt. InputController pumps Update once a frame; a gesture
 * recognised in that frame reads as detected until the next Update. A touch becomes a swipe as soon
 * as it has moved far enough from where it began; one that ends before that is a tap, and a second
 * tap within DoubleTapTimeLimit of the first is a double tap.
 */
using UnityEngine;

public class SimpleGestureMonitor
{
    // The distance, as a share of the screen height, that a touch moves to become a swipe.
    private const float c_swipeScreenFraction = 0.04f;

    private static SimpleGestureMonitor s_instance;

    private float m_doubleTapTimeLimit = 0.5f;
    private int m_fingerId = -1;
    private Vector2 m_startPosition;
    private bool m_swipeRecognised;
    private float m_lastTapTime = float.MinValue;

    private bool m_swipeLeft;
    private bool m_swipeRight;
    private bool m_swipeUp;
    private bool m_swipeDown;
    private bool m_tap;
    private bool m_doubleTap;

    public static SimpleGestureMonitor Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new SimpleGestureMonitor();
            }
            return s_instance;
        }
    }

    public float DoubleTapTimeLimit
    {
        get { return m_doubleTapTimeLimit; }
        set { m_doubleTapTimeLimit = value; }
    }

    public Vector3 Tilt
    {
        get { return Input.acceleration; }
    }

    public bool SwipeLeftDetected()
    {
        return m_swipeLeft;
    }

    public bool SwipeRightDetected()
    {
        return m_swipeRight;
    }

    public bool SwipeUpDetected()
    {
        return m_swipeUp;
    }

    public bool SwipeDownDetected()
    {
        return m_swipeDown;
    }

    public bool TapDetected()
    {
        return m_tap;
    }

    public bool DoubleTapDetected()
    {
        return m_doubleTap;
    }

    public void Update()
    {
        m_swipeLeft = m_swipeRight = m_swipeUp = m_swipeDown = m_tap = m_doubleTap = false;
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            if (touch.phase == TouchPhase.Began)
            {
                if (m_fingerId < 0)
                {
                    m_fingerId = touch.fingerId;
                    m_startPosition = touch.position;
                    m_swipeRecognised = false;
                }
                continue;
            }
            if (touch.fingerId != m_fingerId)
            {
                continue;
            }
            if (!m_swipeRecognised && touch.phase != TouchPhase.Canceled)
            {
                m_swipeRecognised = RecogniseSwipe(touch.position - m_startPosition);
            }
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                if (!m_swipeRecognised && touch.phase == TouchPhase.Ended)
                {
                    RecogniseTap();
                }
                m_fingerId = -1;
            }
        }
    }

    private bool RecogniseSwipe(Vector2 delta)
    {
        float swipeDistance = Screen.height * c_swipeScreenFraction;
        if (delta.magnitude < swipeDistance)
        {
            return false;
        }
        if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
        {
            m_swipeRight = delta.x > 0.0f;
            m_swipeLeft = !m_swipeRight;
        }
        else
        {
            m_swipeUp = delta.y > 0.0f;
            m_swipeDown = !m_swipeUp;
        }
        return true;
    }

    private void RecogniseTap()
    {
        float now = Time.realtimeSinceStartup;
        if (now - m_lastTapTime <= m_doubleTapTimeLimit)
        {
            m_doubleTap = true;
            m_lastTapTime = float.MinValue;
        }
        else
        {
            m_tap = true;
            m_lastTapTime = now;
        }
    }
}
