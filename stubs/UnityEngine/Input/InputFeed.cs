/*
 * Engine stand-in: the queue of device input that the host feeds through EngineLoop. Each entry
 * is what the device reports in one frame; RunFrame takes the next entry before any script runs.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class InputFeed
    {
        internal class Frame
        {
            public readonly List<KeyCode> Down = new List<KeyCode>();
            public readonly List<Touch> Touches = new List<Touch>();
        }

        private static readonly List<Frame> s_pending = new List<Frame>();

        internal static Frame Current { get; private set; } = new Frame();

        private static Frame Pending(int index)
        {
            while (s_pending.Count <= index)
            {
                s_pending.Add(new Frame());
            }
            return s_pending[index];
        }

        internal static void PressKey(KeyCode key)
        {
            Pending(0).Down.Add(key);
        }

        /// <summary>Queues one finger's path, a point a frame, from the first frame with no touch.</summary>
        internal static void TouchPath(Vector2[] points)
        {
            int first = s_pending.FindLastIndex(f => f.Touches.Count > 0) + 1;
            for (int i = 0; i < points.Length; i++)
            {
                Touch touch = new Touch();
                touch.position = points[i];
                touch.phase = i == 0 ? TouchPhase.Began : i == points.Length - 1 ? TouchPhase.Ended : TouchPhase.Moved;
                Pending(first + i).Touches.Add(touch);
            }
        }

        /// <summary>Queues a swipe of one inch from the middle of the screen: began, three moves, ended.</summary>
        internal static void Swipe(string direction)
        {
            Vector2 step;
            switch (direction)
            {
                case "left": step = new Vector2(-1.0f, 0.0f); break;
                case "right": step = new Vector2(1.0f, 0.0f); break;
                case "up": step = new Vector2(0.0f, 1.0f); break;
                case "down": step = new Vector2(0.0f, -1.0f); break;
                default: throw new ArgumentException("unknown swipe direction " + direction);
            }
            Vector2 start = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
            Vector2[] points = new Vector2[5];
            for (int i = 0; i < points.Length; i++)
            {
                points[i] = start + step * (Screen.dpi * Mathf.Min(i, 3) / 3.0f);
            }
            TouchPath(points);
        }

        internal static void Reset()
        {
            s_pending.Clear();
            Current = new Frame();
        }

        internal static void NextFrame()
        {
            if (s_pending.Count > 0)
            {
                Current = s_pending[0];
                s_pending.RemoveAt(0);
            }
            else if (Current.Down.Count > 0 || Current.Touches.Count > 0)
            {
                Current = new Frame();
            }
        }
    }
}
