using UnityEngine;

/// <summary>
/// A particle effect that carries a sprite: callers fly or fade the Sprite and stop the System.
/// </summary>
[AddComponentMenu("Double Dice/Effects/Particle Helper")]
public class ParticleHelper : MonoBehaviour
{
    public tk2dBaseSprite Sprite;
    public ParticleSystem System;
}
