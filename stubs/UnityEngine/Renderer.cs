// Stand-in for Unity's engine (UnityEngine.Renderer, MeshRenderer, ParticleSystemRenderer): nothing is drawn; the state is kept.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;

        [SerializeField] private Material _material;
        private bool _ownMaterial;

        /// <summary>As Unity: the first read makes this renderer its own copy of an assigned (shared) material.</summary>
        public Material material
        {
            get
            {
                if (_material != null && !_ownMaterial)
                {
                    _material = new Material(_material);
                    _ownMaterial = true;
                }
                return _material;
            }
            set
            {
                _material = value;
                _ownMaterial = false;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class ParticleSystemRenderer : Renderer
    {
    }
}
