// Stand-in for Unity's engine (UnityEngine.Camera): an orthographic camera looking down z at its position.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>Half the visible height in world units.</summary>
        public float orthographicSize = 512f;
        public int pixelWidth = 768;
        public int pixelHeight = 1024;

        /// <summary>Screen pixels (origin bottom-left) to world; p.z is the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unitsPerPixel = orthographicSize * 2f / pixelHeight;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - pixelWidth * 0.5f) * unitsPerPixel,
                               c.y + (p.y - pixelHeight * 0.5f) * unitsPerPixel,
                               c.z + p.z);
        }
    }
}
