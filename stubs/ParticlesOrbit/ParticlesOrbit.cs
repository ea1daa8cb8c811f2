// Stand-in for the ParticlesOrbit effect script: pulls particles toward a point; the stand-in keeps the pull's strength only.
using UnityEngine;

public class ParticlesOrbit : MonoBehaviour
{
    public float Strength;
}
