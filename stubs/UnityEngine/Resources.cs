// Stand-in for Unity's engine (UnityEngine.Resources): prefab descriptions (.json), TextAssets (.bytes) and blank placeholder assets.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> Cache = new Dictionary<string, Object>();

        /// <summary>
        /// Resources/&lt;path&gt;.json: a prefab (its root GameObject, or the root's component T; it gets no
        /// lifecycle calls). &lt;path&gt;.bytes: a TextAsset. Otherwise a blank asset of type T named after the
        /// path's last segment (not for GameObject/Component types). Each is loaded once per path.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(Engine.DataRoot, "Resources", path);
            if (File.Exists(file + ".json"))
            {
                var root = (GameObject)Cached(path, () => Description.Load(file + ".json", Path.GetFileName(path))[0]);
                return root as T ?? root.GetComponent<T>();
            }
            if (File.Exists(file + ".bytes"))
                return Cached(path, () => new TextAsset { bytes = File.ReadAllBytes(file + ".bytes"), name = Path.GetFileName(path) }) as T;
            if (typeof(T) == typeof(GameObject) || typeof(Component).IsAssignableFrom(typeof(T)))
                return null;
            return (T)Cached(path + "|" + typeof(T).FullName, () =>
            {
                var asset = Activator.CreateInstance<T>();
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
