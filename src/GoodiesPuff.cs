/*
 * Spawns a burst of particles at a world point that are later pulled toward a marker attached to a
 * target transform. Invoke builds the instance from a resource, sets up the marker, particle look
 * and callbacks. Update emits every particle at once, waits about one second, then enables the
 * orbit pull. Each particle collision calls the collision callback, and destruction calls the
 * completion callback.
 */
using System;
using UnityEngine;

public class GoodiesPuff : MonoBehaviour
{
    public ParticleSystem ParticleSystem;
    public ParticlesOrbit Gravitation;
    public BoxCollider2D GravityMarker;

    private int _count;
    private Action _onCollision;
    private Action _onCompleted;

    private bool _ready = false;
    private float _gravityPause = 1f;

    public static void Invoke(Vector3 from, Transform to, int quantity, System.Action onCollision, Material goody, float spriteSize, Vector2 markerSize, Action onComplete, float pullStrength = 20f, float systemScale = 1f)
    {
        GoodiesPuff inst = Instantiate(Resources.Load<GoodiesPuff>("GoodiesPuff"));
        inst.transform.position = Help.Translate(from, 0f, 0f, -10f);

        // The marker is reparented to the target so it moves with it, so OnDestroy must remove it
        // explicitly.
        inst.GravityMarker.transform.parent = to;
        inst.GravityMarker.transform.localPosition = new Vector3(0f, 0f, -10f);
        inst.GravityMarker.size = markerSize;

        inst.transform.localScale = new Vector3(systemScale, systemScale, systemScale);

        inst.ParticleSystem.GetComponent<ParticleSystemRenderer>().material = goody;

        var main = inst.ParticleSystem.main;
        main.startSize = spriteSize;
        inst.ParticleSystem.randomSeed = (uint)Help.Random.Next(int.MinValue, int.MaxValue);
        inst.ParticleSystem.Simulate(0f, true, true);

        inst.Gravitation.Strength = pullStrength;
        inst._count = quantity;
        inst._onCollision = onCollision;
        inst._onCompleted = onComplete;
        // The pull stays off until Update's pause has elapsed.
        inst.Gravitation.enabled = false;
    }

    private void Update()
    {
        if (_ready) return;

        // Runs only on the first Update; zeroing the count stops later frames from emitting again.
        if (_count > 0)
        {
            ParticleSystem.Emit(_count);
            _count = 0;
        }
        
        // At 60 fps the one-second pause lasts roughly 60 frames.
        if (_gravityPause > 0f)
        {
            _gravityPause -= Time.deltaTime;
            return;
        }

        Gravitation.enabled = true;

        var limitOverLifetime = ParticleSystem.limitVelocityOverLifetime;
        limitOverLifetime.enabled = false;

        // After this, every later Update returns immediately.
        _ready = true;
    }

    private void OnParticleCollision(GameObject other)
    {
        if (_onCollision != null)
        {
            _onCollision();
        }
    }

    private void OnDestroy()
    {
        if (GravityMarker != null)
        {
            Destroy(GravityMarker.gameObject);
        }
        if (_onCompleted != null)
        {
            _onCompleted();
        }
    }
}
