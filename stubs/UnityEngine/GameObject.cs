// Stand-in for the Unity engine: GameObject, Component, Behaviour and Transform, with Unity's
// activation rules (Awake once a component is first active in hierarchy, OnEnable/OnDisable).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal bool mActiveSelf = true;
        internal readonly List<Component> mComponents = new List<Component>();
        readonly Transform mTransform;

        public GameObject(string name)
        {
            this.name = name;
            mTransform = (Transform)Attach(new Transform());
            EngineHost.sRoots.Add(mTransform);
            EngineHost.OnCreated(this);
        }

        public Transform transform { get { return mTransform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return mActiveSelf; } }

        public bool activeInHierarchy
        {
            get { return mActiveSelf && !mDestroyed && (mTransform.mParent is null || mTransform.mParent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == mActiveSelf)
                return;
            bool was = activeInHierarchy;
            mActiveSelf = value;
            EngineHost.ActivationChanged(this, was);
        }

        internal Component Attach(Component component)
        {
            component.mGameObject = this;
            mComponents.Add(component);
            if (component is MonoBehaviour behaviour)
                EngineHost.sBehaviours.Add(behaviour);
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                // Only the first type given to RequireComponent is added here, while Unity adds
                // each of the up to three types the attribute can name.
                if (GetComponent(require.m_Type0) == null)
                    AddComponent(require.m_Type0);
            }
            Component component = Attach((Component)Activator.CreateInstance(type, true));
            if (activeInHierarchy)
                EngineHost.Wake(this);
            return component;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in mComponents)
            {
                if (type.IsInstanceOfType(c))
                    return c;
            }
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in mComponents)
            {
                if (c is T t)
                    return t;
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in mComponents)
            {
                if (c is T t)
                    found.Add(t);
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] found = GetComponentsInChildren<T>(includeInactive);
            return found.Length > 0 ? found[0] : default(T);
        }

        // The object itself first, then its children depth first.
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.mTransform.mChildren.ToArray())
                Collect(child.gameObject, includeInactive, found);
        }

        // Active objects only.
        public static GameObject Find(string name)
        {
            foreach (Transform root in EngineHost.sRoots.ToArray())
            {
                foreach (Transform t in root.GetComponentsInChildren<Transform>(false))
                {
                    // Only the exact name is compared here, while Unity also reads a name
                    // containing slashes as a path down the hierarchy.
                    if (t.gameObject.name == name)
                        return t.gameObject;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject mGameObject;

        public GameObject gameObject { get { return mGameObject; } }
        public Transform transform { get { return mGameObject.transform; } }

        public override string name
        {
            get { return mGameObject.name; }
            set { mGameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return mGameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return mGameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return mGameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return mGameObject.GetComponentsInChildren<T>(includeInactive);
        }
    }

    public class Behaviour : Component
    {
        internal bool mEnabled = true;

        public bool enabled
        {
            get { return mEnabled; }
            set
            {
                if (value == mEnabled)
                    return;
                mEnabled = value;
                if (this is MonoBehaviour behaviour)
                    EngineHost.EnabledChanged(behaviour);
            }
        }
    }

    // World position is the parent's position plus the local one; rotation and scale are kept but
    // do not move children (nothing is drawn).
    public class Transform : Component
    {
        internal Transform mParent;
        internal readonly List<Transform> mChildren = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion rotation { get; set; } = Quaternion.identity;

        public Transform parent
        {
            get { return mParent; }
            set { SetParent(value); }
        }

        public Vector3 position
        {
            get { return mParent is null ? localPosition : mParent.position + localPosition; }
            set { localPosition = mParent is null ? value : value - mParent.position; }
        }

        public int childCount { get { return mChildren.Count; } }

        public Transform GetChild(int index)
        {
            return mChildren[index];
        }

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            bool was = gameObject.activeInHierarchy;
            Detach();
            mParent = parent;
            if (parent is null)
                EngineHost.sRoots.Add(this);
            else
                parent.mChildren.Add(this);
            if (worldPositionStays)
                position = world;
            EngineHost.ActivationChanged(gameObject, was);
        }

        internal void Detach()
        {
            if (mParent is null)
                EngineHost.sRoots.Remove(this);
            else
                mParent.mChildren.Remove(this);
            mParent = null;
        }

        public void Translate(float x, float y, float z)
        {
            // The offset is added to localPosition with rotation ignored, while Unity's default
            // Space.Self moves along the object's own rotated axes.
            localPosition += new Vector3(x, y, z);
        }
    }
}
