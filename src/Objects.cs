/*
 * Gives the game one place to reach its prefabs, effect templates, a font and sprite data. Each is
 * loaded from Resources the first time its property is read and then held in a static field. A
 * component-typed load such as Resources.Load<Cell> returns that component from the stored prefab,
 * or null if the prefab lacks it. The value returned is the asset itself, not a scene instance, so
 * callers instantiate it before use. Changing the returned object alters the loaded asset for
 * every later caller.
 */
using System;
using UnityEngine;
using DigitalRuby.ThunderAndLightning;
using Random = System.Random;

public static class Objects
{
  /// <summary>
  /// Static caches for the getters below. A field is null before the first load, after its asset
  /// was destroyed, or when Resources could not resolve the path. In all three cases the next read
  /// loads again.
  /// </summary>
  static Cell _Cell;
  static Protection _Ice;
  static Protection _Moss;
  static Protection _DoubleIce;
  static Protection _DoubleMoss;
  static Dice _Dice;
  static Skull _Skull;
  static Skull _IceSkull;
  static Skull _MossSkull;
  static SkullBig _SkullBig;
  static SkullBig _IceSkullBig;
  static SkullBig _MossSkullBig;
  static Crystal _Crystal;
  static Crystal _CrystalBig;
  static Crystal _CrystalHuge;
  static Zero _Zero;
  static ZeroBig _ZeroBig;
  static LightningBoltPathScript _Lightning;
  static WavesEffect _Waves;
  static Ufo _UFO;
  static tk2dSprite _Hand;
  static FieldObject _RandomObstacle;
  static BigObject _RandomObstacleBig;
  static Font _MainFont;
  static tk2dSpriteAnimation _Animations;
  static tk2dSpriteCollectionData _MainSpritesCollection;
  static BigObjectsSpawnerEditor _AliensSpawner;
  static ButtonWaiter _ButtonWaiter;

  public static Cell Cell
  {
    get
    {
      // Unity's == overload makes this true for destroyed objects as well as plain null, so a
      // destroyed prefab is reloaded rather than returned.
      if (_Cell == null)
      {
        _Cell = Resources.Load<Cell>("Prefabs/Cell");
      }
      return _Cell;
    }
  }
  public static Protection Ice
  {
    get
    {
      if (_Ice == null)
      {
        // Ice, Moss, DoubleIce and DoubleMoss are four separate prefabs that share the Protection
        // component type, and each has its own cache field. Which one a caller gets depends only
        // on the property it reads.
        _Ice = Resources.Load<Protection>("Prefabs/Protection/Ice");
      }
      return _Ice;
    }
  }
  public static Protection Moss
  {
    get
    {
      if (_Moss == null)
      {
        _Moss = Resources.Load<Protection>("Prefabs/Protection/Moss");
      }
      return _Moss;
    }
  }
  public static Protection DoubleIce
  {
    get
    {
      if (_DoubleIce == null)
      {
        _DoubleIce = Resources.Load<Protection>("Prefabs/Protection/DoubleIce");
      }
      return _DoubleIce;
    }
  }
  public static Protection DoubleMoss
  {
    get
    {
      if (_DoubleMoss == null)
      {
        _DoubleMoss = Resources.Load<Protection>("Prefabs/Protection/DoubleMoss");
      }
      return _DoubleMoss;
    }
  }
  public static Dice Dice
  {
    get
    {
      if (_Dice == null)
      {
        _Dice = Resources.Load<Dice>("Prefabs/Objects/Dice");
      }
      return _Dice;
    }
  }
  public static Skull Skull
  {
    get
    {
      if (_Skull == null)
      {
        // Skull, IceSkull and MossSkull all load as Skull. The variant is decided by which prefab
        // path is read, not by a distinct type, and the three SkullBig getters follow the same
        // scheme.
        _Skull = Resources.Load<Skull>("Prefabs/Objects/Skull");
      }
      return _Skull;
    }
  }
  public static Skull IceSkull
  {
    get
    {
      if (_IceSkull == null)
      {
        _IceSkull = Resources.Load<Skull>("Prefabs/Objects/IceSkull");
      }
      return _IceSkull;
    }
  }
  public static Skull MossSkull
  {
    get
    {
      if (_MossSkull == null)
      {
        _MossSkull = Resources.Load<Skull>("Prefabs/Objects/MossSkull");
      }
      return _MossSkull;
    }
  }
  public static SkullBig SkullBig
  {
    get
    {
      if (_SkullBig == null)
      {
        _SkullBig = Resources.Load<SkullBig>("Prefabs/Objects/SkullBig");
      }
      return _SkullBig;
    }
  }
  public static SkullBig IceSkullBig
  {
    get
    {
      if (_IceSkullBig == null)
      {
        _IceSkullBig = Resources.Load<SkullBig>("Prefabs/Objects/IceSkullBig");
      }
      return _IceSkullBig;
    }
  }
  public static SkullBig MossSkullBig
  {
    get
    {
      if (_MossSkullBig == null)
      {
        _MossSkullBig = Resources.Load<SkullBig>("Prefabs/Objects/MossSkullBig");
      }
      return _MossSkullBig;
    }
  }
  public static Crystal Crystal
  {
    get
    {
      if (_Crystal == null)
      {
        // Crystal, CrystalBig and CrystalHuge are three prefabs behind one Crystal type, each with
        // its own cache.
        _Crystal = Resources.Load<Crystal>("Prefabs/Objects/Crystal");
      }
      return _Crystal;
    }
  }
  public static Crystal CrystalBig
  {
    get
    {
      if (_CrystalBig == null)
      {
        _CrystalBig = Resources.Load<Crystal>("Prefabs/Objects/CrystalBig");
      }
      return _CrystalBig;
    }
  }
  public static Crystal CrystalHuge
  {
    get
    {
      if (_CrystalHuge == null)
      {
        _CrystalHuge = Resources.Load<Crystal>("Prefabs/Objects/CrystalHuge");
      }
      return _CrystalHuge;
    }
  }

