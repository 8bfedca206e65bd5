// Stand-in for UnityEngine's Debug, Application, serialisation attributes and the asset and
// physics types the game names (Sprite, Material, AudioClip, Collider, Collision).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Writes to standard output with a text prefix, not to Unity's console and player log.
        /// </summary>
        public static void Log(object message) => Console.WriteLine(Format(message));
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + Format(message));
        public static void LogError(object message) => Console.WriteLine("Error: " + Format(message));
        public static void LogException(Exception exception) => Console.WriteLine(exception.ToString());

        private static string Format(object message) => message?.ToString() ?? "Null";
    }

    public static class Application
    {
        private static string persistentPath;

        /// <summary>
        /// Unity exposes only a getter here; this stub adds a setter, and when no value is set it
        /// builds the path from XDG_CONFIG_HOME, else from ~/.config.
        /// </summary>
        public static string persistentDataPath
        {
            get => persistentPath ??= DefaultPersistentDataPath();
            set => persistentPath = value;
        }

        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        private static string DefaultPersistentDataPath()
        {
            var config = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            if (string.IsNullOrEmpty(config))
            {
                config = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config");
            }
            return Path.Combine(config, "unity3d", "EvlaLio", "YI2048");
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header) => this.header = header;
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class Collider : Component
    {
    }

    public class Collision
    {
    }
}
