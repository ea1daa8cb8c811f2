using System;
using System.Collections.Generic;
using UnityEngine;

using Hive.GameCenter;
using Hive.InAppPurchases;

public static class InAppProducts
{
	public static InAppProduct NoAds { get
	{
		if (_NoAds == null)
			_NoAds = new InAppProduct(AppProfile.Instance.BundleId + ".iap.noads", InAppProductType.Consumable);
		return _NoAds;
	}}

	public static InAppProduct Pig { get
	{
		if (_Pig == null)
			_Pig = new InAppProduct(AppProfile.Instance.BundleId + ".iap.pig", InAppProductType.Consumable);
		return _Pig;
	}}
	
	public static InAppProduct PigSale { get
	{
		if (_PigSale == null)
			_PigSale = new InAppProduct(AppProfile.Instance.BundleId + ".iap.pigsale", InAppProductType.Consumable);
		return _PigSale;
	}}

	public static InAppProduct Credits1 { get
	{
		if (_Credits1 == null)
			_Credits1 = new InAppProduct(AppProfile.Instance.BundleId + ".iap.credits1", InAppProductType.NonConsumable);
		return _Credits1;
	}}

	public static InAppProduct Credits2 { get
	{
		if (_Credits2 == null)
			_Credits2 = new InAppProduct(AppProfile.Instance.BundleId + ".iap.credits2", InAppProductType.NonConsumable);
		return _Credits2;
	}}

	public static InAppProduct Creditz3 { get
	{
		if (_Creditz3 == null)
			_Creditz3 = new InAppProduct(AppProfile.Instance.BundleId + ".iap.creditz3", InAppProductType.NonConsumable);
		return _Creditz3;
	}}	
	
	public static InAppProduct Credits4 { get
	{
		if (_Credits4 == null)
			_Credits4 = new InAppProduct(AppProfile.Instance.BundleId + ".iap.credits4", InAppProductType.NonConsumable);
		return _Credits4;
	}}

	public static InAppProduct SuperBundle { get
	{
		if (_SuperBundle == null)
			_SuperBundle = new InAppProduct(AppProfile.Instance.BundleId + ".iap.superbundle", InAppProductType.NonConsumable);
		return _SuperBundle;
	}}

	public static InAppProduct SuperBundleSale { get
	{
		if (_SuperBundleSale == null)
			_SuperBundleSale = new InAppProduct(AppProfile.Instance.BundleId + ".iap.superbundlesale", InAppProductType.NonConsumable);
		return _SuperBundleSale;
	}}

	public static InAppProduct SuperBundleSale2 { get
	{
		if (_SuperBundleSale2 == null)
			_SuperBundleSale2 = new InAppProduct(AppProfile.Instance.BundleId + ".iap.superbundlesale2", InAppProductType.NonConsumable);
		return _SuperBundleSale2;
	}}

	public static InAppProduct MegaBundle { get
	{
		if (_MegaBundle == null)
			_MegaBundle = new InAppProduct(AppProfile.Instance.BundleId + ".iap.megabundle", InAppProductType.Consumable);
		return _MegaBundle;
	}}	
	
	public static InAppProduct MegaBundleSale { get
	{
		if (_MegaBundleSale == null)
			_MegaBundleSale = new InAppProduct(AppProfile.Instance.BundleId + ".iap.megabundlesale", InAppProductType.Consumable);
		return _MegaBundleSale;
	}}

	public static InAppProduct StarterPack { get
	{
		if (_StarterPack == null)
			_StarterPack = new InAppProduct(AppProfile.Instance.BundleId + ".iap.starterpack", InAppProductType.Consumable);
		return _StarterPack;
	}}

