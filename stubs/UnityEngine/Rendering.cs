// Stand-in for the Unity engine, not the engine: textures, materials, cameras and lights, the GUI and
// Gizmos records, sound, settings, time, input and the log. The renderer is not rebuilt: nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TextureWrapMode { Repeat, Clamp }
    public enum TextureFormat { ARGB32 }

    public class Texture : Object
    {
        internal Color[] pixels = new Color[0];
        public int width { get; protected set; }
        public int height { get; protected set; }
        public TextureWrapMode wrapMode;

        internal void Allocate(int w, int h) { width = w; height = h; pixels = new Color[w * h]; }
        internal Color Pixel(int x, int y)
        {
            if (wrapMode == TextureWrapMode.Repeat) { x = (int)Mathf.Repeat(x, width); y = (int)Mathf.Repeat(y, height); }
            return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) => Allocate(width, height);
        public Color GetPixel(int x, int y) => Pixel(x, y);
        public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;   // host
        /// <summary>
        /// Does nothing here, since SetPixel already writes the array that Blit reads; Unity needs
        /// Apply before the GPU, and so Blit, sees changed pixels.
        /// </summary>
        public void Apply() { }
        /// <summary>
        /// The format and mipmap arguments are ignored and the pixels reset to the default colour,
        /// whereas Unity takes on the requested format.
        /// </summary>
        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) { Allocate(width, height); return true; }
        public void ReadPixels(Rect source, int destX, int destY)
        {
            var from = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    if (destX + x < width && destY + y < height)
                        pixels[(destY + y) * width + destX + x] = from.Pixel((int)source.x + x, (int)source.y + y);
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) => Allocate(width, height);
        public static RenderTexture active { get; set; }
        public bool Create() => true;
        public void DiscardContents() { }
        /// <summary>
        /// Always makes a new texture, whereas Unity may hand back a pooled one released earlier.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height) => new RenderTexture(width, height, 0);
        public static void ReleaseTemporary(RenderTexture temp) => Object.DestroyImmediate(temp);
    }

    public static class Graphics
    {
        // Copies the pixels, scaled to the destination.
        public static void Blit(Texture source, RenderTexture dest)
        {
            var copy = new Color[dest.width * dest.height];
            for (int y = 0; y < dest.height; y++)
                for (int x = 0; x < dest.width; x++)
                    copy[y * dest.width + x] = source.Pixel(x * source.width / dest.width, y * source.height / dest.height);
            dest.pixels = copy;
        }

        // No shader runs: the pixels are copied and the material and pass are recorded.
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
        {
            Blit(source, dest);
            EngineHost.Blits.Add(new EngineHost.BlitRecord { Source = source, Destination = dest, Material = mat, Pass = pass, Values = new Dictionary<string, object>(mat.values) });
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        // No shader is compiled here: any name gives a shader of that name.
        public static Shader Find(string name)
        {
            if (!shaders.TryGetValue(name, out var shader) || !shader) shaders[name] = shader = new Shader { name = name };
            return shader;
        }
    }

    public class Material : Object
    {
        internal Dictionary<string, object> values = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; name = source.name; values = new Dictionary<string, object>(source.values); }
        public Shader shader { get; set; }
        public string[] shaderKeywords { get; set; } = new string[0];
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public void SetTexture(string name, Texture value) => values[name] = value;
        public void SetVector(string name, Vector4 value) => values[name] = value;
        public void SetFloat(string name, float value) => values[name] = value;
        public Texture GetTexture(string name) => values.TryGetValue(name, out var v) ? v as Texture : null;
        public Vector4 GetVector(string name) => values.TryGetValue(name, out var v) && v is Vector4 x ? x : default;
        public float GetFloat(string name) => values.TryGetValue(name, out var v) && v is float x ? x : 0;
    }

    public class Renderer : Component
    {
        Material current;
        bool instanced;
        public Material sharedMaterial { get => current; set { current = value; instanced = false; } }   // host
        // The first use makes an instance of the renderer's own.
        public Material material
        {
            get
            {
                if (!instanced) { current = current != null ? new Material(current) : new Material((Shader)null); instanced = true; }
                return current;
            }
            set => sharedMaterial = value;
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main => EngineHost.Active<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
        /// <summary>
        /// The viewport rect is not applied: both sizes are the whole screen, unlike Unity.
        /// </summary>
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public Color backgroundColor;
        public float fieldOfView = 60f;
        public float aspect => (float)Screen.width / Screen.height;
        public float nearClipPlane = 0.3f;
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
        public Color color = Color.white;
        public float spotAngle = 30f;
        public float range = 10f;
    }

    public static class RenderSettings
    {
        public static float fogDensity = 0.01f;
        public static Color fogColor = Color.grey;
        public static Color ambientLight = Color.grey;
    }

    public static class Screen
    {
        public static int width = 1280, height = 720;   // host
        public static bool fullScreen;
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class GUI
    {
        internal static float turn;
        internal static Vector2 pivot;
        public static string TextArea(Rect position, string text) { EngineHost.Draws.Add($"TextArea {position} {text}"); return text; }
        public static void DrawTexture(Rect position, Texture image) =>
            EngineHost.Draws.Add($"DrawTexture {image?.name} {position} turned {turn:0.0} about {pivot}");
    }

    public static class GUIUtility
    {
        /// <summary>
        /// Angles add up and only the last pivot is kept, whereas Unity composes each rotation
        /// about its own pivot into GUI.matrix.
        /// </summary>
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { GUI.turn += angle; GUI.pivot = pivotPoint; }
    }

    public class GUIText : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class GUITexture : Behaviour
    {
        public Texture texture;
        public Rect pixelInset;
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) => EngineHost.Draws.Add($"Gizmo line {from} {to} {color}");
        public static void DrawWireSphere(Vector3 center, float radius) => EngineHost.Draws.Add($"Gizmo sphere {center} r{radius} {color}");
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public float clipLength = 1f;   // host: seconds a Play lasts
        float left;
        public bool isPlaying => left > 0;
        public void Play() => left = clipLength;
        public void Stop() => left = 0;
        internal void Tick(float dt) => left -= dt;
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live in memory only, whereas Unity persists them between runs.
        /// </summary>
        internal static readonly Dictionary<string, float> values = new Dictionary<string, float>();
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static float GetFloat(string key) => values.TryGetValue(key, out var v) ? v : 0f;
        public static void SetFloat(string key, float value) => values[key] = value;
    }

    public class Animator : Behaviour
    {
        public string playing { get; private set; }   // host: the state asked for last
        public float normalizedTime { get; private set; }
        public float speed = 1f;
        /// <summary>
        /// The default normalized time here is 0, while Unity's default is negative infinity.
        /// </summary>
        public void Play(string stateName) => Play(stateName, -1, 0f);
        public void Play(string stateName, int layer, float normalizedTime) { playing = stateName; this.normalizedTime = normalizedTime; }
    }

    public enum WrapMode { Default, Once, Loop }

    public class AnimationState
    {
        public float speed = 1f;
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> clips = new Dictionary<string, AnimationState>();
        public WrapMode wrapMode;
        public void AddClip(string name) => clips[name] = new AnimationState();   // host
        public AnimationState this[string name] => clips.TryGetValue(name, out var state) ? state : null;
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static class Debug
    {
        public static void Log(object message) => EngineHost.Log("", message);
        public static void LogWarning(object message) => EngineHost.Log("Warning: ", message);
        public static void LogError(object message) => EngineHost.Log("Error: ", message);
    }

    public static class Application
    {
        public static bool isPlaying => true;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
    }

    public enum KeyCode
    {
        None, Space, Comma, Minus, Period, Equals, Plus, B, C, H, I, L, M, N, R, U, V, X, Z,
        KeypadMinus, KeypadPlus, Numlock, PageUp, PageDown, F1, F2, F3, F4, F9, F10, F11, F12
    }

    public static class Input
    {
        public static bool GetKey(KeyCode key) => EngineHost.held.Contains(key.ToString());
        public static bool GetKeyUp(KeyCode key) => EngineHost.released.Contains(key.ToString());
        public static float GetAxis(string axisName) => EngineHost.axes.TryGetValue(axisName, out var v) ? v : 0f;
        /// <summary>
        /// Both return the host's value unsmoothed, whereas Unity's GetAxis smooths keyboard-driven
        /// axes.
        /// </summary>
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        public static bool GetButton(string buttonName) => EngineHost.held.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => EngineHost.released.Contains(buttonName);
        public static bool GetMouseButtonUp(int button) => EngineHost.released.Contains("Mouse" + button);
    }
}
