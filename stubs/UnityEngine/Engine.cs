// Stand-in for the Unity player loop and its static services (Input, Time, Screen, Application, Debug).
// Not the engine: Engine is the host's side, with which the example and the tests load a scene, step
// frames of a given length, press keys, set axes, plug a joystick and quit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private static List<GameObject> ms_objects = new List<GameObject>();
        private static List<Coroutine> ms_coroutines = new List<Coroutine>();
        private static List<KeyValuePair<MonoBehaviour, string>> ms_invokeNames = new List<KeyValuePair<MonoBehaviour, string>>();
        private static List<float> ms_invokeTimes = new List<float>();
        private static Dictionary<string, MethodInfo> ms_methods = new Dictionary<string, MethodInfo>();

        internal static HashSet<KeyCode> ms_held = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> ms_down = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> ms_up = new HashSet<KeyCode>();
        internal static Dictionary<string, float> ms_axes = new Dictionary<string, float>();
        internal static string[] ms_joysticks = new string[0];
        internal static string ms_typed = string.Empty;

        public static bool Running { get; private set; }

        public static int frameCount { get; private set; }

        /// <summary>Destroys the old scene and drops its pending work; PlayerPrefs are read again from disk.</summary>
        public static void NewScene()
        {
            foreach (GameObject go in ms_objects)
            {
                CallOnDestroy(go);
                go.m_destroyed = true;
            }
            ms_objects.Clear();
            ms_coroutines.Clear();
            ms_invokeNames.Clear();
            ms_invokeTimes.Clear();
            ms_held.Clear();
            ms_down.Clear();
            ms_up.Clear();
            ms_axes.Clear();
            ms_joysticks = new string[0];
            ms_typed = string.Empty;
            Running = false;
            Time.time = 0;
            Time.deltaTime = 0;
            frameCount = 0;
            Application.m_quitRequested = false;
            PlayerPrefs.Unload();
            Resources.Clear();
        }

        /// <summary>Awake of every active object in creation order, then the first frame's Starts.</summary>
        public static void LoadScene()
        {
            Running = true;
            foreach (GameObject go in ms_objects.ToArray())
            {
                if (go.activeInHierarchy)
                {
                    Wake(go);
                }
            }
        }

        public static void Step(float deltaTime)
        {
            frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (MonoBehaviour mb in Live())
            {
                if (!mb.m_started && mb.m_awoken && mb.enabled && mb.gameObject.activeInHierarchy)
                {
                    mb.m_started = true;
                    Call(mb, "Start", null, false);
                }
            }
            // Only Start and Update run each frame here; Unity also calls FixedUpdate and
            // LateUpdate, which this stub never calls.
            foreach (MonoBehaviour mb in Live())
            {
                if (mb.m_started && mb.enabled && mb.gameObject.activeInHierarchy)
                {
                    Call(mb, "Update", null, false);
                }
            }
            for (int i = 0; i < ms_invokeNames.Count; i++)
            {
                if (ms_invokeTimes[i] <= Time.time + 0.0001f)
                {
                    KeyValuePair<MonoBehaviour, string> call = ms_invokeNames[i];
                    ms_invokeNames.RemoveAt(i);
                    ms_invokeTimes.RemoveAt(i);
                    i--;
                    if (!call.Key.gameObject.m_destroyed)
                    {
                        Call(call.Key, call.Value, null, false);
                    }
                }
            }
            foreach (Coroutine c in ms_coroutines.ToArray())
            {
                if (!ms_coroutines.Contains(c))
                {
                    continue;
                }
                if (!c.m_owner.gameObject.activeInHierarchy)
                {
                    ms_coroutines.Remove(c);
                }
                else if (frameCount >= c.m_resumeFrame && Time.time + 0.0001f >= c.m_resumeTime)
                {
                    Advance(c);
                }
            }
            ms_down.Clear();
            ms_up.Clear();
            ms_typed = string.Empty;
        }

        public static void PressKey(KeyCode key)
        {
            ms_held.Add(key);
            ms_down.Add(key);
            ms_typed += Input.CharOf(key);
        }

        public static void ReleaseKey(KeyCode key)
        {
            ms_held.Remove(key);
            ms_up.Add(key);
        }

        public static void SetAxis(string axisName, float value)
        {
            ms_axes[axisName] = value;
        }

        public static void SetJoysticks(params string[] names)
        {
            ms_joysticks = names;
        }

        /// <summary>OnApplicationQuit on every script, then PlayerPrefs are saved, as the player does on exit.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour mb in Live())
            {
                Call(mb, "OnApplicationQuit", null, false);
            }
            PlayerPrefs.Save();
            Running = false;
        }

        public static GameObject Find(string name)
        {
            return ms_objects.Find(delegate(GameObject go) { return go.name == name; });
        }

        internal static void Register(GameObject go)
        {
            ms_objects.Add(go);
        }

        internal static void Unregister(GameObject go)
        {
            ms_objects.Remove(go);
        }

        internal static void Added(Component c)
        {
            if (Running && c is Behaviour && c.gameObject.activeInHierarchy && ms_objects.Contains(c.gameObject))
            {
                Wake((Behaviour)c);
            }
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (!Running || !ms_objects.Contains(go))
            {
                return;
            }
            foreach (Component c in go.m_components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b != null && active)
                {
                    Wake(b);
                }
                else if (b != null && b.m_awoken && b.enabled)
                {
                    Call(b, "OnDisable", null, false);
                }
            }
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    ActivationChanged(child.gameObject, active);
                }
            }
        }

        private static void Wake(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is Behaviour)
                {
                    Wake((Behaviour)c);
                }
            }
        }

        private static void Wake(Behaviour b)
        {
            if (!b.m_awoken)
            {
                b.m_awoken = true;
                Call(b, "Awake", null, false);
            }
            if (b.enabled && b.gameObject.activeInHierarchy)
            {
                Call(b, "OnEnable", null, false);
            }
        }

        private static List<MonoBehaviour> Live()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in ms_objects.ToArray())
            {
                foreach (Component c in go.m_components.ToArray())
                {
                    if (c is MonoBehaviour)
                    {
                        list.Add((MonoBehaviour)c);
                    }
                }
            }
            return list;
        }

        /// <summary>Calls a method by name, private ones included, with the value sent or with none.</summary>
        internal static bool Call(object target, string methodName, object value, bool passValue)
        {
            MethodInfo method = FindMethod(target.GetType(), methodName, passValue ? value : null, passValue && value != null);
            if (method == null)
            {
                return false;
            }
            object[] args = method.GetParameters().Length == 1 ? new object[] { value } : null;
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                // The script's own exception is rethrown and ends the frame here; Unity logs an
                // exception thrown from a message such as Update and goes on with the other
                // scripts.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            return true;
        }

        private static MethodInfo FindMethod(Type type, string methodName, object value, bool hasValue)
        {
            string key = type.FullName + ":" + methodName + ":" + (hasValue ? value.GetType().FullName : string.Empty);
            MethodInfo found;
            if (ms_methods.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != methodName)
                    {
                        continue;
                    }
                    ParameterInfo[] p = m.GetParameters();
                    if (hasValue && p.Length == 1 && p[0].ParameterType.IsInstanceOfType(value))
                    {
                        found = m;
                        break;
                    }
                    if (p.Length == 0 && found == null)
                    {
                        found = m;
                    }
                }
            }
            ms_methods[key] = found;
            return found;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.m_owner = owner;
            c.m_routine = routine;
            ms_coroutines.Add(c);
            Advance(c);
            return c;
        }

        private static void CallOnDestroy(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is Behaviour && ((Behaviour)c).m_awoken)
                {
                    Call(c, "OnDestroy", null, false);
                }
            }
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            ms_coroutines.RemoveAll(delegate(Coroutine c) { return c.m_owner == owner; });
        }

        private static void Advance(Coroutine c)
        {
            if (!c.m_routine.MoveNext())
            {
                ms_coroutines.Remove(c);
                return;
            }
            // Only a yielded WaitForSeconds delays the routine; anything else, a nested Coroutine
            // included, resumes it on the next frame, whereas Unity waits for a yielded Coroutine
            // to finish.
            WaitForSeconds wait = c.m_routine.Current as WaitForSeconds;
            c.m_resumeFrame = frameCount + 1;
            c.m_resumeTime = wait != null ? Time.time + wait.m_seconds : 0;
        }

        internal static void Invoke(MonoBehaviour owner, string methodName, float time)
        {
            ms_invokeNames.Add(new KeyValuePair<MonoBehaviour, string>(owner, methodName));
            ms_invokeTimes.Add(Time.time + time);
        }

        /// <summary>
        /// Destruction takes effect at once here; Unity delays it until after the current Update
        /// loop.
        /// </summary>
        internal static void Destroy(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go != null)
            {
                if (go.activeInHierarchy)
                {
                    go.SetActive(false);
                }
                foreach (Transform child in go.transform.m_children.ToArray())
                {
                    Destroy(child.gameObject);
                }
                CallOnDestroy(go);
                go.transform.parent = null;
                go.m_destroyed = true;
                ms_objects.Remove(go);
            }
            else if (obj is Component)
            {
                // A destroyed component gets no OnDestroy here, while Unity calls it on a
                // destroyed MonoBehaviour.
                Component c = (Component)obj;
                c.gameObject.m_components.Remove(c);
                c.m_destroyed = true;
            }
        }

        /// <summary>A copy of a GameObject with its children and its scripts' fields.</summary>
        internal static Object Clone(Object original, Transform parent)
        {
            // Only a GameObject can be copied; any other original fails this cast, whereas Unity's
            // Instantiate also takes a component.
            GameObject source = (GameObject)original;
            // The copy keeps the source's name; Unity appends "(Clone)".
            GameObject copy = new GameObject(source.name);
            copy.transform.parent = parent;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.m_components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component n = (Component)Activator.CreateInstance(c.GetType());
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Every instance field is copied as is, private ones too, so a reference
                        // to an object inside the source still points at the source's object;
                        // Unity copies serialized fields and remaps such references to the copy.
                        f.SetValue(n, f.GetValue(c));
                    }
                }
                if (n is Behaviour)
                {
                    ((Behaviour)n).m_awoken = false;
                }
                if (n is MonoBehaviour)
                {
                    ((MonoBehaviour)n).m_started = false;
                }
                n.gameObject = copy;
                copy.m_components.Add(n);
            }
            foreach (Transform child in source.transform.m_children)
            {
                Clone(child.gameObject, copy.transform);
            }
            copy.SetActive(source.activeSelf);
            if (Running && copy.activeInHierarchy)
            {
                Wake(copy);
            }
            return copy;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }

        public static float time { get; internal set; }
    }

    public static class Input
    {
        public static bool GetKey(KeyCode key)
        {
            return Engine.ms_held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.ms_down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return Engine.ms_up.Contains(key);
        }

        public static bool anyKeyDown { get { return Engine.ms_down.Count > 0; } }

        public static string inputString { get { return Engine.ms_typed; } }

        public static float GetAxis(string axisName)
        {
            float value;
            // An axis the host never set gives 0 here; Unity throws an ArgumentException for an
            // axis not set up in its input settings.
            return Engine.ms_axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        public static string[] GetJoystickNames()
        {
            return Engine.ms_joysticks;
        }

        internal static string CharOf(KeyCode key)
        {
            // Only letters, digits and space add text, and Shift only upper-cases letters; Unity's
            // inputString holds other typed characters too, with backspace and return as control
            // characters.
            if (key >= KeyCode.A && key <= KeyCode.Z || key >= KeyCode.Alpha0 && key <= KeyCode.Alpha9 || key == KeyCode.Space)
            {
                string c = ((char)(int)key).ToString();
                return GetKey(KeyCode.LeftShift) || GetKey(KeyCode.RightShift) ? c.ToUpperInvariant() : c;
            }
            return string.Empty;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed, writable value; Unity's Screen.width is read-only and gives the window's real
        /// width in pixels.
        /// </summary>
        public static int width = 1280;
    }

    public static class Application
    {
        /// <summary>The save folder: the host's setting, else a folder in the user's data folder.</summary>
        public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Platformer");

        internal static bool m_quitRequested;

        public static bool quitRequested { get { return m_quitRequested; } }

        public static SystemLanguage systemLanguage
        {
            get
            {
                // Five languages are recognized and all others give Unknown; Unity reports many
                // more, such as Japanese.
                switch (System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName)
                {
                    case "de": return SystemLanguage.German;
                    case "es": return SystemLanguage.Spanish;
                    case "fr": return SystemLanguage.French;
                    case "it": return SystemLanguage.Italian;
                    case "en": return SystemLanguage.English;
                }
                return SystemLanguage.Unknown;
            }
        }

        public static void Quit()
        {
            // Only sets a flag the host can read; Unity closes the running player.
            m_quitRequested = true;
        }

        public static void LoadLevel(string name)
        {
            // Only logs the name; Unity loads the level.
            Debug.Log("Application.LoadLevel " + name);
        }

        public static void OpenURL(string url)
        {
            // Only logs the address; Unity opens it in the default browser.
            Debug.Log("Application.OpenURL " + url);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }
}