	static InAppProduct _NoAds = null;
	static InAppProduct _Pig = null;
	static InAppProduct _PigSale = null;
	static InAppProduct _Credits1 = null;
	static InAppProduct _Credits2 = null;
	static InAppProduct _Creditz3 = null;
	static InAppProduct _Credits4 = null;
	static InAppProduct _SuperBundle = null;
	static InAppProduct _SuperBundleSale = null;
	static InAppProduct _SuperBundleSale2 = null;
	static InAppProduct _MegaBundle = null;
	static InAppProduct _MegaBundleSale = null;
	static InAppProduct _StarterPack = null;
}

public static class Achievements
{
	public static Achievement GreatStart { get
	{
		if (_GreatStart == null)
		{
			_GreatStart = CreateAchievement ("GreatStart", @"GOOGLE_PLAY_ACHIEVEMENT_ID_GREAT_START", 0, 1);
			
		} return _GreatStart;
	}}
	public static Achievement DiceCreator { get
	{
		if (_DiceCreator == null)
		{
			_DiceCreator = CreateAchievement ("DiceCreator", @"GOOGLE_PLAY_ACHIEVEMENT_ID_DICE_CREATOR", 0, 9);
			
		} return _DiceCreator;
	}}
	public static Achievement Combo { get
	{
		if (_Combo == null)
		{
			_Combo = CreateAchievement ("Combo", @"GOOGLE_PLAY_ACHIEVEMENT_ID_COMBO", 0, 4);
			
		} return _Combo;
	}}
	public static Achievement Storm { get
	{
		if (_Storm == null)
		{
			_Storm = CreateAchievement ("Storm", @"GOOGLE_PLAY_ACHIEVEMENT_ID_STORM", 0, 5);
			
		} return _Storm;
	}}
	public static Achievement Addicted { get
	{
		if (_Addicted == null)
		{
			_Addicted = CreateAchievement ("Addicted", @"GOOGLE_PLAY_ACHIEVEMENT_ID_ADDICTED", 0, 25);
			
		} return _Addicted;
	}}
	public static Achievement Triumpher { get
	{
		if (_Triumpher == null)
		{
			_Triumpher = CreateAchievement ("Triumpher", @"GOOGLE_PLAY_ACHIEVEMENT_ID_TRIUMPHER", 0, 5);
			
		} return _Triumpher;
	}}
	public static Achievement Speedy { get
	{
		if (_Speedy == null)
		{
			_Speedy = CreateAchievement ("Speedy", @"GOOGLE_PLAY_ACHIEVEMENT_ID_SPEEDY", 0, 30);
			
		} return _Speedy;
	}}	
	public static Achievement PiggyBank { get
	{
		if (_PiggyBank == null)
		{
			_PiggyBank = CreateAchievement ("PiggyBank", @"GOOGLE_PLAY_ACHIEVEMENT_ID_PIGGY_BANK", 0, 777);
			
		} return _PiggyBank;
	}}
	public static Achievement Contactee { get
	{
		if (_Contactee == null)
		{
			_Contactee = CreateAchievement ("Contactee", @"GOOGLE_PLAY_ACHIEVEMENT_ID_CONTACTEE", 0, 23);
			
		} return _Contactee;
	}}
	public static Achievement Avalanche { get
	{
		if (_Avalanche == null)
		{
			_Avalanche = CreateAchievement ("Avalanche", @"GOOGLE_PLAY_ACHIEVEMENT_ID_AVALANCHE", 0, 25);
			
		} return _Avalanche;
	}}
	public static Achievement IceBreaker { get
	{
		if (_IceBreaker == null)
		{
			_IceBreaker = CreateAchievement ("IceBreaker", @"GOOGLE_PLAY_ACHIEVEMENT_ID_ICE_BREAKER", 0, 33);
			
		} return _IceBreaker;
	}}
	public static Achievement SkullHunter { get
	{
		if (_SkullHunter == null)
		{
			_SkullHunter = CreateAchievement ("SkullHunter", @"GOOGLE_PLAY_ACHIEVEMENT_ID_SKULL_HUNTER", 0, 10);
			
		} return _SkullHunter;
	}}

