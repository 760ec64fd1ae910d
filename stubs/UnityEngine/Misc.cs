// Stand-in for the rest of the game engine that src/ uses: Time, Input, Debug, Application,
// JsonUtility, WWW (a real HTTP GET), audio, Animator, particles, renderers, camera, and the
// Android bridge (a device stand-in that prints each call).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Imitates the remaining engine services on top of EngineLoop. Time is derived from the loop's
    /// frame count, and Input records the values the host sets along with the frame on which each
    /// press or release happened. Debug, OpenURL and the Android bridge write lines through
    /// EngineLoop.Print. EngineLoop.Step calls Animator.Advance each frame, and once a clip's
    /// length has passed it hides the clip's child, sends its event and sets its field on the
    /// object's scripts.
    /// </summary>
    public static class Time
    {
        public static float time { get; internal set; }

        // Every frame is one fixed step.
        public static float fixedDeltaTime
        {
            get { return 0.02f; }
        }

        public static float deltaTime
        {
            // deltaTime and smoothDeltaTime return the fixed 0.02 step, unlike Unity, where they
            // follow each frame's real duration.
            get { return fixedDeltaTime; }
        }

        public static float smoothDeltaTime
        {
            get { return fixedDeltaTime; }
        }
    }

    public static class Input
    {
        static Dictionary<string, float> axes = new Dictionary<string, float>();
        static Dictionary<string, int> pressedAt = new Dictionary<string, int>();
        static Dictionary<string, int> releasedAt = new Dictionary<string, int>();

        internal static void Reset()
        {
            axes.Clear();
            pressedAt.Clear();
            releasedAt.Clear();
        }

        /// <summary>The host holds an axis or a button at a value (a button is down when it is not 0).</summary>
        public static void Set(string name, float value)
        {
            bool was = GetAxis(name) != 0;
            axes[name] = value;
            if (!was && value != 0)
            {
                // The press is stamped with the current frame, and Step raises that count only at
                // its end. A Set made between Steps is therefore seen by GetButtonDown throughout
                // the next Step only.
                pressedAt[name] = EngineLoop.frame;
            }
            else if (was && value == 0)
            {
                releasedAt[name] = EngineLoop.frame;
            }
        }

        /// <summary>
        /// Returns the value the host set, unsmoothed, unlike Unity's keyboard axes, which ramp
        /// toward their target.
        /// </summary>
        public static float GetAxis(string name)
        {
            return axes.TryGetValue(name, out float v) ? v : 0;
        }

        public static bool GetButtonDown(string name)
        {
            return pressedAt.TryGetValue(name, out int f) && f == EngineLoop.frame;
        }

        public static bool GetButtonUp(string name)
        {
            return releasedAt.TryGetValue(name, out int f) && f == EngineLoop.frame;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            EngineLoop.Print("Log: " + message);
        }

        public static void LogError(object message)
        {
            EngineLoop.Print("Error: " + message);
        }

        public static void LogException(Exception e)
        {
            EngineLoop.Print("Exception: " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
        }
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        IPhonePlayer = 8,
        LinuxPlayer = 13
    }

    public static class Application
    {
        /// <summary>The data folder; the host and the tests set it.</summary>
        public static string persistentDataPath { get; set; }
        public static string version { get; set; } = "1.0";

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static void OpenURL(string url)
        {
            EngineLoop.Print("OpenURL: " + url);
        }
    }

    // Public fields of [Serializable] classes.
    public static class JsonUtility
    {
        static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), options);
        }

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, options);
        }
    }

    // A real HTTP GET; yielded, it is run as a nested routine that waits for the answer.
    public class WWW : CustomYieldInstruction
    {
        Task<string> request;
        string failure;

        public WWW(string url)
        {
            request = Get(url);
        }

        async Task<string> Get(string url)
        {
            try
            {
                using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) })
                using (HttpResponseMessage response = await client.GetAsync(url))
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                        return "";
                    }
                    return await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception e)
            {
                failure = e.Message;
                return "";
            }
        }

        public override bool keepWaiting
        {
            get
            {
                // Blocks the calling thread until the request ends and then reports done, unlike
                // Unity's WWW, which downloads without stalling the frame.
                request.Wait();
                return false;
            }
        }

        public string error
        {
            get
            {
                request.Wait();
                return failure;
            }
        }

        public string text
        {
            get { return request.Result; }
        }
    }

    public class AudioClip : Object
    {
        public float length;

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1;
    }

    // Plays until the clip's length has passed, unless it loops.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        float vol = 1;
        bool playing;
        bool paused;
        float startedAt;
        float pausedAt;

        public float volume
        {
            get { return vol; }
            set { vol = Mathf.Clamp01(value); }
        }

        public bool isPlaying
        {
            get { return playing && !paused && clip != null && (loop || Time.time - startedAt < clip.length); }
        }

        public void Play()
        {
            playing = true;
            paused = false;
            startedAt = Time.time;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
        }

        public void Pause()
        {
            if (isPlaying)
            {
                paused = true;
                pausedAt = Time.time;
            }
        }

        public void UnPause()
        {
            if (paused)
            {
                paused = false;
                startedAt += Time.time - pausedAt;
            }
        }
    }

    /// <summary>A clip of the scene: its length, the child it shows at its start or hides at its
    /// end, and what it does at its end (an event method with an int, a script field set).</summary>
    [Serializable]
    public class AnimationClip
    {
        public string name;
        public float length;
        public string show;
        public string hide;
        public string eventMethod;
        public int eventArg;
        public string field;
        public bool fieldValue;
    }

    // Plays the scene's clips as the engine's clips would.
    public class Animator : Behaviour
    {
        public List<AnimationClip> clips = new List<AnimationClip>();
        public string state;
        float startedAt;
        bool ended = true;

        public void Play(string stateName)
        {
            state = stateName;
            startedAt = Time.time;
            ended = false;
            AnimationClip clip = clips.FirstOrDefault(c => c.name == state);
            if (clip != null && clip.show != null)
            {
                transform.Find(clip.show).gameObject.SetActive(true);
            }
        }

        internal void Advance()
        {
            AnimationClip clip = clips.FirstOrDefault(c => c.name == state);
            if (ended || clip == null || Time.time - startedAt < clip.length)
            {
                return;
            }
            ended = true;
            if (clip.hide != null)
            {
                transform.Find(clip.hide).gameObject.SetActive(false);
            }
            foreach (Component c in gameObject.GetComponents<MonoBehaviour>())
            {
                if (clip.eventMethod != null)
                {
                    EngineLoop.Send(c, clip.eventMethod, clip.eventArg);
                }
                var f = clip.field == null ? null : c.GetType().GetField(clip.field);
                if (f != null)
                {
                    f.SetValue(c, clip.fieldValue);
                }
            }
        }
    }

    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class Material
    {
        public Vector2 mainTextureOffset;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 27.5f;
    }

    public class ParticleSystem : Component
    {
        public float startSize = 1;
        public float startLifetime = 1;
        public float startSpeed = 1;
        public float emissionRate;
        public float shapeRadius = 1;
        public bool isPlaying = true;

        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }
        }

        public struct Particle
        {
        }

        public struct EmissionModule
        {
            internal ParticleSystem system;

            public MinMaxCurve rate
            {
                get { return new MinMaxCurve(system.emissionRate); }
                set { system.emissionRate = value.constant; }
            }
        }

        public struct ShapeModule
        {
            internal ParticleSystem system;

            public float radius
            {
                get { return system.shapeRadius; }
                set { system.shapeRadius = value; }
            }
        }

        public EmissionModule emission
        {
            get { return new EmissionModule { system = this }; }
        }

        public ShapeModule shape
        {
            get { return new ShapeModule { system = this }; }
        }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public int GetParticles(Particle[] particles)
        {
            // Fills nothing and returns 0, unlike Unity, which copies the live particles and
            // returns their count.
            return 0;
        }
    }

    // The Android bridge: a device stand-in that prints each call it is given.
    public class AndroidJavaObject
    {
        protected string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        public override string ToString()
        {
            return className;
        }

        static string Show(object[] args)
        {
            return string.Join(", ", args.Select(a => a is string ? "\"" + a + "\"" : a?.ToString()));
        }

        public T Call<T>(string methodName, params object[] args)
        {
            EngineLoop.Print("Android: " + className + "." + methodName + "(" + Show(args) + ")");
            return Result<T>(methodName);
        }

        public void Call(string methodName, params object[] args)
        {
            EngineLoop.Print("Android: " + className + "." + methodName + "(" + Show(args) + ")");
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            EngineLoop.Print("Android: " + className + "." + methodName + "(" + Show(args) + ")");
            return Result<T>(methodName);
        }

        public T GetStatic<T>(string fieldName)
        {
            return Result<T>(fieldName);
        }

        T Result<T>(string name)
        {
            // No Java runs here. A string result is the class name joined to the member name, and
            // any other result is a new bridge object with that name, cast to T.
            if (typeof(T) == typeof(string))
            {
                return (T)(object)(className + "." + name);
            }
            return (T)(object)new AndroidJavaObject(className + "." + name);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}

// src/ names the namespace only.
namespace UnityEngine.Audio
{
    public class AudioMixer
    {
    }
}
