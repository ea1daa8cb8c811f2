// Stand-in for Unity's engine (UnityEngine.Resources): prefab descriptions (.json), TextAssets (.bytes) and blank placeholder assets.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> Cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        /// <summary>
        /// Resources/&lt;path&gt;.json: a prefab (its root GameObject, or the root's component of the type; it gets no
        /// lifecycle calls). &lt;path&gt;.bytes: a TextAsset. Otherwise a blank asset of the type named after the
        /// path's last segment (not for GameObject/Component types). Each is loaded once per path.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            string file = Path.Combine(Engine.DataRoot, "001_ThunderAndLightning", "Resources", path);
            if (File.Exists(file + ".json"))
            {
                var root = (GameObject)Cached(path, () => Description.LoadPrefab(file + ".json", Path.GetFileName(path)));
                if (type.IsAssignableFrom(typeof(GameObject))) return root;
                return typeof(Component).IsAssignableFrom(type) || type.IsInterface ? root.GetComponent(type) : null;
            }
            if (File.Exists(file + ".bytes"))
            {
                Object text = Cached(path, () => new TextAsset(File.ReadAllBytes(file + ".bytes")) { name = Path.GetFileName(path) });
                return type.IsInstanceOfType(text) ? text : null;
            }
            if (type == typeof(Object) || type.IsAbstract || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || !typeof(Object).IsAssignableFrom(type))
                return null;
            return Cached(path + "|" + type.FullName, () =>
            {
                var asset = (Object)Activator.CreateInstance(type);
                asset.name = Path.GetFileName(path);
                return asset;
            });
        }

        private static Object Cached(string key, Func<Object> load)
        {
            if (!Cache.TryGetValue(key, out Object o) || o == null)
            {
                o = load();
                Cache[key] = o;
            }
            return o;
        }

        internal static void Clear()
        {
            foreach (Object o in Cache.Values) o._destroyed = true;
            Cache.Clear();
        }
    }
}
