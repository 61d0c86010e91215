// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour and
// MonoBehaviour. It is not Unity; it runs the game's scripts the way the engine does (see Engine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private static int lastId;
        private readonly int instanceId = ++lastId;
        internal bool destroyed;

        public virtual string name { get; set; }

        public int GetInstanceID()
        {
            return instanceId;
        }

        internal virtual bool Alive => !destroyed;

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || !a.Alive;
            bool bNull = b is null || !b.Alive;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !(o is null) && o.Alive;
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        public override string ToString()
        {
            return name;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var clones = new Dictionary<Object, Object>();
            Engine.Instantiate(source, parent, clones);
            return (T)clones[original];
        }

        public static void Destroy(Object obj, float delay = 0f)
        {
            Engine.Destroy((GameObject)obj, delay);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            (target as GameObject ?? ((Component)target).gameObject).transform.root.gameObject.kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.ActiveObjects())
            {
                if (go.GetComponent<T>() is T found)
                {
                    return found;
                }
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        internal bool asset;

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.Created(this);
        }

        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;

        public void SetActive(bool value)
        {
            if (activeSelf != value)
            {
                bool wasActive = activeInHierarchy;
                activeSelf = value;
                Engine.ActiveChanged(this, wasActive);
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)Attach(new T());
        }

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            if (component is Transform replacement && components.Count > 0)
            {
                replacement.Adopt(transform);
                components[0] = component;
                return component;
            }
            components.Add(component);
            if (component is MonoBehaviour behaviour && Engine.Live(this) && activeInHierarchy)
            {
                Engine.Awaken(behaviour);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default;
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            for (int i = 0; found == null && i < transform.childCount; i++)
            {
                found = transform.GetChild(i).gameObject.GetComponentInChildren<T>();
            }
            return found;
        }

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            foreach (GameObject go in Engine.Hierarchy(this))
            {
                foreach (Component c in go.components)
                {
                    if (c is T t)
                    {
                        found.Add(t);
                    }
                }
            }
            return found.ToArray();
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.ActiveObjects())
            {
                if (go.name == name)
                {
                    return go;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        internal override bool Alive => !destroyed && gameObject != null && !gameObject.destroyed;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }

        // Per-frame work of the engine's own components (the navigation agent).
        internal virtual void EngineUpdate()
        {
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled != value)
                {
                    m_Enabled = value;
                    EnabledChanged();
                }
            }
        }

        internal virtual void EnabledChanged()
        {
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        internal override void EnabledChanged()
        {
            if (awoken && gameObject.activeInHierarchy)
            {
                if (enabled)
                {
                    Engine.Enable(this);
                }
                else
                {
                    Engine.Disable(this);
                }
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.Invoke(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.Invoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke(string methodName)
        {
            Engine.CancelInvoke(this, methodName);
        }
    }

    public class ScriptableObject : Object
    {
    }

    public sealed class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal Func<bool> ready;
        internal bool dead;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitUntil
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height = 8f)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
            menuItem = itemName;
        }

        public string menuItem { get; }
    }
}
