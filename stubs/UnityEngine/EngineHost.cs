// Stand-in for the Unity engine, not the engine: the host's side of it. Everything a host needs to
// run the scripts (the frame loop, input, scene builders, the random seed, a world reset and the
// records of what the screen and the renderer would have shown) sits here, apart from the engine API.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FixedStep = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour target, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<(Object target, float due)> destroys = new List<(Object, float)>();
        internal static readonly HashSet<string> held = new HashSet<string>(), released = new HashSet<string>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static string sceneToLoad;
        static float fixedTime;

        /// <summary>What OnGUI and Gizmos drew in the last frame, one line a call.</summary>
        public static readonly List<string> Draws = new List<string>();
        /// <summary>Every Debug line since the last reset.</summary>
        public static readonly List<string> Logs = new List<string>();
        /// <summary>Every Graphics.Blit that was given a material, since the last reset.</summary>
        public static readonly List<BlitRecord> Blits = new List<BlitRecord>();

        public sealed class BlitRecord
        {
            public Texture Source;
            public RenderTexture Destination;
            public Material Material;
            public int Pass;
            public Dictionary<string, object> Values;   // the material's values at the blit
            public override string ToString() =>
                $"pass {Pass} {Source?.name} -> {Destination.width}x{Destination.height}: " + string.Join(", ", Values.Select(v => $"{v.Key}={(v.Value is Texture t ? t.name : v.Value)}"));
        }

        /// <summary>The components of a type on the active objects, in scene order.</summary>
        public static T[] Active<T>() where T : Component => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<T>()).ToArray();

        // ---- input ----
        public static void Hold(string input) => held.Add(input);
        public static void Hold(KeyCode key) => Hold(key.ToString());
        /// <summary>Lets go of a key, button or mouse button ("Mouse0"): it reads as released for the next frame.</summary>
        public static void Release(string input) { held.Remove(input); released.Add(input); }
        public static void Release(KeyCode key) => Release(key.ToString());
        public static void SetAxis(string name, float value) => axes[name] = value;

        // ---- scenes, seed, reset ----
        public static void RegisterScene(string name, Action builder) => scenes[name] = builder;
        /// <summary>
        /// Seeds a System.Random, not Unity's own generator, so a given seed yields a different
        /// sequence of values than Random.InitState with the same seed would give in Unity.
        /// </summary>
        public static void Seed(int seed) => Random.generator = new System.Random(seed);

        internal static void LoadNow(string name)
        {
            foreach (var o in objects.ToArray()) DestroyNow(o);
            invokes.Clear();
            destroys.Clear();
            Time.timeSinceLevelLoad = 0;
            if (scenes.TryGetValue(name, out var build)) build();
            else Debug.LogError($"Scene '{name}' is not registered.");
        }

        /// <summary>Empties the world and puts time, input, settings and records back to their start.</summary>
        public static void Reset()
        {
            foreach (var o in objects.ToArray()) DestroyNow(o);
            invokes.Clear(); destroys.Clear(); held.Clear(); released.Clear(); axes.Clear();
            Draws.Clear(); Logs.Clear(); Blits.Clear(); PlayerPrefs.values.Clear();
            sceneToLoad = null;
            Time.time = Time.realtimeSinceStartup = Time.timeSinceLevelLoad = fixedTime = 0;
            Time.deltaTime = 0;
            AudioListener.volume = 1;
            RenderSettings.fogDensity = 0.01f;
            RenderSettings.fogColor = RenderSettings.ambientLight = Color.grey;
            Physics.touching.Clear();
            Seed(0);
        }

        // ---- the frame loop ----
        public static void Frames(int count, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < count; i++) Frame(deltaTime);
        }

        public static void Frame(float deltaTime = 1f / 60f)
        {
            Draws.Clear();
            Time.time += deltaTime;
            Time.realtimeSinceStartup += deltaTime;
            Time.timeSinceLevelLoad += deltaTime;
            foreach (var o in objects.ToArray()) if (!o.transform.parent && o.activeSelf) AwakeAll(o);
            foreach (var c in Running()) if (!c.started) { c.started = true; Call(c, "Start"); }
            while (fixedTime + FixedStep <= Time.time + 1e-5f)
            {
                fixedTime += FixedStep;
                Time.deltaTime = FixedStep;
                Send("FixedUpdate");
                Physics.Step(FixedStep);
            }
            Time.deltaTime = deltaTime;
            Send("Update");
            Send("LateUpdate");
            // OnGUI gets exactly one call a frame here, while Unity may call it several times in a
            // frame, once for each GUI event such as layout and repaint.
            Send("OnGUI");
            // OnDrawGizmosSelected is sent here every frame to every running script, whereas Unity
            // calls it only in the editor and only for the selected objects.
            Send("OnDrawGizmosSelected");
            foreach (var audio in objects.SelectMany(o => o.GetComponents<AudioSource>())) audio.Tick(deltaTime);
            foreach (var due in invokes.Where(i => i.due <= Time.time).ToArray())
            {
                invokes.Remove(due);
                if (due.target) Call(due.target, due.method);
            }
            foreach (var due in destroys.Where(d => d.due <= Time.time).ToArray())
            {
                destroys.Remove(due);
                DestroyNow(due.target);
            }
            if (sceneToLoad != null) { var name = sceneToLoad; sceneToLoad = null; LoadNow(name); }
            released.Clear();
        }

        static IEnumerable<Behaviour> Running() => Active<MonoBehaviour>().Where(b => b.enabled).ToArray();

        static void Send(string method)
        {
            foreach (var c in Running()) if (c && c.enabled && c.gameObject.activeInHierarchy) Call(c, method);
        }

        internal static void AwakeAll(GameObject o)
        {
            foreach (var c in o.components.ToArray())
                if (!c.awoken && !c.destroyed) { c.awoken = true; Call(c, "Awake"); }
            foreach (Transform child in o.transform)
                if (child.gameObject.activeSelf) AwakeAll(child.gameObject);
        }

        /// <summary>Calls a script's own method by name, as the engine does; an exception is logged and the frame goes on.</summary>
        internal static void Call(Component c, string name, params object[] args)
        {
            var type = c.GetType();
            if (!methods.TryGetValue((type, name), out var method))
            {
                for (var t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name);
                methods[(type, name)] = method;
            }
            if (method == null) return;
            try { method.Invoke(c, method.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogError($"{e.InnerException.GetType().Name} in {type.Name}.{name}: {e.InnerException.Message}\n{e.InnerException.StackTrace}"); }
        }

        internal static void DestroyNow(Object target)
        {
            if (!target) return;
            if (target is GameObject o)
            {
                foreach (Transform child in o.transform) DestroyNow(child.gameObject);
                foreach (var c in o.components.ToArray()) DestroyNow(c);
                o.transform.parent?.children.Remove(o.transform);
                objects.Remove(o);
            }
            else if (target is Component c)
            {
                if (c.awoken) Call(c, "OnDestroy");
                c.gameObject.components.Remove(c);
            }
            target.destroyed = true;
        }

        // Copies an object with its children and components; references that point inside the
        // copied hierarchy are pointed at the copies.
        internal static GameObject Copy(GameObject original)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var copy = CopyTree(original, null, map);
            foreach (var component in map.Values.OfType<Component>())
                for (var t = component.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.Name != "owner" && field.GetValue(component) is Object value && map.TryGetValue(value, out var replacement))
                            field.SetValue(component, replacement);
            return copy;
        }

        static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var transform = (Transform)original.transform.ShallowCopy();
            typeof(Transform).GetField("children", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(transform, new List<Transform>());
            typeof(Transform).GetField("parentTransform", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(transform, parent);
            parent?.children.Add(transform);
            var copy = new GameObject(parent ? original.name : original.name + "(Clone)", transform) { tag = original.tag, layer = original.layer };
            copy.active = original.activeSelf;
            map[original] = copy;
            map[original.transform] = transform;
            transform.awoken = transform.started = false;
            foreach (var c in original.components.Where(c => !(c is Transform)))
            {
                var component = (Component)c.ShallowCopy();
                component.awoken = component.started = false;
                copy.Attach(component);
                map[c] = component;
            }
            foreach (Transform child in original.transform) CopyTree(child.gameObject, transform, map);
            return copy;
        }

        internal static void Log(string kind, object message)
        {
            string line = kind + message;
            Logs.Add(line);
            Console.WriteLine(line);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The load happens at the end of the frame, as in the engine.
        public static void LoadScene(string sceneName) => EngineHost.sceneToLoad = sceneName;
    }
}
