/*
 * Engine stand-in: assets shipped with the game, read from the folder "Resources" next to the
 * running assembly. A TextAsset comes from <path>.txt, .json or .bytes; a ScriptableObject type
 * from <path>.json, its serialized fields filled by name. Any other asset is missing art: null.
 * A loaded asset is kept, so loading it again gives the same object, as in the engine.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] s_textExtensions = { ".txt", ".json", ".bytes" };
        private static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();

        private static string Root
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.FullName + ":" + path;
            Object asset;
            if (s_loaded.TryGetValue(key, out asset) && asset != null)
            {
                return asset;
            }
            asset = LoadFile(Path.Combine(Root, path), systemTypeInstance);
            if (asset != null)
            {
                asset.name = Path.GetFileName(path);
                s_loaded[key] = asset;
            }
            return asset;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation operation = new AsyncOperation();
            operation.isDone = true;
            return operation;
        }

        private static Object LoadFile(string basePath, Type type)
        {
            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
            {
                string file = basePath + ".json";
                if (!File.Exists(file))
                {
                    return null;
                }
                string json = File.ReadAllText(file);
                return ScriptableObject.CreateInstance(type, instance => JsonFields.Overwrite(json, instance));
            }
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                foreach (string extension in s_textExtensions)
                {
                    if (File.Exists(basePath + extension))
                    {
                        return new TextAsset(File.ReadAllBytes(basePath + extension));
                    }
                }
            }
            return null;
        }
    }
}
