// Stand-in for Unity's runtime services and plain components: Time, Input, Screen, Application,
// Debug, PlayerPrefs (a text file under persistentDataPath), the inspector attributes, Camera,
// 2D physics bodies and colliders (no collision detection: the host reports contacts), and
// placeholders for renderers, sprites, materials, audio, particles, animators and devices.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {

    public static class Time {
        public static float deltaTime = Engine.FrameTime, unscaledDeltaTime = Engine.FrameTime, time;
    }

    /// <summary>The host sets the pointer and the button each frame; down and up last one frame.</summary>
    public static class Input {
        public static Vector3 mousePosition;
        public static bool held;
        internal static bool wasHeld;
        /// <summary>
        /// Only button 0 is tracked and any other button reads as up, while Unity reports the other
        /// mouse buttons too.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && held && !wasHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && !held && wasHeld;
    }

    public static class Screen {
        /// <summary>
        /// Fixed sizes unless the host assigns others; Unity reports the real screen.
        /// </summary>
        public static int width = 1080, height = 1920;
    }

    public static class Application {
        public static string persistentDataPath {
            get {
                string path = Environment.GetEnvironmentVariable("GAME_DATA");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "cookie-game");
                Directory.CreateDirectory(path);
                return path;
            }
        }
        /// <summary>
        /// Only prints the address; Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    public static class Debug {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    /// <summary>Values kept in prefs.txt under Application.persistentDataPath, one "kind key value" a
    /// line, written on every change so that a restart reads them.</summary>
    public static class PlayerPrefs {
        static Dictionary<string, (char kind, string value)> values;
        static string loadedFrom;

        static Dictionary<string, (char kind, string value)> Values {
            get {
                string file = Path.Combine(Application.persistentDataPath, "prefs.txt");
                if (file != loadedFrom) {
                    loadedFrom = file;
                    values = new Dictionary<string, (char, string)>();
                    if (File.Exists(file))
                        foreach (var parts in File.ReadAllLines(file).Select(l => l.Split(' ')).Where(p => p.Length == 3))
                            values[Uri.UnescapeDataString(parts[1])] = (parts[0][0], Uri.UnescapeDataString(parts[2]));
                }
                return values;
            }
        }

        static string Get(string key, char kind) => Values.TryGetValue(key, out var v) && v.kind == kind ? v.value : null;

        static void Set(string key, char kind, string value) {
            Values[key] = (kind, value);
            File.WriteAllLines(loadedFrom, values.Select(p => p.Value.kind + " " + Uri.EscapeDataString(p.Key) + " " + Uri.EscapeDataString(p.Value.value)));
        }

        public static int GetInt(string key) => int.TryParse(Get(key, 'i'), out int v) ? v : 0;
        public static void SetInt(string key, int value) => Set(key, 'i', value.ToString());
        public static float GetFloat(string key) => float.TryParse(Get(key, 'f'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float v) ? v : 0f;
        public static void SetFloat(string key, float value) => Set(key, 'f', value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
        public static string GetString(string key) => Get(key, 's') ?? "";
        public static void SetString(string key, string value) => Set(key, 's', value ?? "");
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    /// <summary>
    /// Nothing reads this attribute here, so no component gets added; Unity adds the required
    /// component when the script is attached.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

    public class Camera : Behaviour {
        public float orthographicSize = 5f;
        public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();
        /// <summary>Pixels from the screen centre to world units at this camera's position.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) {
            float unit = 2 * orthographicSize / Screen.height;
            // Handles only an unrotated orthographic view and passes p.z through as the world z;
            // Unity reads z as the distance in front of the camera.
            return new Vector3(transform.position.x + (p.x - Screen.width / 2f) * unit, transform.position.y + (p.y - Screen.height / 2f) * unit, p.z);
        }
    }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    /// <summary>Dynamic bodies fall under gravity and move by their velocity each fixed step;
    /// static ones stay put.</summary>
    public class Rigidbody2D : Component {
        Vector2 v;
        RigidbodyType2D type;
        public float gravityScale = 1f, angularVelocity;
        public Vector2 velocity { get => v; set { if (type != RigidbodyType2D.Static) v = value; } }
        public RigidbodyType2D bodyType { get => type; set { type = value; if (value == RigidbodyType2D.Static) { v = Vector2.zero; angularVelocity = 0; } } }
        public void AddForce(Vector2 force) => velocity += force * Engine.FixedStep;
        public void AddTorque(float torque) { if (type != RigidbodyType2D.Static) angularVelocity += torque * Engine.FixedStep; }

        internal void Step(float dt) {
            if (type == RigidbodyType2D.Static) return;
            if (type == RigidbodyType2D.Dynamic) v.y -= 9.81f * gravityScale * dt;
            transform.position += (Vector3)(v * dt);
            transform.localEulerAngles += new Vector3(0, 0, angularVelocity * dt);
        }
    }

    public class Collider2D : Behaviour { public bool isTrigger; }
    public class CircleCollider2D : Collider2D { }
    public class BoxCollider2D : Collider2D { }

    public class Collision2D {
        public Collider2D collider { get; }
        public Collision2D(Collider2D collider) { this.collider = collider; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public class Sprite : Object { public Sprite(string name) { this.name = name; } }
    public class Material : Object { public Material(string name) { this.name = name; } }

    public class Renderer : Component {
        public bool enabled = true;
        public Material material;
    }
    public class SpriteRenderer : Renderer {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }
    public class TrailRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }

    public class ParticleSystem : Component {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class AudioSource : Behaviour {
        float v = 1f;
        public float volume { get => v; set => v = Mathf.Clamp01(value); }
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, since no clip plays out; in Unity it turns false once
        /// the clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Animator : Behaviour {
        public Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
    }

    public static class Gizmos {
        public static Color color;
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public static class Handheld {
        /// <summary>
        /// Prints Vibrate to the console instead of vibrating the device.
        /// </summary>
        public static void Vibrate() => Debug.Log("Vibrate");
    }
}
