// Stand-in for UnityEngine.GameObject: components, active state and GameObject.Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeSelfField = true;
        // The scene of a root object (children belong to their root's scene).
        [NonSerialized] internal int sceneHandle;

        /// <summary>
        /// Any string is accepted here, unlike Unity, which throws when the tag is not defined in
        /// the tag manager.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool rectTransform)
        {
            this.name = name;
            Attach(rectTransform ? new RectTransform() : new Transform());
            sceneHandle = SceneManagement.SceneManager.CreationHandle;
            PlayerLoop.objects.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return activeSelfField; } }

        public bool activeInHierarchy
        {
            get
            {
                // A destroyed object reads as inactive here, unlike Unity, which throws
                // MissingReferenceException when it is touched.
                if (destroyed) return false;
                for (Transform t = transform; t != null; t = t.parentTransform)
                    if (!t.gameObject.activeSelfField) return false;
                return true;
            }
        }

        internal bool InWorld { get { return !destroyed && transform.root.gameObject.sceneHandle != SceneManagement.SceneManager.AssetHandle; } }

        // Activating calls Awake (first time) and OnEnable down the hierarchy; deactivating calls
        // OnDisable and stops the coroutines.
        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            bool was = activeInHierarchy;
            activeSelfField = value;
            if (was == activeInHierarchy) return;
            if (value) PlayerLoop.Activate(this); else PlayerLoop.Deactivate(this);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (typeof(RectTransform) == type || typeof(EventSystems.UIBehaviour).IsAssignableFrom(type)) UseRectTransform();
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour m && activeInHierarchy) PlayerLoop.Wake(m);
            return c;
        }

        // UI components live on a RectTransform, which takes the place of the plain Transform.
        void UseRectTransform()
        {
            Transform old = transform;
            if (old is RectTransform) return;
            var rect = new RectTransform { localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
            rect.go = this;
            components[0] = rect;
            rect.parentTransform = old.parentTransform;
            if (old.parentTransform != null) old.parentTransform.children[old.parentTransform.children.IndexOf(old)] = rect;
            rect.children.AddRange(old.children);
            foreach (Transform child in rect.children) child.parentTransform = rect;
            old.destroyed = true;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T found && !c.destroyed) return found;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in components) if (c is T t && !c.destroyed) found.Add(t);
            return found.ToArray();
        }

        // Self first, then the children depth first; inactive objects are skipped unless
        // includeInactive.
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, found, includeInactive);
            return found.Count > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Collect(this, found, false);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> found, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.components) if (c is T t && !c.destroyed) found.Add(t);
            foreach (Transform child in go.transform.children) Collect(child.gameObject, found, includeInactive);
        }

        // Calls the method on every MonoBehaviour of the object (the host uses it for the mouse
        // and trigger messages).
        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (MonoBehaviour m in GetComponents<MonoBehaviour>())
                received |= value == null ? PlayerLoop.Send(m, methodName) : PlayerLoop.Send(m, methodName, value);
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // By name, or by path ("Blocks/Mask/TrackBlocks"; a leading '/' means from a root),
        // over the active objects.
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject go in PlayerLoop.objects)
            {
                if (!go.InWorld || !go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
                Transform t = go.transform;
                int i = parts.Length - 2;
                for (; i >= 0; i--)
                {
                    t = t.parentTransform;
                    if (t == null || t.name != parts[i]) break;
                }
                if (i < 0 && (!name.StartsWith("/") || t.parentTransform == null)) return go;
            }
            return null;
        }
    }
}
