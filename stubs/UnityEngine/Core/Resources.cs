// Stand-in for UnityEngine.Resources (Unity engine, not in the repo): reads <StandIn.ResourcesPath>/<path>.<ext>
// as DESIGN.md lays out: .xml/.txt/.csv/.bytes give a TextAsset, .json a prefab or a ScriptableObject,
// and art (AudioClip, Texture, Sprite, Material) with no file is a blank placeholder named after the path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] textExtensions = { ".xml", ".txt", ".csv", ".bytes" };
        static readonly string[] artTypes = { "AudioClip", "Texture", "Texture2D", "Sprite", "Material" };

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type type)
        {
            Object asset = LoadAsset(path, type);
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            if (asset != null && !type.IsInstanceOfType(asset)) return null;
            return asset;
        }

        static Object LoadAsset(string path, Type type)
        {
            if (cache.TryGetValue(path, out Object cached) && cached != null) return cached;
            string basePath = Path.Combine(StandIn.ResourcesPath, path);
            Object asset = null;
            if (File.Exists(basePath + ".json"))
            {
                asset = Serialization.LoadJson(File.ReadAllText(basePath + ".json"), Path.GetFileName(path), o => cache[path] = o);
            }
            else
            {
                foreach (string ext in textExtensions)
                {
                    if (!File.Exists(basePath + ext)) continue;
                    asset = new TextAsset(File.ReadAllBytes(basePath + ext));
                    break;
                }
            }
            // Unity returns null when no asset is at the path. Here an art type gets an empty new
            // instance instead.
            if (asset == null && IsArt(type))
            {
                Type artType = type.Name == "Texture" ? Serialization.FindType("UnityEngine.Texture2D") : type;
                asset = (Object)Activator.CreateInstance(artType, true);
            }
            if (asset == null) return null;
            asset.name = Path.GetFileName(path);
            cache[path] = asset;
            return asset;
        }

        static bool IsArt(Type type) { return Array.IndexOf(artTypes, type.Name) >= 0 && type.Namespace == "UnityEngine"; }

        /// <summary>
        /// This finishes at once and frees nothing, not even the cache. Unity unloads unreferenced
        /// assets.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }

        internal static void ClearCache() { cache.Clear(); }
    }
}
