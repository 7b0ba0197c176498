// Stand-in for the rest of the Unity engine that src/ touches: meshes, cameras, sound, screen, application, time, log, resources, attributes.
using System;
using System.IO;

namespace UnityEngine
{
    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public Color[] colors = new Color[0];
        public int[] triangles = new int[0];

        public void Clear()
        {
            vertices = new Vector3[0];
            uv = new Vector2[0];
            colors = new Color[0];
            triangles = new int[0];
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class MeshRenderer : Component { }

    public class Camera : Behaviour
    {
        public float orthographicSize = 1;
        public float aspect = 1;

        /// Orthographic: (0,0) is the bottom left of the view and (1,1) the top right.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = transform.InverseTransformPoint(position);
            return new Vector3(p.x / (2 * orthographicSize * aspect) + 0.5f, p.y / (2 * orthographicSize) + 0.5f, p.z);
        }
    }

    public class Animation : Behaviour
    {
        /// <summary>
        /// Always reports success and plays nothing; Unity's Play returns false when there is no
        /// animation to play.
        /// </summary>
        public bool Play() { return true; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;

        /// <summary>
        /// Plays no sound, unlike Unity's AudioSource.Play.
        /// </summary>
        public void Play() { }
    }

    public class ParticleSystem : Component
    {
        public void Play() { }
    }

    public class Texture2D : Object { }

    public class TextAsset : Object
    {
        public string text;
    }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public enum ScreenOrientation { Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed, writable sizes of a portrait screen; in Unity width and height are read-only and
        /// report the real screen.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
        public static int sleepTimeout;
        public static ScreenOrientation orientation;
        public static bool autorotateToPortrait, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft, autorotateToLandscapeRight;
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static event Action quitting;

        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate;

        /// The host's save folder.
        public static string persistentDataPath { get; set; } = Directory.GetCurrentDirectory();

        public static void Quit()
        {
            if (quitting != null) quitting();
        }

        internal static void Log(string condition, string stackTrace, LogType type)
        {
            Console.WriteLine(type == LogType.Log ? condition : type + ": " + condition + (type == LogType.Exception ? "\n" + stackTrace : ""));
            if (logMessageReceived != null) logMessageReceived(condition, stackTrace, type);
        }
    }

    public static class Input
    {
        public static bool multiTouchEnabled;
    }

    public static class Time
    {
        /// <summary>
        /// A fixed frame time of 1/60 s, where Unity measures each frame.
        /// </summary>
        public static float deltaTime = 1f / 60f;
    }

    public static class Debug
    {
        public static void Log(object message) { Application.Log(Convert.ToString(message), "", LogType.Log); }
        public static void LogException(Exception e) { Application.Log(e.GetType().Name + ": " + e.Message, e.StackTrace, LogType.Exception); }
    }

    public static class Resources
    {
        /// Reads Resources/[path].* beside the program, where src/Resources is copied; null when there is none.
        public static T Load<T>(string path) where T : Object
        {
            var full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            var dir = Path.GetDirectoryName(full);
            var files = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(full) + ".*") : new string[0];
            if (files.Length == 0) return null;
            if (typeof(T) == typeof(TextAsset)) return (T)(Object)new TextAsset { text = File.ReadAllText(files[0]), name = path };
            // Any type but TextAsset comes back as a blank new instance, whatever the file holds,
            // where Unity loads the asset's content.
            return (T)Activator.CreateInstance(typeof(T), true);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        internal readonly Type type;

        public RequireComponent(Type type) { this.type = type; }
    }
}
