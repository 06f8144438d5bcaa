// Stand-in for the Unity engine (not Unity itself): the object model the scripts run on.
// GameObject trees, components, the Awake/Start/Update life cycle, Invoke, coroutines, Destroy and
// Unity's null. The frame loop that drives them is Engine (Engine.cs), run by the player (stubs/Player.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_Destroyed;
        private string m_Name = string.Empty;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && m_Destroyed; }

        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        public override string ToString() { return name; }

        /// <summary>Destroyed at the end of the frame; until then the object still answers.</summary>
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj)) Engine.destroyQueue.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.m_Kept = true;
        }

        public static Object Instantiate(Object original)
        {
            // Only a GameObject with a prefab path can be copied here, built anew from that path;
            // Unity clones any object with its current state.
            return Prefab.Build(((GameObject)original).m_PrefabPath);
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in Engine.AllObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.m_Components)
                        if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_Kept;
        internal string m_PrefabPath;
        private readonly Transform m_Transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            // Every object gets a RectTransform here; Unity gives a new GameObject a plain
            // Transform.
            m_Transform = new RectTransform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (inScene) Engine.roots.Add(this);
        }

        public Transform transform { get { return m_Transform; } }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get { return m_ActiveSelf && !m_Destroyed && m_PrefabPath == null && (transform.parent == null ? Engine.roots.Contains(this) : transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed) return;
            var before = new Dictionary<GameObject, bool>();
            foreach (GameObject go in transform.Subtree()) before[go] = go.activeInHierarchy;
            m_ActiveSelf = value;
            foreach (GameObject go in transform.Subtree())
            {
                bool now = go.activeInHierarchy;
                if (now == before[go]) continue;
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (now) Engine.Awake(c);
                    else Engine.Deactivated(c);
                }
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = Attach(type);
            if (activeInHierarchy) Engine.Awake(c);
            return c;
        }

        internal Component Attach(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in m_Components) if (c is T t && !c.m_Destroyed) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { T[] all = GetComponentsInChildren<T>(); return all.Length > 0 ? all[0] : default(T); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            foreach (GameObject go in transform.Subtree())
                if (includeInactive || go.activeInHierarchy) list.AddRange(go.GetComponents<T>());
            return list.ToArray();
        }

        /// <summary>Only active objects are found.</summary>
        public static GameObject Find(string name)
        {
            // Names are compared whole here; Unity also takes a path such as a/b.
            foreach (GameObject go in Engine.AllObjects())
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        public void SendMessage(string methodName)
        {
            // Here no receiver is no error; Unity's default options log an error when no component
            // has the method.
            foreach (Component c in m_Components.ToArray())
            {
                MethodInfo m = Engine.Method(c.GetType(), methodName);
                if (m != null && !c.m_Destroyed) m.Invoke(c, null);
            }
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }
        public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                // Turning enabled back on calls nothing here; Unity runs OnEnable if the object is
                // active.
                if (!value) OnDisabled();
            }
        }

        internal bool m_Awoken;
        internal bool m_Started;

        internal virtual void OnDisabled() { }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.Pending { owner = this, method = methodName, due = Time.time + time });
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this };
            co.stack.Push(routine);
            Engine.coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in Engine.coroutines) if (co.owner == this) co.done = true;
        }
    }

    public class Transform : Component
    {
        private Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();

        /// <summary>
        /// These are stored apart here: setting one leaves the others, and moving a parent moves no
        /// child, unlike Unity.
        /// </summary>
        public Vector3 position { get; set; }
        public Vector3 localPosition { get; set; }
        public Vector3 eulerAngles { get; set; }

        public Transform parent { get { return m_Parent; } set { SetParent(value); } }

        public Transform root { get { return m_Parent == null ? this : m_Parent.root; } }

        public int childCount { get { return m_Children.Count; } }

        public Transform GetChild(int index) { return m_Children[index]; }

        /// <summary>
        /// worldPositionStays is ignored here, since no position is recomputed.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            else Engine.roots.Remove(gameObject);
            m_Parent = newParent;
            if (newParent != null) newParent.m_Children.Add(this);
            else Engine.roots.Add(gameObject);
        }

        public void SetAsFirstSibling()
        {
            if (m_Parent == null) return;
            m_Parent.m_Children.Remove(this);
            m_Parent.m_Children.Insert(0, this);
        }

        public void SetAsLastSibling()
        {
            if (m_Parent == null) return;
            m_Parent.m_Children.Remove(this);
            m_Parent.m_Children.Add(this);
        }

        /// <summary>
        /// Angles are simply added here; Unity composes a local-space rotation, which differs once
        /// several axes turn.
        /// </summary>
        public void Rotate(Vector3 eulers) { eulerAngles = eulerAngles + eulers; }

        public void Rotate(Vector3 axis, float angle) { eulerAngles = eulerAngles + axis * angle; }

        /// <summary>This object and every object below it, depth first.</summary>
        internal IEnumerable<GameObject> Subtree()
        {
            yield return gameObject;
            foreach (Transform child in m_Children.ToArray())
                foreach (GameObject go in child.Subtree()) yield return go;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }
    }
}
