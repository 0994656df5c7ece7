/*
 * Engine stand-in: THE HOST'S HOOK. The host (host/) and the tests call RunFrame to run one frame
 * as the engine would: Start for new scripts, FixedUpdate, Update, due Invokes, coroutines,
 * animation events, LateUpdate, end-of-frame coroutines, then the deferred Destroys. Time moves
 * on by a fixed step each frame, so runs repeat exactly. They also feed the device's input here (PressKey, Tap,
 * Swipe); each frame takes its share before any script runs. Nothing in the
 * game's scripts calls this class.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float FrameStep = 1.0f / 30.0f;

        private class Invocation
        {
            public MonoBehaviour Target;
            public string MethodName;
            public float Due;
        }

        private static readonly List<Component> s_components = new List<Component>();
        private static readonly List<Component> s_pendingStart = new List<Component>();
        private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        private static readonly List<Invocation> s_invokes = new List<Invocation>();
        private static readonly List<KeyValuePair<Object, float>> s_destroys = new List<KeyValuePair<Object, float>>();

        internal static void Register(Component component)
        {
            if (component is MonoBehaviour)
            {
                s_components.Add(component);
                s_pendingStart.Add(component);
            }
        }

        internal static void Forget(Component component)
        {
            s_components.Remove(component);
            s_pendingStart.Remove(component);
            if (component is MonoBehaviour)
            {
                StopCoroutines((MonoBehaviour)component, c => true);
                CancelInvokes((MonoBehaviour)component);
            }
        }

        internal static void ScheduleDestroy(Object target, float time)
        {
            s_destroys.Add(new KeyValuePair<Object, float>(target, time));
        }

        /// <summary>Runs one frame.</summary>
        public static void RunFrame()
        {
            Time.Advance(FrameStep);
            InputFeed.NextFrame();
            RunStarts();
            Broadcast("FixedUpdate");
            TriggerPass.Run();
            Broadcast("Update");
            RunInvokes();
            RunCoroutines(false);
            Animator.RunEvents();
            Broadcast("LateUpdate");
            UI.CanvasUpdateRegistry.PerformUpdate();
            RunCoroutines(true);
            RunDestroys();
        }

        /// <summary>Runs the given number of frames.</summary>
        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                RunFrame();
            }
        }

        /// <summary>Runs frames until the condition holds or the limit is reached; returns whether it held.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames && !condition(); i++)
            {
                RunFrame();
            }
            return condition();
        }

        /// <summary>Presses a key in the next frame (GetKeyDown).</summary>
        public static void PressKey(KeyCode key)
        {
            InputFeed.PressKey(key);
        }

        /// <summary>Queues a tap: a touch that begins in one frame and ends in the next at the same place.</summary>
        public static void Tap(Vector2 position)
        {
            InputFeed.TouchPath(new Vector2[] { position, position });
        }

        /// <summary>Queues a swipe ("left", "right", "up" or "down") of one inch from the middle of the screen over five frames.</summary>
        public static void Swipe(string direction)
        {
            InputFeed.Swipe(direction);
        }

        /// <summary>Sends an application message (OnApplicationPause, OnApplicationFocus, OnApplicationQuit) to every live script; on quit the PlayerPrefs are saved, as the engine does.</summary>
        public static void SendApplicationMessage(string message, object value)
        {
            foreach (Component component in s_components.ToArray())
            {
                if (!component.m_destroyed)
                {
                    Messages.Send(component, message, value);
                }
            }
            if (message == "OnApplicationQuit")
            {
                PlayerPrefs.SaveIfUsed();
            }
        }

        /// <summary>Destroys every object and clears pending work and time, as a new start of the program would.</summary>
        public static void Reset()
        {
            foreach (GameObject gameObject in GameObject.AllLive())
            {
                if (gameObject.transform.parent == null)
                {
                    gameObject.DestroyNow();
                }
            }
            s_components.Clear();
            s_pendingStart.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_destroys.Clear();
            Time.Reset();
            InputFeed.Reset();
            UI.CanvasUpdateRegistry.Reset();
        }

        private static void RunStarts()
        {
            foreach (Component component in s_pendingStart.ToArray())
            {
                if (((Behaviour)component).isActiveAndEnabled && !component.m_destroyed)
                {
                    s_pendingStart.Remove(component);
                    Messages.Send(component, "Start", null);
                }
            }
        }

        private static void Broadcast(string message)
        {
            foreach (Component component in s_components.ToArray())
            {
                if (!component.m_destroyed && !s_pendingStart.Contains(component) && ((Behaviour)component).isActiveAndEnabled)
                {
                    Messages.Send(component, message, null);
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(owner, routine);
            s_coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine coroutine in s_coroutines.ToArray())
            {
                if (coroutine.Owner == owner && match(coroutine))
                {
                    coroutine.Finished = true;
                    s_coroutines.Remove(coroutine);
                }
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine coroutine in s_coroutines.ToArray())
            {
                if (!coroutine.Finished && coroutine.IsReady(endOfFrame))
                {
                    coroutine.Step();
                }
            }
            s_coroutines.RemoveAll(c => c.Finished);
        }

        internal static void AddInvoke(MonoBehaviour target, string methodName, float time)
        {
            s_invokes.Add(new Invocation { Target = target, MethodName = methodName, Due = Time.time + time });
        }

        internal static void CancelInvokes(MonoBehaviour target)
        {
            s_invokes.RemoveAll(i => i.Target == target);
        }

        private static void RunInvokes()
        {
            foreach (Invocation invocation in s_invokes.ToArray())
            {
                if (invocation.Due > Time.time || !s_invokes.Contains(invocation))
                {
                    continue;
                }
                s_invokes.Remove(invocation);
                if (invocation.Target != null && invocation.Target.isActiveAndEnabled)
                {
                    Messages.Send(invocation.Target, invocation.MethodName, null);
                }
            }
        }

        private static void RunDestroys()
        {
            foreach (KeyValuePair<Object, float> entry in s_destroys.ToArray())
            {
                if (entry.Value <= Time.time)
                {
                    s_destroys.Remove(entry);
                    Object.DestroyImmediate(entry.Key);
                }
            }
        }
    }
}