	public static Achievement BronzeCup { get
	{
		if (_BronzeCup == null)
		{
			_BronzeCup = CreateAchievement ("BronzeCup", @"GOOGLE_PLAY_ACHIEVEMENT_ID_BRONZE_CUP", 0, 1);
			
		} return _BronzeCup;
	}}	
	public static Achievement SilverCup { get
	{
		if (_SilverCup == null)
		{
			_SilverCup = CreateAchievement ("SilverCup", @"GOOGLE_PLAY_ACHIEVEMENT_ID_SILVER_CUP", 0, 1);
			
		} return _SilverCup;
	}}
	public static Achievement GoldenCup { get
	{
		if (_GoldenCup == null)
		{
			_GoldenCup = CreateAchievement ("GoldenCup", @"GOOGLE_PLAY_ACHIEVEMENT_ID_GOLDEN_CUP", 0, 1);
			
		} return _GoldenCup;
	}}
	public static Achievement BrilliantCup { get
	{
		if (_BrilliantCup == null)
		{
			_BrilliantCup = CreateAchievement ("BrilliantCup", @"GOOGLE_PLAY_ACHIEVEMENT_ID_BRILLIANT_CUP", 0, 1);
			
		} return _BrilliantCup;
	}}
	public static Achievement GobletOfFire { get
	{
		if (_GobletOfFire == null)
		{
			_GobletOfFire = CreateAchievement ("GobletOfFire", @"GOOGLE_PLAY_ACHIEVEMENT_ID_GOBLET_OF_FIRE", 0, 1);
			
		} return _GobletOfFire;
	}}
	public static Achievement CthulhuGift { get
	{
		if (_CthulhuGift == null)
		{
			_CthulhuGift = CreateAchievement ("CthulhuGift", @"GOOGLE_PLAY_ACHIEVEMENT_ID_CTHULHU_GIFT", 0, 1);
			
		} return _CthulhuGift;
	}}
	public static Achievement Neocup { get
	{
		if (_Neocup == null)
		{
			_Neocup = CreateAchievement ("Neocup", @"GOOGLE_PLAY_ACHIEVEMENT_ID_NEOCUP", 0, 1);
			
		} return _Neocup;
	}}
	public static Achievement MidasCurse { get
	{
		if (_MidasCurse == null)
		{
			_MidasCurse = CreateAchievement ("MidasCurse", @"GOOGLE_PLAY_ACHIEVEMENT_ID_MIDAS_CURSE", 0, 1);
			
		} return _MidasCurse;
	}}
	public static Achievement CrystalGrail { get
	{
		if (_CrystalGrail == null)
		{
			_CrystalGrail = CreateAchievement ("CrystalGrail", @"GOOGLE_PLAY_ACHIEVEMENT_ID_CRYSTAL_GRAIL", 0, 1);
			
		} return _CrystalGrail;
	}}

	static Achievement CreateAchievement(string idSuffix, string googlePlayId, int minValue, int maxValue)
	{
		string googleid = null;
		#if UNITY_ANDROID
		googleid = googlePlayId;
		#endif
		return new Achievement ("Achievements." + idSuffix, googleid, minValue, maxValue);
	}

	
	static Achievement _GreatStart;
	static Achievement _DiceCreator;
	static Achievement _Combo;
	static Achievement _Storm;
	static Achievement _Addicted;
	static Achievement _Triumpher;
	static Achievement _Speedy;
	static Achievement _PiggyBank;
	static Achievement _Contactee;
	static Achievement _Avalanche;
	static Achievement _IceBreaker;
	static Achievement _SkullHunter;
	static Achievement _BronzeCup;
	static Achievement _SilverCup;
	static Achievement _GoldenCup;
	static Achievement _BrilliantCup;
	static Achievement _GobletOfFire;
	static Achievement _CthulhuGift;
	static Achievement _Neocup;
	static Achievement _MidasCurse;
	static Achievement _CrystalGrail;
}


