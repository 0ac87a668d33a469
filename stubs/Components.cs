// Stand-in for Unity (not the engine): the engine's components, input, time, physics queries,
// scenes, files and JSON, only as far as the game's scripts call them. Nothing is drawn or heard:
// each component keeps the state that the scripts set, so a host can read it back.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed = 1;
        /// <summary>The last state that Play was asked for.</summary>
        public string playing;

        // A trigger reads back as a bool until ResetTrigger clears it.
        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters[name] = false;
        /// <summary>
        /// Any name is stored, unlike Unity, which warns about a parameter the controller lacks and
        /// ignores it.
        /// </summary>
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && (bool)v;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out object v) ? (float)v : 0;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => parameters.TryGetValue(name, out object v) ? (int)v : 0;
        public void Play(string stateName) => playing = stateName;
        internal override void OnClone() => parameters = new Dictionary<string, object>(parameters);
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        public Material material;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    public class Material : Object
    {
        Dictionary<string, float> floats = new Dictionary<string, float>();
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0;
    }

    public class Sprite : Object { }
    public class Texture2D : Object { }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        float startSize, startLifetime, startSpeed, radius, rateOverTime;

        public MainModule main => new MainModule(this);
        public ShapeModule shape => new ShapeModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;

        // The modules are handles: what is written through them lands on the system itself.
        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem s) { system = s; }
            public float startSize { get => system.startSize; set => system.startSize = value; }
            public float startLifetime { get => system.startLifetime; set => system.startLifetime = value; }
            public float startSpeed { get => system.startSpeed; set => system.startSpeed = value; }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem system;
            internal ShapeModule(ParticleSystem s) { system = s; }
            public float radius { get => system.radius; set => system.radius = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem s) { system = s; }
            public float rateOverTime { get => system.rateOverTime; set => system.rateOverTime = value; }
        }
    }

    public class ParticleSystemRenderer : Renderer { }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool isPlaying;
        /// <summary>The clips played over this source, with their volumes.</summary>
        public List<(AudioClip clip, float volume)> oneShots = new List<(AudioClip, float)>();

        /// <summary>
        /// isPlaying stays true until Stop, since no clip ends here, unlike Unity, where it turns
        /// false once a non-looping clip finishes.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip shot, float volumeScale = 1) => oneShots.Add((shot, volumeScale));
        internal override void OnClone() => oneShots = new List<(AudioClip, float)>();
    }

    public class AudioListener : Behaviour { }

    public class Camera : Behaviour
    {
        public static Camera main => Host.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy)
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        // One world unit a pixel, from the camera's position.
        public Vector3 ScreenToWorldPoint(Vector3 screen) => new Vector3(screen.x + transform.position.x, screen.y + transform.position.y, screen.z + transform.position.z);
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        /// <summary>
        /// Moves the object at once, where Unity moves the body during the next physics step.
        /// </summary>
        public void MovePosition(Vector2 p) => transform.position = new Vector3(p.x, p.y, transform.position.z);
        /// <summary>
        /// No mass is applied here, while Unity divides the force by the body's mass.
        /// </summary>
        public void AddForce(Vector2 force) => velocity += force * Time.fixedDeltaTime;
    }

    /// <summary>A box of size around the object's position, moved by offset.</summary>
    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        public Vector2 size = Vector2.one;
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D { }
    public class PolygonCollider2D : Collider2D { }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get => size.x / 2; set => size = new Vector2(value * 2, value * 2); }
    }

    public static class Physics2D
    {
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) => Host.Overlap(point, radius, layerMask);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// Fixed at 0.02 with no setter, unlike Unity, where this default can be changed.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        public static float timeScale = 1;
        public static float time => (float)Host.clock;
    }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        public static Vector3 mousePosition;
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
    }

    public static class Application
    {
        static string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-stand-in-" + Environment.ProcessId);

        public static string persistentDataPath
        {
            // Points into the system temp folder under a name holding the process id, so each run
            // starts empty, unlike Unity, whose folder persists between runs.
            get => System.IO.Directory.CreateDirectory(path).FullName;
            internal set => path = value;
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions fields = new JsonSerializerOptions { IncludeFields = true };
        /// <summary>
        /// Public properties are written too and private serialized fields are not. Unity's
        /// JsonUtility writes fields only, private [SerializeField] ones included.
        /// </summary>
        public static string ToJson(object o) => JsonSerializer.Serialize(o, o.GetType(), fields);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, fields);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    /// <summary>A load takes effect at the end of the frame; the host builds the new scene's objects.</summary>
    public static class SceneManager
    {
        internal static Scene active;
        public static Scene GetActiveScene() => active;
        public static void LoadScene(string name) => Host.pendingScene = name;
        public static void LoadScene(int buildIndex)
        {
            if (buildIndex >= 0 && buildIndex < Host.buildScenes.Count) LoadScene(Host.buildScenes[buildIndex]);
            else Host.Error(new ArgumentException($"Scene with build index {buildIndex} couldn't be loaded: not in the build"));
        }
    }
}
