/*
 * Engine stand-in: the trigger part of physics, run by EngineLoop after FixedUpdate. A collider
 * under a Rigidbody that starts or stops overlapping another collider (their world-space boxes
 * meet) sends OnTriggerEnter or OnTriggerExit, with the other collider, to the scripts on each
 * collider's GameObject. A collider switched off by a script earlier in the pass gets no further
 * OnTriggerEnter, nor is it named in one. There is no other simulation.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class TriggerPass
    {
        private static HashSet<KeyValuePair<Collider, Collider>> s_touching = new HashSet<KeyValuePair<Collider, Collider>>();

        internal static void Run()
        {
            List<Collider> colliders = new List<Collider>();
            List<Rigidbody> bodies = new List<Rigidbody>();
            List<Bounds> bounds = new List<Bounds>();
            foreach (Object found in Object.FindObjectsOfType(typeof(Collider)))
            {
                Collider collider = (Collider)found;
                if (collider.enabled)
                {
                    colliders.Add(collider);
                    bodies.Add(collider.GetComponentInParent<Rigidbody>());
                    bounds.Add(WorldBounds(collider));
                }
            }
            HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < colliders.Count; i++)
            {
                if (bodies[i] == null)
                {
                    continue;
                }
                for (int j = 0; j < colliders.Count; j++)
                {
                    // Overlap here is only a meeting of world-space axis-aligned boxes, and no
                    // trigger flag exists or is checked, so any two overlapping colliders count;
                    // the engine tests the true shapes and sends trigger messages only when one of
                    // the pair is a trigger.
                    if (i != j && bodies[j] != bodies[i] && (bodies[j] == null || j > i) && bounds[i].Intersects(bounds[j]))
                    {
                        touching.Add(new KeyValuePair<Collider, Collider>(colliders[i], colliders[j]));
                    }
                }
            }
            foreach (KeyValuePair<Collider, Collider> pair in new List<KeyValuePair<Collider, Collider>>(touching))
            {
                if (!Live(pair.Key) || !Live(pair.Value))
                {
                    touching.Remove(pair);
                }
                else if (!s_touching.Contains(pair))
                {
                    Send(pair, "OnTriggerEnter");
                }
            }
            // No OnTriggerStay is sent for pairs that keep touching, unlike the engine, which
            // sends it every physics step.
            foreach (KeyValuePair<Collider, Collider> pair in s_touching)
            {
                if (!touching.Contains(pair) && pair.Key != null && pair.Value != null)
                {
                    Send(pair, "OnTriggerExit");
                }
            }
            s_touching = touching;
        }

        private static void Send(KeyValuePair<Collider, Collider> pair, string message)
        {
            pair.Key.gameObject.SendMessage(message, pair.Value, SendMessageOptions.DontRequireReceiver);
            if (pair.Value != null && pair.Key != null && (message != "OnTriggerEnter" || (Live(pair.Key) && Live(pair.Value))))
            {
                pair.Value.gameObject.SendMessage(message, pair.Key, SendMessageOptions.DontRequireReceiver);
            }
        }

        private static bool Live(Collider collider)
        {
            return collider != null && collider.enabled && collider.gameObject.activeInHierarchy;
        }

        private static Bounds WorldBounds(Collider collider)
        {
            Vector3 center = Vector3.zero;
            Vector3 half = Vector3.one * 0.5f;
            BoxCollider box = collider as BoxCollider;
            SphereCollider sphere = collider as SphereCollider;
            if (box != null)
            {
                center = box.center;
                half = box.size * 0.5f;
            }
            else if (sphere != null)
            {
                center = sphere.center;
                half = Vector3.one * sphere.radius;
            }
            Transform transform = collider.transform;
            Bounds bounds = new Bounds(transform.TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z);
                bounds.Encapsulate(transform.TransformPoint(center + corner));
            }
            return bounds;
        }
    }
}
