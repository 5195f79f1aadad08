// Stand-in for the Unity engine (UnityEngine), not Unity itself: input, camera, sound, particles,
// resources and PlayerPrefs, with only the members that the game's scripts call. Clips make no
// sound; PlayerPrefs keeps its keys in one file, so that a save outlives the run as on a phone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None,
        Return,
        Escape
    }

    public static class Input
    {
        /// <summary>True during the one frame that PlayerLoop.PressKey holds the key.</summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return PlayerLoop.keysDown.Contains(key);
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get { return (Camera)Object.FindObjectOfType(typeof(Camera)); }
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        internal AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip;
        }
    }

    public class ParticleSystem : Component
    {
        private Color startColor = Color.white;

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public Color startColor
            {
                get { return system.startColor; }
                set { system.startColor = value; }
            }
        }
    }

    public static class Resources
    {
        /// <summary>The assets under the Resources folders, by path; the scene puts them here.</summary>
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            return assets.TryGetValue(path, out var asset) ? asset as T : null;
        }

        public static void UnloadUnusedAssets()
        {
        }
    }

    /// <summary>
    /// Kept in the file that the environment variable GAME_PREFS names, else game.prefs in the
    /// working folder: one key a line, its value escaped.
    /// </summary>
    public static class PlayerPrefs
    {
        private static string loadedPath;
        private static Dictionary<string, string> values;

        private static string FilePath
        {
            get { return Environment.GetEnvironmentVariable("GAME_PREFS") ?? "game.prefs"; }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (loadedPath != FilePath)
                {
                    loadedPath = FilePath;
                    values = File.Exists(loadedPath)
                        ? File.ReadAllLines(loadedPath).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => Uri.UnescapeDataString(p[1]))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static string GetString(string key)
        {
            return Values.TryGetValue(key, out var value) ? value : "";
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Write();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Write();
        }

        private static void Write()
        {
            File.WriteAllLines(loadedPath, values.Select(p => p.Key + "\t" + Uri.EscapeDataString(p.Value)));
        }
    }
}
