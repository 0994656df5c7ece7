/*
 * Engine stand-in: a scene object holding components and a transform. All live objects are kept
 * in one list, which Find, FindWithTag and the frame loop walk.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        private static readonly List<GameObject> s_live = new List<GameObject>();

        internal readonly List<Component> ComponentList = new List<Component>();
        private bool m_activeSelf = true;
        private Transform m_transform;

        /// <summary>
        /// Any string is accepted as a tag in this stub, unlike Unity, which throws when a tag is
        /// set that the project does not define.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept as the layer in this stub, unlike Unity, which accepts only layers 0 to
        /// 31.
        /// </summary>
        public int layer { get; set; }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, new Type[0])
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            m_transform = rect ? new RectTransform() : new Transform();
            Attach(m_transform);
            s_live.Add(this);
            foreach (Type type in components)
            {
                if (type != typeof(RectTransform) && type != typeof(Transform))
                {
                    AddComponent(type);
                }
            }
        }

        internal static List<GameObject> AllLive()
        {
            return new List<GameObject>(s_live);
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Transform transform
        {
            get { return m_transform; }
        }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = m_transform.parent;
                return m_activeSelf && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (value == m_activeSelf)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            if (!value && wasActive)
            {
                Messages.Deactivate(this);
            }
            m_activeSelf = value;
            if (value && activeInHierarchy)
            {
                Messages.Activate(this);
            }
        }

        internal void Attach(Component component)
        {
            component.m_gameObject = this;
            ComponentList.Add(component);
        }

        internal void ReplaceTransform(Transform replacement)
        {
            replacement.CopyFrom(m_transform);
            ComponentList[ComponentList.IndexOf(m_transform)] = replacement;
            replacement.m_gameObject = this;
            m_transform = replacement;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform))
            {
                if (!(m_transform is RectTransform))
                {
                    ReplaceTransform(new RectTransform());
                }
                return m_transform;
            }
            Component component = (Component)Activator.CreateInstance(componentType, true);
            Serializer.ApplyDefaults(component);
            Attach(component);
            foreach (RequireComponentAttribute require in componentType.GetCustomAttributes(typeof(RequireComponentAttribute), true))
            {
                if (GetComponent(require.m_Type0) == null)
                {
                    AddComponent(require.m_Type0);
                }
            }
            if (activeInHierarchy)
            {
                Messages.Awaken(component);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in ComponentList)
            {
                if (!c.m_destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            CollectComponents(typeof(T), found, false, false);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            List<Component> found = new List<Component>();
            CollectComponents(type, found, true, includeInactive);
            return found.Count > 0 ? found[0] : null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            CollectComponents(typeof(T), found, true, includeInactive);
            return found.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_transform; t != null; t = t.parent)
            {
                if (t.gameObject.activeInHierarchy)
                {
                    T found = t.gameObject.GetComponent<T>();
                    if (found != null && !found.Equals(null))
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }

        private void CollectComponents<T>(Type type, List<T> found, bool children, bool includeInactive)
        {
            if (children && !includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in ComponentList)
            {
                if (!c.m_destroyed && type.IsInstanceOfType(c))
                {
                    found.Add((T)(object)c);
                }
            }
            if (children)
            {
                foreach (Transform child in m_transform.Children)
                {
                    child.gameObject.CollectComponents(type, found, true, includeInactive);
                }
            }
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new char[] { '/' }, 2);
                foreach (GameObject go in s_live)
                {
                    if (go.activeInHierarchy && go.transform.parent == null && go.name == parts[0])
                    {
                        Transform child = go.transform.Find(parts[1]);
                        if (child != null && child.gameObject.activeInHierarchy)
                        {
                            return child.gameObject;
                        }
                    }
                }
                return null;
            }
            foreach (GameObject go in s_live)
            {
                if (go.activeInHierarchy && go.name == name)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined gives an empty array here, and so null from FindWithTag
            // and FindGameObjectWithTag, unlike Unity, which throws for a tag the project does not
            // define.
            return s_live.FindAll(go => go.activeInHierarchy && go.tag == tag).ToArray();
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in ComponentList.ToArray())
            {
                if (c is MonoBehaviour && !c.m_destroyed)
                {
                    received |= Messages.Send(c, methodName, value);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            BroadcastMessage(methodName, null, options);
        }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
            foreach (Transform child in m_transform.Children.ToArray())
            {
                child.gameObject.BroadcastMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
            }
        }

        internal override void DestroyNow()
        {
            if (m_destroyed)
            {
                return;
            }
            if (activeInHierarchy)
            {
                Messages.Deactivate(this);
            }
            foreach (Transform child in m_transform.Children.ToArray())
            {
                child.gameObject.DestroyNow();
            }
            foreach (Component c in ComponentList.ToArray())
            {
                c.DestroyNow();
            }
            m_transform.SetParent(null, false);
            s_live.Remove(this);
            base.DestroyNow();
        }
    }
}
