/*
 * Spins the object about its z axis at RotateByInSecond degrees per second, independent of frame
 * rate.
 */
using UnityEngine;

public class SpiningController : MonoBehaviour
{
    public float RotateByInSecond;

    public void Update()
    {
        this.transform.Rotate(0, 0, RotateByInSecond * Time.deltaTime);
    }
}
