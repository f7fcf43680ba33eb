// Stand-in for the engine's small services: Time, Random, Debug, Application, LayerMask, Resources,
// Animator, Social (a sign-in service that is never signed in).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        public static float time => (float)Engine.now;
        public static float deltaTime => Engine.deltaTime;
        /// <summary>
        /// Fixed at 1 and read-only, where Unity lets code set it to scale deltaTime.
        /// </summary>
        public static float timeScale => 1f;
    }

    public static class Random
    {
        /// <summary>
        /// Seeded with 0 at start and by Reseed, so runs repeat their numbers, where Unity picks a
        /// fresh seed each run.
        /// </summary>
        static System.Random rng = new System.Random(0);
        internal static void Reseed(int seed) => rng = new System.Random(seed);

        public static float value => (float)rng.NextDouble();
        public static float Range(float min, float max) => min + (max - min) * value;
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message?.ToString() ?? "Null");
    }

    public enum RuntimePlatform { OSXEditor, IPhonePlayer, LinuxPlayer }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static void LoadLevel(string name) => Engine.LevelLoadRequested?.Invoke(name);
    }

    public static class LayerMask
    {
        static readonly Dictionary<string, int> cache = new Dictionary<string, int>();
        internal static void ClearCache() => cache.Clear();

        // Built-in names keep their usual numbers; any other name gets a stable number in 8..31.
        public static int NameToLayer(string layerName)
        {
            if (cache.TryGetValue(layerName, out int n)) return n;
            switch (layerName)
            {
                case "Default": n = 0; break;
                case "TransparentFX": n = 1; break;
                case "Ignore Raycast": n = 2; break;
                case "Water": n = 4; break;
                case "UI": n = 5; break;
                // Unity returns -1 for a name with no layer defined, but here such a name never
                // fails and gets a layer.
                default: n = 8 + (int)(Animator.Fnv1a(layerName) % 24); break;
            }
            return cache[layerName] = n;
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
        internal static void ClearCache() => sprites.Clear();

        static Sprite Placeholder(string name)
        {
            if (!sprites.TryGetValue(name, out var s)) sprites[name] = s = Engine.PlaceholderSprite(name);
            return s;
        }

        public static Object Load(string path) => Engine.LoadPrefab(path);

        public static T Load<T>(string path) where T : Object
        {
            // Sprites never come back null here, even for paths with no asset, unlike Unity.
            if (typeof(T) == typeof(Sprite)) return (T)(Object)Placeholder(path);
            GameObject go = Engine.LoadPrefab(path);
            if (go is null) return null;
            return go as T ?? go.GetComponent<T>();
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            if (typeof(T) != typeof(Sprite)) return new T[0];
            var result = new T[4];
            for (int i = 0; i < 4; i++) result[i] = (T)(Object)Placeholder(path + "_" + i);
            return result;
        }
    }

    public struct AnimatorStateInfo
    {
        public int nameHash;
    }

    public class Animator : Behaviour
    {
        public void SetTrigger(string name) { }
        public bool IsInTransition(int layerIndex) => false;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { nameHash = StringToHash("Base Layer.Idle") };
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { nameHash = 0 };

        internal static uint Fnv1a(string s)
        {
            uint h = 2166136261;
            foreach (byte b in Encoding.UTF8.GetBytes(s)) { h ^= b; h *= 16777619; }
            return h;
        }
        public static int StringToHash(string name) => unchecked((int)Fnv1a(name));
    }

    public class LocalUser
    {
        public bool authenticated => false;
    }

    public static class Social
    {
        public static LocalUser localUser { get; } = new LocalUser();
        public static void ReportScore(long score, string board, Action<bool> callback) => callback?.Invoke(false);
    }
}
