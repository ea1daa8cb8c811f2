/*
 * Maps named game sounds to Unity Resources paths and loads each AudioClip the first time its
 * property is read. The clip is kept in a private static field, so later reads return the same
 * clip without loading it again. Each clip property follows one pattern: it tests the backing
 * field against null, calls Resources.Load<AudioClip> with a fixed path, and stores and returns
 * the result. Sounds played by path rather than by clip are exposed as string constants or as
 * members that build a path, and the caller does the load. Calls can come in any order, because
 * each member triggers only its own load.
 */
using System;
using UnityEngine;
using Random = System.Random;

public static class Audio
{
  /// <summary>
  /// Backing caches for the clip properties below. Each field stays null until its property is
  /// first read. It also stays null if Resources finds nothing at that path, and then every read
  /// tries the load again.
  /// </summary>
  static AudioClip _BoosterDestroy;
  static AudioClip _BoardShuffle;
  static AudioClip _BoosterUpgrade;
  static AudioClip _BoosterMax;
  static AudioClip _Lightning;
  static AudioClip _DiceFall;
  static AudioClip _CantMove;
  static AudioClip _EmptyMove;
  static AudioClip _BreakIce;
  static AudioClip _SkullExplode;
  static AudioClip _CantMoveIce;
  static AudioClip _ZeroGenerated;
  static AudioClip _SkullGenerated;
  static AudioClip _CrystalGenerated;
  static AudioClip _PigSnort;
  static AudioClip _UfoGone;
  static AudioClip _UfoTap;
  static AudioClip _ButtonPressed;
  static AudioClip _BoardCreated;
  static AudioClip _BoardDestroyed;
  static AudioClip _DialogOpen;
  static AudioClip _CrystalShard;
  static AudioClip _DialogClose;
  static AudioClip _CoinDrop;
  static AudioClip _CrystalDrop;

  static AudioClip _LeafsSkullExploded;
  static AudioClip _LeafsSpreads;
  static AudioClip _LeafsDestroy;

  /// <summary>
  /// Paths relative to a Resources folder, without file extension, for sounds the caller loads
  /// itself. Nothing in this class caches these sounds, so loading and keeping them is up to the
  /// caller.
  /// </summary>
  public const string Bgm1 = "Audio/BGM_gameplay_theme1";
  public const string Bgm2 = "Audio/BGM_gameplay_theme2";
  public const string Bgm3 = "Audio/BGM_gameplay_theme3";
  public const string ButtonBuy = "Audio/ui_buy";
  public const string LevelLost = "Audio/level_lost";
  public const string GameOver = "Audio/dice_gameover";
  public const string LevelCompleted = "Audio/level_complete";
  public const string CupEarned = "Audio/ui_new_trophey";
  public const string PigSnortPath = "Audio/pig_snort";
  public const string BundleDialog = "Audio/bundle_open";
  public const string PigDialog = "Audio/piggie_appear";

  public static AudioClip BoosterDestroy
  {
    get
    {
      // Unity overloads == for its objects, so this test is also true once the clip has been
      // destroyed. In that case the getter loads the clip again instead of returning a dead
      // reference.
      if (_BoosterDestroy == null)
      {
        _BoosterDestroy = Resources.Load<AudioClip>("Audio/booster_destroy");
      }
      return _BoosterDestroy;
    }
  }

  public static AudioClip BoardShuffle
  {
    get
    {
      if (_BoardShuffle == null)
      {
        _BoardShuffle = Resources.Load<AudioClip>("Audio/booster_shuffle");
      }
      return _BoardShuffle;
    }
  }

  public static AudioClip BoosterUpgrade
  {
    get
    {
      if (_BoosterUpgrade == null)
      {
        _BoosterUpgrade = Resources.Load<AudioClip>("Audio/booster_upgrade");
      }
      return _BoosterUpgrade;
    }
  }

  public static AudioClip BoosterMax
  {
    get
    {
      if (_BoosterMax == null)
      {
        _BoosterMax = Resources.Load<AudioClip>("Audio/booster_upgrade_max");
      }
      return _BoosterMax;
    }
  }

  public static AudioClip Lightning
  {
    get
    {
      if (_Lightning == null)
      {
        _Lightning = Resources.Load<AudioClip>("Audio/dice_combo");
      }
      return _Lightning;
    }
  }

  public static AudioClip DiceFall
  {
    get
    {
      if (_DiceFall == null)
      {
        _DiceFall = Resources.Load<AudioClip>("Audio/dice_fall");
      }
      return _DiceFall;
    }
  }

  public static AudioClip CantMove
  {
    get
    {
      if (_CantMove == null)
      {
        _CantMove = Resources.Load<AudioClip>("Audio/dice_wrong");
      }
      return _CantMove;
    }
  }

  public static AudioClip EmptyMove
  {
    get
    {
      if (_EmptyMove == null)
      {
        _EmptyMove = Resources.Load<AudioClip>("Audio/dice_wrong_move");
      }
      return _EmptyMove;
    }
  }

  /// <summary>
  /// Builds a fuse-sound path for a match level but does not load it. The variant is picked at
  /// random on every call.
  /// </summary>
  public static string DiceMatched(int level)
  {
    // Pins the level to 1..5 so the number in the path is never out of that range. For example, 0
    // or -2 becomes 1, 8 becomes 5, and 3 stays 3.
    level = Mathf.Clamp(level, 1, 5);
    // The second number comes from Help.Random.Next(2). For level 8 the result is
    // "Audio/dice_fuse_5_" followed by that number. Nothing is cached, so two calls with the same
    // level can name different clips.
    return string.Format("Audio/dice_fuse_{0}_{1}", level, Help.Random.Next(2));
  }