public static class LocalResources
{
	public static void LoadAll()
	{
		object dummy = Objects.Cell;
		dummy = Objects.Ice;
		dummy = Objects.Moss;
		dummy = Objects.DoubleIce;
		dummy = Objects.Dice;
		dummy = Objects.Skull;
		dummy = Objects.IceSkull;
		dummy = Objects.MossSkull;
		dummy = Objects.SkullBig;
		dummy = Objects.IceSkullBig;
		dummy = Objects.MossSkullBig;
		dummy = Objects.Crystal;
		dummy = Objects.CrystalBig;
		dummy = Objects.CrystalHuge;
		dummy = Objects.Zero;
		dummy = Objects.ZeroBig;
		dummy = Objects.Lightning;
		dummy = Objects.ButtonWaiter;
		dummy = Objects.MainSpritesCollection;
		dummy = Particles.Sparkle;
		dummy = Particles.SnowParticle;
		dummy = Particles.SnowParticleBig;
		dummy = Particles.ShatteredIce;
		dummy = Particles.BreakTheIce;
		dummy = Particles.BigObjectPuff;
		dummy = Particles.BoosterEffect;
		dummy = Particles.CrystalPuff;
		dummy = Particles.CrystalScore;
		dummy = Objects.Animations;
		dummy = Objects.MainFont;
		dummy = Materials.GameAdditive;
		dummy = Materials.Coin;
		dummy = Cups.Get(Cup.Type.ShadeBasic);

		if (Player.Instance.WaveEnabled)
			dummy = Objects.Waves;
	}
}

public static class Cups
{
	public static readonly int[] LEVELS = {10, 20, 30, 40, 50, 75, 100, 150, 200};

	public static Cup.Type MaxEarned { get
	{
		for (int i = LEVELS.Length - 1; i >= 0; --i)
			if (Player.Instance.Level >= LEVELS[i])
				return (Cup.Type)i + 1;
		return Cup.Type.ShadeBasic;
	}}

	public static MeshBaker Get(Cup.Type type)
	{
		if (_cups == null)
			Init();
		return _cups[type];
	}

	static void Init()
	{
		var cups = new Dictionary<Cup.Type, MeshBaker>();
		cups.Add(Cup.Type.Bronze, Resources.Load<MeshBaker>("Prefabs/Cups/Bronze"));
		cups.Add(Cup.Type.Silver, Resources.Load<MeshBaker>("Prefabs/Cups/Silver"));
		cups.Add(Cup.Type.Gold, Resources.Load<MeshBaker>("Prefabs/Cups/Gold"));
		cups.Add(Cup.Type.Brilliant, Resources.Load<MeshBaker>("Prefabs/Cups/Brilliant"));
		cups.Add(Cup.Type.Fire, Resources.Load<MeshBaker>("Prefabs/Cups/Fire"));
		cups.Add(Cup.Type.White, Resources.Load<MeshBaker>("Prefabs/Cups/White"));
		cups.Add(Cup.Type.Dark, Resources.Load<MeshBaker>("Prefabs/Cups/Dark"));
		cups.Add(Cup.Type.Cthulhu, Resources.Load<MeshBaker>("Prefabs/Cups/Cthulhu"));
		cups.Add(Cup.Type.Crystals, Resources.Load<MeshBaker>("Prefabs/Cups/Crystal"));
		//Shades
		cups.Add(Cup.Type.ShadeBasic, Resources.Load<MeshBaker>("Prefabs/Cups/Shades/NoCup"));
		cups.Add(Cup.Type.ShadeFlames, Resources.Load<MeshBaker>("Prefabs/Cups/Shades/Flames"));
		cups.Add(Cup.Type.ShadeCrystals1, Resources.Load<MeshBaker>("Prefabs/Cups/Shades/Crystals1"));
		cups.Add(Cup.Type.ShadeCrystals2, Resources.Load<MeshBaker>("Prefabs/Cups/Shades/Crystals2"));
		cups.Add(Cup.Type.ShadeCrystals3, Resources.Load<MeshBaker>("Prefabs/Cups/Shades/Crystals3"));
		_cups = cups;
	}

