/*
 * Moves the object through three offsets 0.6 seconds apart. They sum to zero, so it ends where it
 * started.
 */
using UnityEngine;
using System.Collections;

class Confetti : MonoBehaviour
{
    IEnumerator Start()
    {
        transform.Translate(-150, -90, 0f);
        yield return new WaitForSeconds(0.6f);
        transform.Translate(300f,20f, 0);
        yield return new WaitForSeconds(0.6f);
        transform.Translate(-150, 70, 0);
    }
}