  public static AudioClip BreakIce
  {
    get
    {
      if (_BreakIce == null)
      {
        _BreakIce = Resources.Load<AudioClip>("Audio/ice_break");
      }
      return _BreakIce;
    }
  }

  public static AudioClip SkullExplode
  {
    get
    {
      if (_SkullExplode == null)
      {
        _SkullExplode = Resources.Load<AudioClip>("Audio/ice_skull_explode");
      }
      return _SkullExplode;
    }
  }

  public static AudioClip CantMoveIce
  {
    get
    {
      if (_CantMoveIce == null)
      {
        _CantMoveIce = Resources.Load<AudioClip>("Audio/ice_tap");
      }
      return _CantMoveIce;
    }
  }

  public static AudioClip ZeroGenerated
  {
    get
    {
      if (_ZeroGenerated == null)
      {
        _ZeroGenerated = Resources.Load<AudioClip>("Audio/new_zero");
      }
      return _ZeroGenerated;
    }
  }

  public static AudioClip SkullGenerated
  {
    get
    {
      if (_SkullGenerated == null)
      {
        _SkullGenerated = Resources.Load<AudioClip>("Audio/new_skull");
      }
      return _SkullGenerated;
    }
  }

  public static AudioClip CrystalGenerated
  {
    get
    {
      if (_CrystalGenerated == null)
      {
        _CrystalGenerated = Resources.Load<AudioClip>("Audio/new_crystal");
      }
      return _CrystalGenerated;
    }
  }

  public static AudioClip PigSnort
  {
    get
    {
      if (_PigSnort == null)
      {
        // Loads through PigSnortPath, so this cached clip and any caller that loads that constant
        // by path both refer to the same asset.
        _PigSnort = Resources.Load<AudioClip>(PigSnortPath);
      }
      return _PigSnort;
    }
  }


  public static AudioClip UfoGone
  {
    get
    {
      if (_UfoGone == null)
      {
        _UfoGone = Resources.Load<AudioClip>("Audio/saucer_fly_away");
      }
      return _UfoGone;
    }
  }

  public static AudioClip UfoTap
  {
    get
    {
      if (_UfoTap == null)
      {
        _UfoTap = Resources.Load<AudioClip>("Audio/saucer_tap");
      }
      return _UfoTap;
    }
  }

  public static AudioClip ButtonPressed
  {
    get
    {
      if (_ButtonPressed == null)
      {
        _ButtonPressed = Resources.Load<AudioClip>("Audio/ui_button");
      }
      return _ButtonPressed;
    }
  }

  public static AudioClip BoardCreated
  {
    get
    {
      if (_BoardCreated == null)
      {
        _BoardCreated = Resources.Load<AudioClip>("Audio/ui_field_appear");
      }
      return _BoardCreated;
    }
  }

  public static AudioClip BoardDestroyed
  {
    get
    {
      if (_BoardDestroyed == null)
      {
        _BoardDestroyed = Resources.Load<AudioClip>("Audio/ui_field_disappear");
      }
      return _BoardDestroyed;
    }
  }

  public static AudioClip DialogOpen
  {
    get
    {
      if (_DialogOpen == null)
      {
        _DialogOpen = Resources.Load<AudioClip>("Audio/ui_popup");
      }
      return _DialogOpen;
    }
  }

  public static AudioClip CrystalShard
  {
    get
    {
      if (_CrystalShard == null)
      {
        _CrystalShard = Resources.Load<AudioClip>("Audio/crystal_shard_fly");
      }
      return _CrystalShard;
    }
  }

  public static AudioClip DialogClose
  {
    get
    {
      if (_DialogClose == null)
      {
        _DialogClose = Resources.Load<AudioClip>("Audio/ui_popup_close");
      }
      return _DialogClose;
    }
  }

  public static AudioClip CoinDrop
  {
    get
    {
      if (_CoinDrop == null)
      {
        _CoinDrop = Resources.Load<AudioClip>("Audio/coin_land");
      }
      return _CoinDrop;
    }
  }

  public static AudioClip CrystalDrop
  {
    get
    {
      if (_CrystalDrop == null)
      {
        _CrystalDrop = Resources.Load<AudioClip>("Audio/Crystal_land");
      }
      return _CrystalDrop;
    }
  }

  //LEAFS
  public static AudioClip LeafsSkullExploded
  {
    get
    {
      if (_LeafsSkullExploded == null)
      {
        _LeafsSkullExploded = Resources.Load<AudioClip>("Audio/skull_explode_green");
      }
      return _LeafsSkullExploded;
    }
  }

  public static AudioClip LeafsSpreads
  {
    get
    {
      if (_LeafsSpreads == null)
      {
        _LeafsSpreads = Resources.Load<AudioClip>("Audio/green_leaves");
      }
      return _LeafsSpreads;
    }
  }

  public static AudioClip LeafsDestroy
  {
    get
    {
      if (_LeafsDestroy == null)
      {
        _LeafsDestroy = Resources.Load<AudioClip>("Audio/green_leaves_destroy");
      }
      return _LeafsDestroy;
    }
  }
  
  /// <summary>
  /// Unlike the clip properties, this builds a new path on every read by appending
  /// Help.Random.Next(3) to the prefix. It caches nothing, so two reads in a row may name different
  /// sounds.
  /// </summary>
  public static string BoosterFly
  {
    get
    {
      return "Audio/booster_particles_" + Help.Random.Next(3);
    }
  }
}