	static Dictionary<Cup.Type, MeshBaker> _cups = null;
}

//----------------------------------------------------------------
//----------Material---------------------------------------------

public static class Materials
{
	public static Material GameAdditive { get
	{		
		if (_gameAdditive == null)
		{
			_gameAdditive = new Material(Objects.MainSpritesCollection.materials[0]);
			_gameAdditive.shader = Shader.Find("Mobile/Particles/Additive");
		}
		return _gameAdditive;
	  }
	}

	public static Material Coin { get
	{
		if (_coin == null)
			_coin = Resources.Load<Material>("Materials/Coin");
		return _coin;
	}}

	public static Material Booster(BoosterType type)
	{
		string name = null;
		switch(type)
		{
		case BoosterType.DestroyObject:
			name = "BoosterDestroy";
			break;
		case BoosterType.PlusLevel:
			name = "BoosterPlus";
			break;
		case BoosterType.UpDiceToMaxLevel:
			name = "BoosterMax";
			break;
		default:
			name = "BoosterShuffle";
			break;
		}
		return Resources.Load<Material>("Materials/" + name);
	}

	static Material _gameAdditive = null;
	static Material _coin;
}

public static class BackgroundColors
{
	public static readonly Color[,] Lib = {
		{
			new Color(  .773f ,  .941f ,  .906f ,  1f ) ,
			new Color(  .518f ,  .878f ,  .820f ,  1f ) ,
			new Color(  .118f ,  .682f ,  .776f ,  1f ) ,
			new Color(  .094f ,  .459f ,  .651f ,  1f ) ,
			new Color(  .204f ,  .306f ,  .588f ,  1f )
		} ,
		{
			new Color(  .349f ,  .780f ,  .639f ,  1f ) ,
			new Color(  .29f  ,  .722f ,  .533f ,  1f ) ,
			new Color(  .51f  ,  .749f ,  .435f ,  1f ) ,
			new Color(  .482f ,  .62f  ,  .31f  ,  1f ) ,
			new Color(  .396f ,  .478f ,  .2f   ,  1f )
		} ,
		{
			new Color(  .953f ,  .729f ,  .522f ,  1f ) ,
			new Color(  .894f ,  .608f ,  .396f ,  1f ) ,
			new Color(  .8f   ,  .471f ,  .294f ,  1f ) ,
			new Color(  .639f ,  .322f ,  .2f   ,  1f ) ,
			new Color(  .51f  ,  .239f ,  .184f ,  1f )
		}
	};
}

public static class Const
{
	public const float SECONDS_TO_HIGHLIGHT_MOVE = 10f;

	public const int  	CONTINUE_COST = 25;
	public const int 	ADDITIONAL_TURNS = 10;
	
	public const int	BOOSTER_PLUS_COST = 35;
	public const int	BOOSTER_MAX_COST = 30;
	public const int	BOOSTER_DESTROY_COST = 25;
	public const int	BOOSTER_SHUFFLE_COST = 15;
	
	public const int	VIDEO_MULTIPLIER = 2;
	public const int 	DECREASE_ADS_DELAY_AFTER = 35;

	public const int 	SESSIONS_TO_INTERSTITIAL = 3;
	public const int 	FORCE_PIG_CALL_LEVEL = 15;
	public const int	BUNDLE_CALL_LEVEL = 30;
	public const int	SESSIONS_TO_SALE = 10;
	public const int	SESSIONS_TO_SALE_BOUGHT = 15;

	public const int	START_BOOSTERS = 4;
	public const int	DESTROY_BOOSTER_UNLOCKS_AT = 4;
	public const int	MAX_BOOSTER_UNLOCKS_AT = 5;
	public const int	PLUS_BOOSTER_UNLOCKS_AT = 6;
	public const int	SHUFFLE_BOOSTER_UNLOCKS_AT = 7;

