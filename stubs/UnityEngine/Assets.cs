// Stand-in for Unity's engine (UnityEngine.Shader, Material, Font, AudioClip, TextAsset): assets as named placeholders; TextAsset holds real bytes.
namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>A placeholder shader carrying the name asked for.</summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;

        public Material()
        {
        }

        /// <summary>A copy of source: same name, shader and colour.</summary>
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            color = source.color;
        }
    }

    public class Font : Object
    {
    }

    public class AudioClip : Object
    {
    }

    /// <summary>A .bytes file of Resources.</summary>
    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; } = new byte[0];
    }
}
