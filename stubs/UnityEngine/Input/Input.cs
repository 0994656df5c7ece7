/*
 * Engine stand-in: the device's input as the scripts read it, frame by frame, from what the host
 * fed through EngineLoop (PressKey, Tap, Swipe).
 */
namespace UnityEngine
{
    public static class Input
    {
        public static Gyroscope gyro { get; } = new Gyroscope();
        public static Vector3 acceleration { get; } = new Vector3(0.0f, 0.0f, -1.0f);

        public static bool GetKeyDown(KeyCode key)
        {
            return InputFeed.Current.Down.Contains(key);
        }

        public static int touchCount
        {
            get { return InputFeed.Current.Touches.Count; }
        }

        public static Touch GetTouch(int index)
        {
            return InputFeed.Current.Touches[index];
        }
    }
}