  public static Zero Zero
  {
    get
    {
      if (_Zero == null)
      {
        _Zero = Resources.Load<Zero>("Prefabs/Objects/Zero");
      }
      return _Zero;
    }
  }
  public static ZeroBig ZeroBig
  {
    get
    {
      if (_ZeroBig == null)
      {
        _ZeroBig = Resources.Load<ZeroBig>("Prefabs/Objects/ZeroBig");
      }
      return _ZeroBig;
    }
  }
  public static LightningBoltPathScript Lightning
  {
    get
    {
      if (_Lightning == null)
      {
        // LightningBoltPathScript comes from the ThunderAndLightning namespace imported above.
        // This loads the prefab that carries that component.
        _Lightning = Resources.Load<LightningBoltPathScript>("Prefabs/LightningBoltPath");
      }
      return _Lightning;
    }
  }
  public static WavesEffect Waves
  {
    get
    {
      if (_Waves == null)
      {
        _Waves = Resources.Load<WavesEffect>("Prefabs/Waves");
      }
      return _Waves;
    }
  }
  public static Ufo UFO
  {
    get
    {
      if (_UFO == null)
      {
        _UFO = Resources.Load<Ufo>("Prefabs/Ufo");
      }
      return _UFO;
    }
  }
  public static tk2dSprite Hand
  {
    get
    {
      if (_Hand == null)
      {
        _Hand = Resources.Load<tk2dSprite>("Prefabs/Hand");
      }
      return _Hand;
    }
  }
  public static FieldObject RandomObstacle
  {
    get
    {
      if (_RandomObstacle == null)
      {
        // RandomObstacle, RandomObstacleBig and AliensSpawner load from an EditorStuff folder
        // through the same lazy, cached path as gameplay prefabs.
        _RandomObstacle = Resources.Load<FieldObject>("Prefabs/EditorStuff/RandomObstacle");
      }
      return _RandomObstacle;
    }
  }
  public static BigObject RandomObstacleBig
  {
    get
    {
      if (_RandomObstacleBig == null)
      {
        _RandomObstacleBig = Resources.Load<BigObject>("Prefabs/EditorStuff/RandomObstacleBig");
      }
      return _RandomObstacleBig;
    }
  }
  public static Font MainFont
  {
    get
    {
      if (_MainFont == null)
      {
        // MainFont has its own cache and loads a different family from the Fonts class, so a
        // change to Fonts does not affect it.
        _MainFont = Resources.Load<Font>("Fonts/Audiowide-Regular");
      }
      return _MainFont;
    }
  }
  public static tk2dSpriteAnimation Animations
  {
    get
    {
      if (_Animations == null)
      {
        // The path has no folder, so this asset must be named Animations and sit directly inside a
        // Resources folder.
        _Animations = Resources.Load<tk2dSpriteAnimation>("Animations");
      }
      return _Animations;
    }
  }
  public static tk2dSpriteCollectionData MainSpritesCollection
  {
    get
    {
      if (_MainSpritesCollection == null)
      {
        _MainSpritesCollection = Resources.Load<tk2dSpriteCollectionData>("Atlases/Game/Game");
      }
      return _MainSpritesCollection;
    }
  }
  public static BigObjectsSpawnerEditor AliensSpawner
  {
    get
    {
      if (_AliensSpawner == null)
      {
        _AliensSpawner = Resources.Load<BigObjectsSpawnerEditor>("Prefabs/EditorStuff/AlienSpawner");
      }
      return _AliensSpawner;
    }
  }
  public static ButtonWaiter ButtonWaiter
  {
    get
    {
      if (_ButtonWaiter == null)
      {
        _ButtonWaiter = Resources.Load<ButtonWaiter>("Prefabs/UI/Waiter");
      }
      return _ButtonWaiter;
    }
  }
}
