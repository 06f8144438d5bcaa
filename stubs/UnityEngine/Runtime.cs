// Stand-in for the Unity engine (not Unity itself): math types, Application, Debug, Resources and
// the assets it loads from the Resources/ folder, Animator, audio, Camera and WWW over HTTP.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Xml;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public void Normalize()
        {
            float m = (float)Math.Sqrt(x * x + y * y);
            if (m > 1e-5f) { x /= m; y /= m; } else { x = 0; y = 0; }
        }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public override string ToString() { return "(" + x + ", " + y + ")"; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float x, float y) : this(x, y, 0) { }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
        public static Vector3 operator *(Vector3 v, float f) { return new Vector3(v.x * f, v.y * f, v.z * f); }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1) { }
        public static Color white { get { return new Color(1, 1, 1, 1); } }
    }

    public static class Mathf
    {
        public static float Round(float f) { return (float)Math.Round(f, MidpointRounding.ToEven); }
    }

    public static class Random
    {
        static readonly System.Random rng = new System.Random();
        /// <summary>The upper bound is excluded.</summary>
        public static int Range(int min, int max) { return rng.Next(min, max); }
        /// <summary>
        /// Unity's float Range can return max because it includes it, but this one cannot, as
        /// NextDouble stays below 1.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
    }

    public enum RuntimePlatform { Android = 11 }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        internal static bool quitRequested;
        internal static readonly List<string> openedUrls = new List<string>();

        /// <summary>
        /// version, platform and isEditor are fixed here whatever the machine, where Unity reports
        /// the build's settings and the platform it runs on.
        /// </summary>
        public static string version { get { return "1.0"; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        /// <summary>This machine installed the game from no store.</summary>
        public static string installerName { get { return string.Empty; } }
        /// <summary>
        /// A folder under local application data, where Unity picks a folder for each platform,
        /// named for the company and product.
        /// </summary>
        public static string persistentDataPath { get; internal set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "game-player");

        public static SystemLanguage systemLanguage { get; internal set; } = FromCulture(CultureInfo.CurrentUICulture);

        internal static SystemLanguage FromCulture(CultureInfo culture)
        {
            if (culture.Name.StartsWith("zh"))
                return culture.Name.Contains("Hant") || culture.Name.EndsWith("TW") || culture.Name.EndsWith("HK") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
            CultureInfo neutral = culture.IsNeutralCulture || culture.Parent == null ? culture : culture.Parent;
            return Enum.TryParse(neutral.EnglishName, out SystemLanguage lang) ? lang : SystemLanguage.Unknown;
        }

        /// <summary>
        /// Records and prints the URL but opens nothing, unlike Unity, which hands it to the
        /// system's browser.
        /// </summary>
        public static void OpenURL(string url)
        {
            openedUrls.Add(url);
            Console.WriteLine("Application.OpenURL: " + url);
        }

        /// <summary>
        /// Only sets quitRequested and prints, where Unity closes the player.
        /// </summary>
        public static void Quit()
        {
            quitRequested = true;
            Console.WriteLine("Application.Quit");
        }
    }

    public static class SystemInfo
    {
        /// <summary>The same on this machine from one start to the next.</summary>
        public static string deviceUniqueIdentifier
        {
            get { return Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant(); }
        }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }

    public static class Screen
    {
        public static int sleepTimeout { get; set; }
        /// <summary>
        /// A fixed 1280 by 720 whatever the display, unlike Unity, which gives the screen's size;
        /// sleepTimeout is only stored.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;
        public float aspect { get; set; } = (float)Screen.width / Screen.height;
        /// <summary>
        /// Any Camera found counts, unlike Unity, which returns the first enabled camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main { get { return (Camera)Object.FindObjectOfType(typeof(Camera)); } }
    }

    public static class Debug
    {
        public static bool developerConsoleVisible { get; set; }
        public static bool isDebugBuild { get { return true; } }
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
        /// <summary>
        /// DrawLine, DrawRay, Break, DebugBreak and ClearDeveloperConsole do nothing here, while in
        /// the Unity editor they draw, pause or clear the console.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
        public static void Break() { }
        public static void DebugBreak() { }
        public static void ClearDeveloperConsole() { }
    }

    public static class StackTraceUtility
    {
        /// <summary>Unity's form, one frame a line from the caller down: "Class:Method(Args)".</summary>
        public static string ExtractStackTrace()
        {
            var lines = new List<string>();
            foreach (System.Diagnostics.StackFrame frame in new System.Diagnostics.StackTrace(1, false).GetFrames())
            {
                MethodBase m = frame.GetMethod();
                if (m == null || m.DeclaringType == null) continue;
                var args = new List<string>();
                foreach (ParameterInfo p in m.GetParameters()) args.Add(p.ParameterType.Name);
                Type type = m.DeclaringType;
                lines.Add((type.IsGenericType ? type.Name : type.FullName) + ":" + m.Name + "(" + string.Join(", ", args) + ")");
            }
            return string.Join("\n", lines) + "\n";
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public sealed class Sprite : Object { }

    public sealed class AudioClip : Object
    {
        /// <summary>
        /// Every clip lasts one second here, whatever its file holds, unlike Unity, which gives the
        /// clip's real length.
        /// </summary>
        public float length { get { return 1f; } }
    }

    /// <summary>Assets of the Resources/ folder beside the program: .prefab views, .xml texts, .png sprites, .wav clips.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        internal static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? string.Empty);
            if (path.Length == 0 || !Directory.Exists(dir)) return null;
            foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
            {
                Object asset = FromFile(file);
                if (asset != null && type.IsInstanceOfType(asset)) return asset;
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var list = new List<T>();
            string dir = Path.Combine(Root, path);
            if (Directory.Exists(dir))
                foreach (string file in Directory.GetFiles(dir))
                    if (FromFile(file) is T asset) list.Add(asset);
            return list.ToArray();
        }

        /// <summary>
        /// Does nothing, so Load keeps returning the cached object, while Unity frees the asset's
        /// memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }

        static Object FromFile(string file)
        {
            if (cache.TryGetValue(file, out Object asset)) return asset;
            string name = Path.GetFileNameWithoutExtension(file);
            switch (Path.GetExtension(file))
            {
                case ".prefab": asset = new GameObject(name, false) { m_PrefabPath = file }; break;
                case ".xml": case ".txt": asset = new TextAsset { name = name, text = File.ReadAllText(file) }; break;
                case ".png": asset = new Sprite { name = name }; break;
                case ".wav": asset = new AudioClip { name = name }; break;
                default: return null;
            }
            return cache[file] = asset;
        }
    }

    /// <summary>
    /// Reads a view: GameObject elements (name, active) hold child GameObjects and components, a
    /// component named by its class with its fields as attributes. A Button's onClick names the
    /// method it calls on the view's root when pressed, as a persistent click call does in Unity.
    /// </summary>
    internal static class Prefab
    {
        static Dictionary<string, Type> types;

        internal static GameObject Build(string file)
        {
            var doc = new XmlDocument();
            doc.Load(file);
            GameObject root = Build(doc.DocumentElement, null);
            root.name += "(Clone)";
            Engine.roots.Add(root);
            foreach (GameObject go in root.transform.Subtree())
                if (go.activeInHierarchy)
                    foreach (Component c in go.m_Components.ToArray()) Engine.Awake(c);
            return root;
        }

        static GameObject Build(XmlElement element, GameObject parent)
        {
            var go = new GameObject(element.GetAttribute("name"), false);
            go.m_ActiveSelf = element.GetAttribute("active") != "false";
            if (parent != null) go.transform.SetParent(parent.transform, false);
            foreach (XmlNode node in element.ChildNodes)
            {
                if (!(node is XmlElement child)) continue;
                if (child.Name == "GameObject") { Build(child, go); continue; }
                Component c = go.Attach(TypeOf(child.Name));
                foreach (XmlAttribute attr in child.Attributes)
                {
                    if (c is UI.Button button && attr.Name == "onClick") button.onClick.AddListener(() => button.transform.root.gameObject.SendMessage(attr.Value));
                    else Set(c, attr.Name, attr.Value);
                }
            }
            return go;
        }

        static Type TypeOf(string name)
        {
            if (types == null)
            {
                types = new Dictionary<string, Type>();
                foreach (Type t in typeof(Prefab).Assembly.GetTypes())
                    if (typeof(Component).IsAssignableFrom(t)) types[t.Name] = t;
            }
            return types[name];
        }

        static void Set(Component c, string member, string value)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = c.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(member, flags | BindingFlags.DeclaredOnly);
                if (f != null) { f.SetValue(c, Convert.ChangeType(value, f.FieldType, CultureInfo.InvariantCulture)); return; }
                PropertyInfo p = t.GetProperty(member, flags | BindingFlags.DeclaredOnly);
                if (p != null) { p.SetValue(c, Convert.ChangeType(value, p.PropertyType, CultureInfo.InvariantCulture)); return; }
            }
            throw new ArgumentException("No member " + member + " on " + c.GetType().Name);
        }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) { return state == name; }
    }

    /// <summary>
    /// Records the state played on each layer. A view may name, in "events" (State:Method;...),
    /// the method an animation calls back once that state has played for a second, in "loop"
    /// (State;...) the states that play again at their end, calling back each second, and in
    /// "entry" the state that plays when the animator becomes active.
    /// </summary>
    public sealed class Animator : Behaviour
    {
        public const float CALLBACK_TIME = 1f;

        internal string events = string.Empty;
        internal string loop = string.Empty;
        internal string entry;
        readonly Dictionary<int, string> states = new Dictionary<int, string>();
        readonly Dictionary<int, float> played = new Dictionary<int, float>();
        internal readonly List<string> triggers = new List<string>();

        public void Play(string stateName) { Play(stateName, 0, 0f); }

        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }

        /// <summary>
        /// normalizedTime is ignored and the state always starts from zero, unlike Unity, which
        /// starts the state at that point.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            states[layer] = stateName;
            played[layer] = 0;
        }

        /// <summary>
        /// A trigger is only listed and never moves the animator to another state, unlike Unity,
        /// where transitions consume it.
        /// </summary>
        public void SetTrigger(string name) { triggers.Add(name); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            states.TryGetValue(layerIndex, out string state);
            return new AnimatorStateInfo { state = state };
        }

        internal override void OnDisabled()
        {
            states.Clear();
            played.Clear();
        }

        void Update()
        {
            if (entry != null && !states.ContainsKey(0)) Play(entry);
            foreach (int layer in new List<int>(played.Keys))
            {
                float before = played[layer];
                played[layer] = before + Time.deltaTime;
                if (before >= CALLBACK_TIME || played[layer] < CALLBACK_TIME) continue;
                string state = states[layer];
                if (Array.IndexOf(loop.Split(';'), state) >= 0) played[layer] -= CALLBACK_TIME;
                foreach (string pair in events.Split(';'))
                {
                    string[] parts = pair.Split(':');
                    if (parts.Length == 2 && parts[0] == state) gameObject.SendMessage(parts[1]);
                }
            }
        }
    }

    public sealed class SpriteRenderer : Behaviour
    {
        public Sprite sprite { get; set; }
    }

    /// <summary>Plays nothing aloud; a clip counts as playing for its length.</summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1;
        internal AudioClip lastOneShot;
        bool mPlaying;
        bool mPaused;
        float mEnd;

        public bool isPlaying { get { return mPlaying && !mPaused && (loop || Time.time < mEnd); } }

        public void Play()
        {
            if (clip == null) return;
            mPlaying = true;
            mPaused = false;
            mEnd = Time.time + clip.length;
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            lastOneShot = oneShot;
            mPlaying = true;
            mPaused = false;
            mEnd = Math.Max(mEnd, Time.time + oneShot.length);
        }

        public void Pause()
        {
            if (!isPlaying) return;
            mPaused = true;
            mEnd -= Time.time;
        }

        public void UnPause()
        {
            if (!mPaused) return;
            mPaused = false;
            mEnd += Time.time;
        }

        public void Stop()
        {
            mPlaying = false;
            mPaused = false;
        }
    }

    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }

    /// <summary>An HTTP POST of the form, handed on to System.Net.Http.</summary>
    public sealed class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        volatile bool mDone;

        public string text { get; private set; } = string.Empty;
        public string error { get; private set; }
        public bool isDone { get { return mDone; } }

        public WWW(string url, WWWForm form)
        {
            System.Threading.Tasks.Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage response = await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                    text = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
                mDone = true;
            });
        }

        /// <summary>Form encoding: a space becomes '+'.</summary>
        public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
    }
}