	public const int	ZERO_TUTORIAL_AT = 10;
	public const int	ICE_TUTORIAL_AT = 25;
	public const int	SKULL_TUTORIAL_AT = 50;
	public const int	MOSS_TUTORIAL_AT = 71;
	public const int	DOUBLE_ICE_TUTORIAL_AT = 91;
	
	public const int	MAX_ENERGY = 5;
	public const int	EXTENDED_ENERGY = 7;
	public const int	ENERGY_FOR_VIDEO = 2;
	public static readonly TimeSpan SESSION_END_TIME = new TimeSpan(0, 30, 0);
	public const int FULL_ENERGY_COST = 75;
	public static readonly TimeSpan LIMITED_OFFER_TIME = new TimeSpan(1, 0, 0);
	public static readonly TimeSpan ENERGY_RESPAWN_TIME = new TimeSpan(0, 30, 0);
	
	public const int	PIG_COST = 2590;
	public const int	STARTER_PACK_COINS_REWARD = 500;
	public const int	BUNDLE_COINS_REWARD = 1500;
	public const int	MEGA_BUNDLE_COINS_REWARD = 1000;
	
	public const int	MOVES_TO_UFO_MIN = 35;
	public const int	MOVES_TO_UFO_MAX = 50;
	public static  readonly int[]	UFO_BONUSES = {1,2,3,1,1};
	public const int	UFO_BOOSTER_REWARD_MIN = 1;
	public const int	UFO_BOOSTER_REWARD_MAX = 3;
	public static int	UFO_BOOSTER_REWARD
	{ get
	{
		double v = Help.Random.NextDouble();
		if (v <= .6)
			return 1;
		if (v <= .9)
			return 2;
		return 3;
	}}
	
	public const int    UFO_VIDEO_REWARD_MIN = 25;
	public const int    UFO_VIDEO_REWARD_MAX = 100;
	public static readonly double[] UFO_CHANCES = {1, .5, .4, .35, .2};

	public static int	UFO_VIDEO_REWARD
	{ get
	{
		double v = Help.Random.NextDouble();
		if(v<=.10) 
			return 25; 
		if (v<=.20) 
			return 26; 
		if (v<=.30) 
			return 27; 
		if (v<=.40) 
			return 28; 
		if (v<=.48) 
			return 29; 
		if (v<=.55) 
			return 30; 
		if (v<=.62) 
			return 31; 
		if (v<=.67) 
			return 32; 
		if (v<=.72) 
			return 33; 
		if (v<=.76) 
			return 34; 
		if (v<=.80) 
			return 35; 
		if (v<=.83) 
			return 37; 
		if (v<=.86) 
			return 39; 
		if (v<=.88) 
			return 42; 
		if (v<=.90) 
			return 45; 
		if (v<=.92) 
			return 48; 
		if (v<=.94) 
			return 51; 
		if (v<=.95) 
			return 55; 
		if (v<=.96) 
			return 59; 
		if (v<=.97) 
			return 64; 
		if (v<=.98) 
			return 69; 
		if (v<=.985) 
			return 76; 
		if (v<=.99) 
			return 81; 
		if (v<=.995) 
			return 92; 
		return UFO_VIDEO_REWARD_MAX;
	}}

	public static readonly string[]	BOT_NAMES = {"Blondy", "Mr. Smart", "Alice", "Minsk"};
	public const int FB_REWARD = 75;

