// Stand-in for the Unity engine (not Unity itself): the frame loop, coroutines, yield instructions,
// Time, Input and scene loading. The player (stubs/Player.cs) calls Engine.Frame on a fixed step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal class Pending { public MonoBehaviour owner; public string method; public float due; }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Pending> invokes = new List<Pending>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int frameCount;
        internal static AsyncOperation pendingLoad;
        internal static string pendingScene;
        internal static int pendingLoadFrame;
        internal static Action<string> sceneLoaded;

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[(type, name)] = found;
        }

        static void Call(Component c, string name)
        {
            MethodInfo m = Method(c.GetType(), name);
            if (m == null) return;
            // An exception in Awake, Start, Update or a method run by Invoke is rethrown here and
            // ends the frame, while Unity logs it and goes on with the other scripts.
            try { m.Invoke(c, null); }
            catch (TargetInvocationException e) { throw new Exception(c.GetType().Name + "." + name + ": " + e.InnerException.Message, e.InnerException); }
        }

        internal static IEnumerable<GameObject> AllObjects()
        {
            foreach (GameObject root in roots.ToArray())
                foreach (GameObject go in root.transform.Subtree()) yield return go;
        }

        internal static void Awake(Component c)
        {
            if (c is Behaviour b && !b.m_Awoken && !b.m_Destroyed)
            {
                b.m_Awoken = true;
                Call(c, "Awake");
            }
        }

        internal static void Deactivated(Component c)
        {
            foreach (Coroutine co in coroutines) if (co.owner == c) co.done = true;
            if (c is Behaviour b) b.OnDisabled();
        }

        /// <summary>One frame: Start and Update, Invoke, coroutines, end of frame, destroys, scene load.</summary>
        internal static void Frame(float step)
        {
            frameCount++;
            Time.deltaTime = step * Time.timeScale;
            Time.time += Time.deltaTime;

            var behaviours = new List<Behaviour>();
            foreach (GameObject go in AllObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.m_Components)
                        if (c is Behaviour b) behaviours.Add(b);
            foreach (Behaviour b in behaviours)
                if (!b.m_Started && b.m_Enabled && !b.m_Destroyed && b.gameObject.activeInHierarchy)
                {
                    b.m_Started = true;
                    // A Start declared as IEnumerator is only called here, so its body never runs,
                    // while Unity starts it as a coroutine.
                    Call(b, "Start");
                }
            foreach (Behaviour b in behaviours)
                if (b.m_Started && b.m_Enabled && !b.m_Destroyed && b.gameObject.activeInHierarchy) Call(b, "Update");

            foreach (Pending p in invokes.ToArray())
            {
                if (p.owner.m_Destroyed) { invokes.Remove(p); continue; }
                if (Time.time + 1e-5f < p.due) continue;
                invokes.Remove(p);
                Call(p.owner, p.method);
            }

            foreach (Coroutine co in coroutines.ToArray()) if (!co.done && !co.endOfFrame && co.Ready()) co.Step();
            foreach (Coroutine co in coroutines.ToArray()) if (!co.done && co.endOfFrame) co.Step();
            coroutines.RemoveAll(co => co.done);

            foreach (Object o in destroyQueue.ToArray()) DestroyNow(o);
            destroyQueue.Clear();

            if (pendingLoad != null && frameCount > pendingLoadFrame) FinishLoad();
        }

        static void DestroyNow(Object o)
        {
            if (o.m_Destroyed) return;
            if (o is GameObject go)
            {
                foreach (GameObject child in go.transform.Subtree())
                {
                    foreach (Component c in child.m_Components) { Deactivated(c); c.m_Destroyed = true; }
                    child.m_Destroyed = true;
                }
                if (go.transform.parent != null) go.transform.parent.m_Children.Remove(go.transform);
                roots.Remove(go);
            }
            else if (o is Component c)
            {
                Deactivated(c);
                c.m_Destroyed = true;
                c.gameObject.m_Components.Remove(c);
            }
        }

        static void FinishLoad()
        {
            foreach (GameObject root in roots.ToArray())
                if (!root.m_Kept) { destroyQueue.Add(root); DestroyNow(root); }
            destroyQueue.Clear();
            SceneManagement.SceneManager.active = pendingScene;
            AsyncOperation op = pendingLoad;
            pendingLoad = null;
            sceneLoaded?.Invoke(pendingScene);
            op.isDone = true;
        }

        /// <summary>Forgets every object, timer and coroutine: a fresh start of the program.</summary>
        internal static void Reset()
        {
            foreach (GameObject go in AllObjects())
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
            }
            roots.Clear();
            destroyQueue.Clear();
            invokes.Clear();
            coroutines.Clear();
            pendingLoad = null;
            Time.time = 0;
            Time.deltaTime = 0;
            Time.timeScale = 1;
            Input.Clear();
            Application.quitRequested = false;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal bool endOfFrame;
        object waitFor;
        float resumeAt;
        int resumeFrame;

        internal bool Ready()
        {
            if (waitFor is WaitForSeconds) return Time.time + 1e-5f >= resumeAt;
            if (waitFor is AsyncOperation op) return op.isDone;
            if (waitFor is WWW www) return www.isDone;
            if (waitFor is Coroutine co) return co.done;
            return Engine.frameCount >= resumeFrame;
        }

        internal void Step()
        {
            endOfFrame = false;
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                if (!top.MoveNext()) { stack.Pop(); continue; }
                waitFor = top.Current;
                if (waitFor is IEnumerator nested) { stack.Push(nested); continue; }
                if (waitFor is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                endOfFrame = waitFor is WaitForEndOfFrame;
                resumeFrame = Engine.frameCount + 1;
                return;
            }
            done = true;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public enum KeyCode { None = 0, Escape = 27 }

    /// <summary>Input as fed by the player for the next frame.</summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static readonly HashSet<int> buttonsDown = new HashSet<int>();
        internal static readonly HashSet<int> buttonsUp = new HashSet<int>();

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return buttonsDown.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return buttonsUp.Contains(button); }

        internal static void Clear()
        {
            keysDown.Clear();
            buttonsDown.Clear();
            buttonsUp.Clear();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    /// <summary>The build's scenes are Scene1 to Scene9 at build indices 0 to 8.</summary>
    public static class SceneManager
    {
        internal static string active = "Scene1";

        public static Scene GetActiveScene()
        {
            // buildIndex is taken from the name, so "Scene3" gives int.Parse("3") - 1 = 2, where
            // Unity reads it from the build's scene list; a name not of this form throws.
            return new Scene { name = active, buildIndex = int.Parse(active.Substring(5)) - 1 };
        }

        /// <summary>Completes at the end of the next frame: what was not kept is destroyed then.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            // mode is ignored, so an Additive load also destroys every root not kept when it
            // finishes, unlike Unity, which keeps the open scene's objects.
            Engine.pendingLoad = new AsyncOperation();
            Engine.pendingScene = sceneName;
            Engine.pendingLoadFrame = Engine.frameCount;
            return Engine.pendingLoad;
        }
    }
}
