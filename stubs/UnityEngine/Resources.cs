// Stand-in for Unity's Resources: the assets the host registered for a path (the scene's prefabs,
// atlases and fonts), else a TextAsset from the Resources/ folder beside the program, else a blank
// placeholder for art.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static Dictionary<string, Object> ms_assets = new Dictionary<string, Object>();

        /// <summary>Host side: makes an object an asset at a path; a GameObject leaves the scene.</summary>
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject)
            {
                Engine.Unregister((GameObject)asset);
            }
            ms_assets[path] = asset;
        }

        internal static void Clear()
        {
            ms_assets.Clear();
        }

        public static Object Load(string path)
        {
            return Find(path) ?? Blank<Texture>(path);
        }

        public static T Load<T>(string path) where T : Object, new()
        {
            return Find(path) as T ?? Blank<T>(path);
        }

        private static Object Find(string path)
        {
            Object asset;
            if (ms_assets.TryGetValue(path, out asset))
            {
                return asset;
            }
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            if (Directory.Exists(folder))
            {
                foreach (string file in Directory.GetFiles(folder, Path.GetFileName(path) + ".*"))
                {
                    TextAsset text = new TextAsset();
                    text.name = Path.GetFileName(path);
                    text.text = File.ReadAllText(file);
                    return text;
                }
            }
            return null;
        }

        private static T Blank<T>(string path) where T : Object, new()
        {
            T placeholder = new T();
            placeholder.name = Path.GetFileName(path);
            return placeholder;
        }

        public static void UnloadUnusedAssets()
        {
        }
    }
}