	public static readonly string[]	TUTORIALS = 
		{
		"Well, now you are on your own.\nGood luck!",
		
		"Match equal dice\nto create a new one.",
		
		"Collect crystals by dropping them\ndown in the row.",
		"The maximum value of dice is five.\nMatching two fives together\nyou create a lightning bolt\nwhich clears the entire line!",
		"Use this bolts wisely\nto get closer to your goal!",		
		"If lightning bolt reaches another five-valued dice, one more bolt is created.",	
		"Link bolts as many times as you want\nto achieve your target.",
		"You don't need to create bolts\neach time, just drop the crystal\nand you'll be good.\nMoves are limited after all!",
		
		"You can break the ice by matching\nan adjacent dice with the frozen one.",
		
		"Using DESINTEGRATOR you can destroy any dice you choose.",
		"Get rid of this one!",
		
		"V-MODULATOR upgrades\nany dice directly to five.",
		"Let's upgrade this one to create a lightning!",
		
		"Use INTEGRATOR to level up any dice and also 4 other with the same value.",
		"Have fun creating fives!",
		
		"TELEPORTER can shuffle all dice.",
		
		"Rocks are not interactive.\nDrop it out from the board to destroy!",
		
		"If timer on a skull bomb\nreaches zero it explodes\ncovering nearby objects with ice!",
		"Ivy is like the ice but it spreads\nif you didn't clear one this turn.",
		"Ice rocks are more powerful version of ice.\nIt can be destroyed with lightnings!"
	};

	public const int CREDIRS_1 = 200;
	public const int CREDIRS_2 = 500;
	public const int CREDIRS_3 = 1250;
	public const int CREDIRS_4 = 3000;

	public const int BOT_1 = 7;
	public const int BOT_2 = 15;
	public const int BOT_3 = 23;
	public const int BOT_4 = 37;
}

public static class Levels
{
	public const int TOTAL_TUTORIALS = 7;
	public const int TOTAL_CONSTRUCTED = 150;
	public const int TOTAL_RANDOM = 50;

	public const int MAX_NON_REPEATED = 30;

	public static string GetPath(int level = 0) 
	{
		if(level == 0)
				level = Player.Instance.Level;

		if(level<0) 
		{ 
				level = Mathf.Clamp(level,-TOTAL_TUTORIALS,-1);
				return string.Format("Levels/Tutorial/level{0:00}",level+TOTAL_TUTORIALS+1);
		}
		if(level<=TOTAL_CONSTRUCTED) 
				return string.Format("Levels/Constructed/level{0:00}",level);
        else			
				return string.Format("Levels/Random/level{0:00}",Player.Instance.GetRandomLevel());
	}
}			

public static class Palette
{
	public static readonly Color TransparentWhite	= new Color(1.000f, 1.000f, 1.000f, .0f);
	public static readonly Color CellLight		= new Color(.141f, .173f, .278f, .8f);
	public static readonly Color CellDark		= new Color(.114f, .137f, .239f, .8f);

	public static readonly Color Green			= new Color(.184f, .847f, .561f);
	public static readonly Color GreenLight		= new Color(.271f, .961f, .671f);
	public static readonly Color Blue			= new Color(.075f, .792f, .898f);
	public static readonly Color BlueLight		= new Color(.227f, .902f, .961f);
	public static readonly Color Purple			= new Color(.722f, .333f, 1.000f);
	public static readonly Color PurpleLight	= new Color(.816f, .459f, 1.000f);
	public static readonly Color Red			= new Color(1.000f, .333f, .757f);
	public static readonly Color RedLight		= new Color(1.000f, .482f, .761f);
	public static readonly Color Yellow			= new Color(1.000f, .651f, .102f);
	public static readonly Color YellowLight	= new Color(1.000f, .780f, .106f);
	
	public static readonly Color BarGreen		= new Color(.145f, .765f, .561f);	
	public static readonly Color BarRed			= new Color(.490f, .227f, .271f);

	public static readonly Color DarkBlue		= new Color(0.1843137255f, 0.2f, 0.231372549f, 1f);

	public static readonly Color MossColor1		= new Color(0.5647058824f,0.8196078431f,0.2352941176f);
	public static readonly Color MossColor2		= new Color(0.7725490196f, 0.9960784314f, 0.168627451f);
	
	public static readonly Color DaylyBonusBack	= new Color(0.2784313725f, 0.4705882353f, 0.4745098039f);
	public static readonly Color DaylyBonusDayBack	= new Color(0.9803921569f, 0.7764705882f, 0.3882352941f);
}
