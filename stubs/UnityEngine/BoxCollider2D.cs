// Stand-in for Unity's engine (UnityEngine.BoxCollider2D): a box size; there is no physics.
namespace UnityEngine
{
    public class BoxCollider2D : Behaviour
    {
        public Vector2 size = new Vector2(1f, 1f);
    }
}
