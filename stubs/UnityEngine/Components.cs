// Stand-in for the Unity engine: physics, animation, audio, input, device and saved data, with only
// the members that src/ and the start call. Each keeps its state so that the start can show it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1;

        /// <summary>
        /// Torque is added straight to the angular velocity, in degrees per second, with no mass or
        /// inertia in this stub. Unity scales it by the body's inertia.
        /// </summary>
        public void AddTorque(float torque)
        {
            angularVelocity += torque;
        }

        internal void Simulate(float deltaTime)
        {
            velocity.y -= 9.81f * gravityScale * deltaTime;
            transform.position += new Vector3(velocity.x, velocity.y, 0) * deltaTime;
            transform.localRotation = Quaternion.Euler(0, 0, transform.localRotation.eulerAngles.z + angularVelocity * deltaTime);
        }
    }

    /// <summary>
    /// This stub detects no overlaps. Trigger messages reach scripts only through the start's hit
    /// and stay commands, while Unity's physics sends them on contact.
    /// </summary>
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class PolygonCollider2D : Collider2D { }

    public class RectTransform : Transform
    {
        public Rect rect;
    }

    public class AnimationClip : Object { }

    public class AnimationState
    {
        public float speed = 1;
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        /// <summary>
        /// An unknown name throws KeyNotFoundException in this stub, where Unity's indexer gives
        /// null.
        /// </summary>
        public AnimationState this[string name] { get { return states[name]; } }

        public void AddClip(AnimationClip clip, string newName)
        {
            states[newName] = new AnimationState();
        }
    }

    public class Animator : Behaviour
    {
        public string state { get; private set; }
        public bool playback { get; private set; }

        public void Play(string stateName) { state = stateName; }
        public void StartPlayback() { playback = true; }
        public void StopPlayback() { playback = false; }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        float playedAt = float.NegativeInfinity;

        public bool isPlaying { get { return clip != null && Time.time - playedAt < clip.length; } }

        public void Play()
        {
            playedAt = Time.time;
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Here this is a fixed instance with no game object. Unity finds the enabled camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main { get; } = new Camera();
        public float aspect { get { return (float)Screen.width / Screen.height; } }
    }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public enum TouchPhase { Began, Ended }

    public struct Touch
    {
        public TouchPhase phase;
    }

    // The host sets these for one frame.
    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static bool mouseButtonDown, mouseButtonUp;

        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        /// <summary>
        /// Only button 0 can report a press in this stub. Unity also reports the right and middle
        /// buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseButtonDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseButtonUp; }
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void OpenURL(string url)
        {
            Console.WriteLine("open " + url);
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            return prefabs.TryGetValue(path, out Object prefab) ? prefab : null;
        }

        // The host registers a prefab under its path; it leaves the running scene.
        public static void Register(string path, GameObject prefab)
        {
            prefabs[path] = prefab;
            Host.Remove(prefab, false);
        }
    }

    // Kept as key=value lines in a plain text file, PlayerPrefs.txt in the working directory, or the
    // file that the PLAYERPREFS_FILE environment variable names.
    public static class PlayerPrefs
    {
        static string FilePath { get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.txt"; } }

        static Dictionary<string, string> Read()
        {
            return File.Exists(FilePath)
                ? File.ReadAllLines(FilePath).Select(line => line.Split('=', 2)).ToDictionary(pair => pair[0], pair => pair[1])
                : new Dictionary<string, string>();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Read().TryGetValue(key, out string value) ? int.Parse(value) : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Read().TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            SetString(key, value.ToString());
        }

        public static void SetString(string key, string value)
        {
            Dictionary<string, string> prefs = Read();
            prefs[key] = value;
            File.WriteAllLines(FilePath, prefs.Select(pair => pair.Key + "=" + pair.Value));
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public Image image { get { return GetComponent<Image>(); } }
    }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
