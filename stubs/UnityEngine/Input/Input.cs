/*
 * Engine stand-in: the device's input as the scripts read it, frame by frame, from what the host
 * fed through EngineLoop (PressKey, TouchPath, Tap, Swipe, SetAcceleration). The first finger
 * also drives the mouse, as the engine simulates the mouse with touches.
 */
namespace UnityEngine
{
    public static class Input
    {
        private static Vector3 s_mousePosition;

        public static Gyroscope gyro { get; } = new Gyroscope();
        public static Vector3 acceleration { get; internal set; } = new Vector3(0.0f, 0.0f, -1.0f);

        public static bool GetKey(KeyCode key)
        {
            return InputFeed.Current.Down.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return InputFeed.Current.Down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return InputFeed.Current.Up.Contains(key);
        }

        public static int touchCount
        {
            get { return InputFeed.Current.Touches.Count; }
        }

        public static Touch GetTouch(int index)
        {
            return InputFeed.Current.Touches[index];
        }

        public static Vector3 mousePosition
        {
            get
            {
                if (touchCount > 0)
                {
                    s_mousePosition = GetTouch(0).position;
                }
                return s_mousePosition;
            }
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && touchCount > 0 && GetTouch(0).phase != TouchPhase.Ended && GetTouch(0).phase != TouchPhase.Canceled;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && touchCount > 0 && GetTouch(0).phase == TouchPhase.Began;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && touchCount > 0 && GetTouch(0).phase == TouchPhase.Ended;
        }
    }
}
