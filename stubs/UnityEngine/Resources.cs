// Stand-in for UnityEngine.Resources and TextAsset: objects the host registered under a path,
// and text files in the Resources folder beside the program.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string content;

        public TextAsset(string text) { content = text; }

        public string text { get { return content; } }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

        // Where Load finds "<path>.txt" or "<path>.json": the Resources folder beside the program.
        static readonly string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        // A registered root GameObject becomes an asset, as a prefab is: it leaves the scene (no
        // frame messages, not found by Find, kept through scene loads) and Instantiate copies it.
        public static void Register(string path, Object obj)
        {
            registered[path] = obj;
            if (obj is GameObject go && go.transform.parent == null) go.sceneHandle = SceneManagement.SceneManager.AssetHandle;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        static Object Load(string path, Type type)
        {
            if (registered.TryGetValue(path, out Object obj) && Object.IsAlive(obj) && type.IsInstanceOfType(obj)) return obj;
            if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
            foreach (string extension in new[] { ".txt", ".json" })
            {
                string file = Path.Combine(Folder, path + extension);
                if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }

        internal static void Clear() { registered.Clear(); }
    }
}
