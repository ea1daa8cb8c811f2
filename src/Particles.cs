/*
 * Lazily loads particle effect prefabs from Prefabs/Particles under Resources and caches each in a
 * static field, so repeated reads share one asset reference. Most are ParticleSystem templates.
 * BoosterEffect, CrystalScore and Confetti are fetched through the ParticleHelper component on
 * their prefabs instead. Each returned object is the prefab itself, so a caller must instantiate
 * it to show the effect in a scene.
 */
using UnityEngine;

public static class Particles
{
  /// <summary>
  /// Because these caches are typed as ParticleSystem, Resources.Load returns the ParticleSystem
  /// component of each prefab. A prefab without that component yields null, and the load is then
  /// retried on every read.
  /// </summary>
  static ParticleSystem _Sparkle;
  static ParticleSystem _SnowParticle;
  static ParticleSystem _SnowParticleBig;
  static ParticleSystem _LeafsParticle;
  static ParticleSystem _LeafsParticleBig;
  static ParticleSystem _ShatteredIce;
  static ParticleSystem _BreakTheIce;
  static ParticleSystem _BigObjectPuff;
  static ParticleSystem _CrystalPuff;
  /// <summary>
  /// These three hold ParticleHelper rather than ParticleSystem, so callers receive that component
  /// and work through it after instantiating.
  /// </summary>
  static ParticleHelper _BoosterEffect;
  static ParticleHelper _CrystalScore;
  static ParticleHelper _Confetti;

  public static ParticleSystem Sparkle
  {
    get
    {
      // True both before the first load and after the asset has been destroyed, because Unity's ==
      // treats destroyed objects as null. Either way the load runs again.
      if (_Sparkle == null)
      {
        _Sparkle = Resources.Load<ParticleSystem>("Prefabs/Particles/Sparkle");
      }
      return _Sparkle;
    }
  }
  public static ParticleSystem SnowParticle
  {
    get
    {
      if (_SnowParticle == null)
      {
        _SnowParticle = Resources.Load<ParticleSystem>("Prefabs/Particles/SnowParticle");
      }
      return _SnowParticle;
    }
  }
  public static ParticleSystem SnowParticleBig
  {
    get
    {
      if (_SnowParticleBig == null)
      {
        _SnowParticleBig = Resources.Load<ParticleSystem>("Prefabs/Particles/SnowParticleBig");
      }
      return _SnowParticleBig;
    }
  }
  public static ParticleSystem LeafsParticle
  {
    get
    {
      if (_LeafsParticle == null)
      {
        _LeafsParticle = Resources.Load<ParticleSystem>("Prefabs/Particles/LeafsParticle");
      }
      return _LeafsParticle;
    }
  }
  public static ParticleSystem LeafsParticleBig
  {
    get
    {
      if (_LeafsParticleBig == null)
      {
        _LeafsParticleBig = Resources.Load<ParticleSystem>("Prefabs/Particles/LeafsParticleBig");
      }
      return _LeafsParticleBig;
    }
  }
  public static ParticleSystem ShatteredIce
  {
    get
    {
      if (_ShatteredIce == null)
      {
        _ShatteredIce = Resources.Load<ParticleSystem>("Prefabs/Particles/ShatteredIce");
      }
      return _ShatteredIce;
    }
  }
  public static ParticleSystem BreakTheIce
  {
    get
    {
      if (_BreakTheIce == null)
      {
        _BreakTheIce = Resources.Load<ParticleSystem>("Prefabs/Particles/BreakTheIce");
      }
      return _BreakTheIce;
    }
  }
  public static ParticleSystem BigObjectPuff
  {
    get
    {
      if (_BigObjectPuff == null)
      {
        _BigObjectPuff = Resources.Load<ParticleSystem>("Prefabs/Particles/BigObjectPuff");
      }
      return _BigObjectPuff;
    }
  }
  public static ParticleSystem CrystalPuff
  {
    get
    {
      if (_CrystalPuff == null)
      {
        _CrystalPuff = Resources.Load<ParticleSystem>("Prefabs/Particles/CrystalPuff");
      }
      return _CrystalPuff;
    }
  }
  public static ParticleHelper BoosterEffect
  {
    get
    {
      if (_BoosterEffect == null)
      {
        _BoosterEffect = Resources.Load<ParticleHelper>("Prefabs/Particles/BoosterEffect");
      }
      return _BoosterEffect;
    }
  }
  public static ParticleHelper CrystalScore
  {
    get
    {
      if (_CrystalScore == null)
      {
        _CrystalScore = Resources.Load<ParticleHelper>("Prefabs/Particles/CrystalScore");
      }
      return _CrystalScore;
    }
  }
  public static ParticleHelper Confetti
  {
    get
    {
      if (_Confetti == null)
      {
        _Confetti = Resources.Load<ParticleHelper>("Prefabs/Particles/Confetti");
      }
      return _Confetti;
    }
  }
}
