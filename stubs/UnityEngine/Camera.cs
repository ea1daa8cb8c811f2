// Stand-in for Unity's engine (UnityEngine.Camera): an orthographic camera looking down z at its position.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// Screen pixels (origin bottom-left) to world; p.z is the distance in front of the camera. The screen is
        /// 768 x 1024 pixels and the orthographic size 512, so a pixel is a world unit.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + new Vector3(p.x - 384f, p.y - 512f, p.z);
    }
}
