// Stand-in for UnityEngine.GameObject: components, activation, messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
    public enum PrimitiveType { Sphere = 0, Capsule = 1, Cylinder = 2, Cube = 3, Plane = 4, Quad = 5 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        internal bool isAsset;
        bool selfActive = true;
        Transform cachedTransform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            isAsset = EngineHost.BuildingAsset;
            cachedTransform = (Transform)AddComponentInternal(typeof(Transform));
            EngineHost.Register(this);
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return cachedTransform; } }
        public GameObject gameObject { get { return this; } }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public bool activeSelf { get { return selfActive; } }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || isAsset || !selfActive) return false;
                Transform parent = cachedTransform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            bool was = activeInHierarchy;
            selfActive = value;
            bool now = activeInHierarchy;
            if (was != now) EngineHost.ActivationChanged(this, now);
        }

        internal void SetActiveSilently(bool value) { selfActive = value; }

        public bool CompareTag(string tag) { return this.tag == tag; }

        /// <summary>
        /// This stub never checks DisallowMultipleComponent, so a second copy of such a component
        /// is always added, unlike Unity, which refuses to add it.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            Component c = AddComponentInternal(componentType);
            EngineHost.ComponentAdded(c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        internal Component AddComponentInternal(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.gameObject = this;
            EngineHost.InitSerializedFields(c);
            if (c is Transform && cachedTransform != null)
            {
                ((Transform)c).TakePlaceOf(cachedTransform);
                components[components.IndexOf(cachedTransform)] = c;
                cachedTransform = (Transform)c;
                return c;
            }
            components.Add(c);
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (t != null && GetComponent(t) == null) AddComponent(t);
                }
            }
            return c;
        }

        public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(string type) { return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type); }
        public Component[] GetComponents(Type type) { return Typed<Component>(components.Where(c => !c.destroyed && type.IsInstanceOfType(c))); }
        public T[] GetComponents<T>() { return Typed<T>(components.Where(c => !c.destroyed && c is T)); }
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive) { return InChildren(type, includeInactive).FirstOrDefault(); }
        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return Typed<Component>(InChildren(type, includeInactive)); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Typed<T>(InChildren(typeof(T), includeInactive)); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }

        public Component GetComponentInParent(Type type) { return InParent(type, false).FirstOrDefault(); }
        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        public Component[] GetComponentsInParent(Type type, bool includeInactive = false) { return Typed<Component>(InParent(type, includeInactive)); }
        public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
        public T[] GetComponentsInParent<T>(bool includeInactive) { return Typed<T>(InParent(typeof(T), includeInactive)); }

        IEnumerable<Component> InChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy && !isAsset) yield break;
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
            foreach (Transform child in cachedTransform.children.ToArray())
            {
                if (!includeInactive && !child.gameObject.activeSelf) continue;
                foreach (Component c in child.gameObject.InChildren(type, includeInactive)) yield return c;
            }
        }

        IEnumerable<Component> InParent(Type type, bool includeInactive)
        {
            for (Transform t = cachedTransform; t != null; t = t.parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy && !isAsset) continue;
                foreach (Component c in t.gameObject.components)
                {
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
                }
            }
        }

        static T[] Typed<T>(IEnumerable<Component> items) { return items.Cast<object>().Cast<T>().ToArray(); }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour && !c.destroyed) received |= EngineHost.CallMessage(c, methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        /// <summary>
        /// The options argument is ignored: each object on the chain is sent DontRequireReceiver,
        /// so a message no one handles logs nothing, unlike Unity, which logs an error under
        /// RequireReceiver.
        /// </summary>
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            for (Transform t = cachedTransform; t != null; t = t.parent) t.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
        }

        public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }

        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // Every object, children included, gets DontRequireReceiver, so the options argument
            // never produces the missing-receiver error that Unity logs.
            SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
            foreach (Transform child in cachedTransform.children.ToArray()) child.gameObject.BroadcastMessage(methodName, parameter, options);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                string first = path.Split('/')[0];
                foreach (GameObject root in EngineHost.SceneObjects().Where(g => g.activeInHierarchy && g.transform.parent == null && g.name == first))
                {
                    Transform found = path.Length == first.Length ? root.transform : root.transform.Find(path.Substring(first.Length + 1));
                    if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
                }
                return null;
            }
            return EngineHost.SceneObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        /// <summary>
        /// A tag that is not defined gives an empty array here, and null from the single-object
        /// finds, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) { return EngineHost.SceneObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray(); }
    }
}
