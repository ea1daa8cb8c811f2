/*
 * Stores the player's progress, currency, boosters, tutorial flags, bot scores, sale state and
 * energy in Cached* wrappers, each under its own string key, and exposes them as properties on a
 * singleton. Many setters also update Achievements counters, raise change events or send
 * GameAnalytics design events. The Level getter runs the stored level through three numbered
 * migration steps before returning it. Energy regenerates inside its own getter, based on time
 * measured by SafeUtcNow, which does not step back when the device clock does. GetRandomLevel
 * picks the random level for a round, and ResetRandomObjects clears that choice and reshuffles the
 * dice order.
 */
using UnityEngine;
using System;
using System.Linq;
using Hive.Unity;
using GameAnalyticsSDK;

public sealed class Player : PlayerData
{
	/// <summary>
	/// Ring of recently picked random levels, created on first use by InitLastLevels;
	/// _lastLevelPointer holds the index of the next slot to overwrite.
	/// </summary>
	CachedInt32[] _lastLevels;
	/// <summary>
	/// In-memory copy of the three persisted values in _randDiceCache; RandDice builds both arrays
	/// on first access.
	/// </summary>
	int[] _randDice;
	CachedInt32[] _randDiceCache;
	/// <summary>
	/// Null until FirstSession is first read, then holds the answer for the rest of the run.
	/// </summary>
	bool? _firstSession;

	/// <summary>
	/// Latest UTC time seen so far, persisted so that an earlier device clock cannot move it back.
	/// </summary>
	CachedDateTime _safeUtcNow = new CachedDateTime("SafeUtcNow", DateTime.UtcNow);
	CachedInt32 _credits = new CachedInt32("Player.Credits", 50);
	CachedBoolean _isNoAdsPurchased = new CachedBoolean("Player.NoAds");
	/// <summary>
	/// Migration step counter read by the Level getter; each step raises it by one, up to 3.
	/// </summary>
	CachedInt32 _levelsVersion = new CachedInt32("Player.LevelsVersion", 0);
	CachedInt32 _ivyConstrLevels = new CachedInt32("Player.IvyConstrLevels", 0);
	/// <summary>
	/// int.MinValue means never set; the Level getter replaces it with the first tutorial level.
	/// </summary>
	CachedInt32 _level = new CachedInt32("Player.Level", int.MinValue);
	CachedInt32 _dailyBonus = new CachedInt32("Player.DailyBonus.Num");
	CachedBoolean _dailyBonusTaken = new CachedBoolean("Player.DailyBonus.Taken");
	CachedInt64 _dailyBonusLastTime = new CachedInt64("Player.DailyBonus.LastTime");
	CachedBoolean _boosterMaxTutorialPassed = new CachedBoolean("Tutorial.Booster.Max");
	CachedBoolean _boosterShuffleTutorialPassed = new CachedBoolean("Tutorial.Booster.Shuffle");
	CachedBoolean _boosterPlusTutorialPassed = new CachedBoolean("Tutorial.Booster.Plus");
	CachedBoolean _boosterDestroyTutorialPassed = new CachedBoolean("Tutorial.Booster.Destroy");
	CachedBoolean _iceTutorialPassed = new CachedBoolean("Tutorial.Ice");
	CachedBoolean _zeroTutorialPassed = new CachedBoolean("Tutorial.Zero");
	CachedBoolean _skullTutorialPassed = new CachedBoolean("Tutorial.Skull");
	CachedBoolean _mossTutorialPassed = new CachedBoolean("Tutorial.Moss");
	CachedBoolean _doubleIceTutorialPassed = new CachedBoolean("Tutorial.DoubleIce");
	CachedBoolean _ufoTutorialPassed = new CachedBoolean("Tutorial.Ufo");

	CachedInt32 _sessionsPlayed = new CachedInt32("Player.SessionsPlayed");
	CachedInt32 _winStreak = new CachedInt32("Player.WinStreak");
	CachedInt32 _ufoCollected = new CachedInt32("Player.UfoCollected");
	CachedBoolean _fbWasConnected = new CachedBoolean("Player.FbWasConnected");
	CachedBoolean _waveEnabled = new CachedBoolean("Player.WaveEnabled", true);
	CachedInt32 _bot1 = new CachedInt32("Player.Bot1", Const.BOT_1);
	CachedInt32 _bot2 = new CachedInt32("Player.Bot2", Const.BOT_2);
	CachedInt32 _bot3 = new CachedInt32("Player.Bot3", Const.BOT_3);
	CachedInt32 _bot4 = new CachedInt32("Player.Bot4", Const.BOT_4);
	CachedInt64 _botsStepUpTime = new CachedInt64("Player.BotsStepUpTime", DateTime.UtcNow.Ticks);

	CachedInt32 _lastLevelPointer = new CachedInt32("Player.LastLevel.Pointer", 0);
	CachedInt32 _currentLevel = new CachedInt32("Player.LastLevel.Current", -1);
	CachedInt32 _lastLevelObstacle = new CachedInt32("Player.LastLevel.Obstacles", 0);
	/// <summary>
	/// Next(2) gives 0 or 1.
	/// </summary>
	CachedInt32 _randObstacles = new CachedInt32("Player.LastLevel.RandObstacles", Help.Random.Next(2));

	CachedInt32 _boosterMax = new CachedInt32("Player.Booster.Max", Const.START_BOOSTERS);
	CachedInt32 _boosterShuffle = new CachedInt32("Player.Booster.Shuffle", Const.START_BOOSTERS);
	CachedInt32 _boosterPlus = new CachedInt32("Player.Booster.Plus", Const.START_BOOSTERS);
	CachedInt32 _boosterDestroy = new CachedInt32("Player.Booster.Destroy", Const.START_BOOSTERS);

	CachedInt64 _lastSessionTime = new CachedInt64("Player.FirstSession.LastTime", 0);
	CachedBoolean _pigWasOpened = new CachedBoolean("Player.PigWasOpened");
	CachedBoolean _pigBought = new CachedBoolean("Player.PigBought");
	CachedBoolean _lastBundleWasBought = new CachedBoolean("Player.LastBundleWasBought");
	CachedInt32 _lastSuperBundle = new CachedInt32("Player.LastSuperBundle", -1);
	CachedInt32 _activeBundle = new CachedInt32("Player.ActiveBundle", -1);
	CachedInt32 _sessionsToSale = new CachedInt32("Player.SessionsToSale");
	CachedInt64 _saleTime = new CachedInt64("Player.SaleTime");

	CachedInt64 _energyLastUse = new CachedInt64("Player.EnergyLastUse", DateTime.UtcNow.Ticks);
	CachedInt32 _energy = new CachedInt32("Player.Energy", Const.MAX_ENERGY);

	CachedInt32 _interstitialTrigger = new CachedInt32("Player.Interstitial");

	public static Player Instance { get { return GetInstance<Player>(); } }


	/// <summary>
	/// If the device clock reads earlier than the stored value, the stored value is returned
	/// unchanged, so moving the clock back cannot make energy regeneration or IsSale run backwards.
	/// </summary>
	public DateTime SafeUtcNow
	{
		get
		{
			var now = DateTime.UtcNow;
			if (now >= _safeUtcNow.GetValue(DateTimeKind.Utc))
			{
				_safeUtcNow.SetValue(now);
			}
			return _safeUtcNow.GetValue(DateTimeKind.Utc);
		}
	}

	public event Action<int> OnCreditsChanged;

	public int Credits
	{
		get { return _credits.GetValue(); }
		set
		{
			// The event fires before the new value is stored and only when the value changes, so a
			// handler that reads Credits still gets the old value; the PiggyBank achievement is
			// updated on every set.
			if (null != OnCreditsChanged && _credits.GetValue() != value) OnCreditsChanged(value);
			_credits.SetValue(value);
			Achievements.PiggyBank.Value = value;
		}
	}

	public bool IsNoAdsPurchased
	{
		get { return _isNoAdsPurchased.GetValue(); }
		set { _isNoAdsPurchased.SetValue(value); }
	}

	public int AdditionalLevels
	{
		get { return _ivyConstrLevels.GetValue(); }
		set { _ivyConstrLevels.SetValue(value); }
	}

	public int Level
	{
		get
		{
			// Goes through the setter, so the first read also runs the cup checks, the analytics
			// event and OnLevelUp.
			if (_level.GetValue() == int.MinValue)
			{
				Level = -Levels.TOTAL_TUTORIALS;
			}

			// The steps run one after another in the same call: a stored 55 at version 0 becomes
			// 65, then the version 1 step caps it at 60 with AdditionalLevels 5, and the version 2
			// step leaves it alone.
			if (_levelsVersion.GetValue() == 0)
			{
				var level = _level.GetValue();
				if (level == 8 || level == 9)
				{
					_level.SetValue(level + 2);
				}
				else if ((level >= 15 && level <= 22) || (level >= 50 && level <= 59))
				{
					_level.SetValue(level + 10);
				}
				_levelsVersion.SetValue(1);
			}

			// This step assigns AdditionalLevels, while the version 2 step adds to it; for
			// example, a level of 100 at version 2 becomes 90, and AdditionalLevels grows by 10.
			if (_levelsVersion.GetValue() == 1)
			{
				if (_level.GetValue() > 60)
				{
					AdditionalLevels = _level.GetValue() - 60;
					_level.SetValue(60);
				}
				_levelsVersion.SetValue(2);
			}

			if (_levelsVersion.GetValue() == 2)
			{
				if (_level.GetValue() > 90)
				{
					AdditionalLevels += _level.GetValue() - 90;
					_level.SetValue(90);
				}
				_levelsVersion.SetValue(3);
			}

			return _level.GetValue();
		}
		set
		{
			// Level 0 is skipped, so the step after tutorial level -1 is stored, and reported, as
			// level 1.
			if (value == 0) value = 1;
			_level.SetValue(value);

			// Reads LevelShown, which already includes the new value. Index i maps to the cup type
			// whose numeric value is i + 1, and the loop stops at the first threshold not yet
			// reached, so later cups are not checked.
			for (var i = 0; i < Cups.LEVELS.Length; i++)
			{
				if (LevelShown >= Cups.LEVELS[i])
				{
					switch ((Cup.Type)(i + 1))
					{
						case Cup.Type.Bronze:
							Achievements.BronzeCup.Value = 1;
							break;
						case Cup.Type.Silver:
							Achievements.SilverCup.Value = 1;
							break;
						case Cup.Type.Gold:
							Achievements.GoldenCup.Value = 1;
							break;
						case Cup.Type.Brilliant:
							Achievements.BrilliantCup.Value = 1;
							break;
						case Cup.Type.Fire:
							Achievements.GobletOfFire.Value = 1;
							break;
						case Cup.Type.Cthulhu:
							Achievements.CthulhuGift.Value = 1;
							break;
						case Cup.Type.White:
							Achievements.Neocup.Value = 1;
							break;
						case Cup.Type.Dark:
							Achievements.MidasCurse.Value = 1;
							break;
						case Cup.Type.Crystals:
							Achievements.CrystalGrail.Value = 1;
							break;
					}
				}
				else
				{
					break;
				}
			}

			if (value > 0)
			{
				// For example, 7 gives "UniqueStart:Level0007", and tutorial level -3 gives
				// "UniqueStart:Tutorial05" because -3 + 8 = 5.
				GameAnalytics.NewDesignEvent("UniqueStart:Level" + value.ToString("0000"));
			}
			else
			{
				GameAnalytics.NewDesignEvent("UniqueStart:Tutorial" + (value + 8).ToString("00"));
			}

			if (null != OnLevelUp) OnLevelUp(value);
		}
	}
	public event Action<int> OnLevelUp;
	/// <summary>
	/// Migrated Level plus the overflow that the migration moved into AdditionalLevels.
	/// </summary>
	public int LevelShown { get { return Level + AdditionalLevels; } }

	public int DailyBonus
	{
		get { return _dailyBonus.GetValue(); }
		set
		{
			// Values of 7 and above wrap to 1, so advancing from 6 gives 1.
			if (value >= 7) value = 1;
			_dailyBonus.SetValue(value);
		}
	}

	public bool DailyBonusTaken
	{
		get { return _dailyBonusTaken.GetValue(); }
		set { _dailyBonusTaken.SetValue(value); }
	}

	public DateTime DailyBonusLastTime
	{
		get { return new DateTime(_dailyBonusLastTime.GetValue(), DateTimeKind.Utc); }
		// A non-UTC value is relabelled as UTC, not converted, so its clock reading is kept as it
		// is.
		set { _dailyBonusLastTime.SetValue((value.Kind != DateTimeKind.Utc ? DateTime.SpecifyKind(value, DateTimeKind.Utc) : value).Ticks); }
	}


	public bool IsTutorial
	{
		// Negative levels are tutorial levels.
		get { return Level < 0; }
	}

	public bool BoosterMaxTutorialPassed
	{
		get { return _boosterMaxTutorialPassed.GetValue(); }
		set { _boosterMaxTutorialPassed.SetValue(value); }
	}

	public bool BoosterShuffleTutorialPassed
	{
		get { return _boosterShuffleTutorialPassed.GetValue(); }
		set { _boosterShuffleTutorialPassed.SetValue(value); }
	}

	public bool BoosterPlusTutorialPassed
	{
		get { return _boosterPlusTutorialPassed.GetValue(); }
		set { _boosterPlusTutorialPassed.SetValue(value); }
	}

	public bool BoosterDestroyTutorialPassed
	{
		get { return _boosterDestroyTutorialPassed.GetValue(); }
		set { _boosterDestroyTutorialPassed.SetValue(value); }
	}

	public bool IceTutorialPassed
	{
		get { return _iceTutorialPassed.GetValue(); }
		set { _iceTutorialPassed.SetValue(value); }
	}

	public bool ZeroTutorialPassed
	{
		get { return _zeroTutorialPassed.GetValue(); }
		set { _zeroTutorialPassed.SetValue(value); }
	}

	public bool SkullTutorialPassed
	{
		get { return _skullTutorialPassed.GetValue(); }
		set { _skullTutorialPassed.SetValue(value); }
	}

	public bool MossTutorialPassed
	{
		get { return _mossTutorialPassed.GetValue(); }
		set { _mossTutorialPassed.SetValue(value); }
	}

	public bool DoubleIceTutorialPassed
	{
		get { return _doubleIceTutorialPassed.GetValue(); }
		set { _doubleIceTutorialPassed.SetValue(value); }
	}

	public bool UfoTutorialPassed
	{
		get { return _ufoTutorialPassed.GetValue(); }
		set { _ufoTutorialPassed.SetValue(value); }
	}


	public int SessionsPlayed
	{
		get { return _sessionsPlayed.GetValue(); }
		set
		{
			// During the tutorial the write is dropped, and the achievement is not updated either.
			if (IsTutorial) return;

			_sessionsPlayed.SetValue(value);
			Achievements.Addicted.Value = value;
		}
	}

	public int WinStreak
	{
		get { return _winStreak.GetValue(); }
		set
		{
			if (IsTutorial) return;

			_winStreak.SetValue(value);
			Achievements.Triumpher.Value = value;
		}
	}

	public int UfoCollected
	{
		get { return _ufoCollected.GetValue(); }
		set
		{
			if (IsTutorial) return;

			_ufoCollected.SetValue(value);
			Achievements.Contactee.Value = value;
		}
	}

	public bool FbWasConnected
	{
		get { return _fbWasConnected.GetValue(); }
		set
		{
			// The analytics event is sent only on a change from false to true.
			if (!FbWasConnected && value)
			{
				GameAnalytics.NewDesignEvent("FacebookConnections");
			}
			_fbWasConnected.SetValue(value);
		}
	}

	public bool WaveEnabled
	{
		get { return _waveEnabled.GetValue(); }
		set { _waveEnabled.SetValue(value); }
	}

	public int Bot1 { get { return _bot1.GetValue(); } set { _bot1.SetValue(value); } }
	public int Bot2 { get { return _bot2.GetValue(); } set { _bot2.SetValue(value); } }
	public int Bot3 { get { return _bot3.GetValue(); } set { _bot3.SetValue(value); } }
	public int Bot4 { get { return _bot4.GetValue(); } set { _bot4.SetValue(value); } }

	/// <summary>
	/// Indexes 0 to 3 map to Bot1 to Bot4; any other index gives -1.
	/// </summary>
	public int GetBotScore(int botIdx)
	{
		switch (botIdx)
		{
			case 0: return Bot1;
			case 1: return Bot2;
			case 2: return Bot3;
			case 3: return Bot4;
		}
		return -1;
	}

	public DateTime BotsStepUpTime
	{
		get { return new DateTime(_botsStepUpTime.GetValue(), DateTimeKind.Utc); }
		set { _botsStepUpTime.SetValue((value.Kind != DateTimeKind.Utc ? DateTime.SpecifyKind(value, DateTimeKind.Utc) : value).Ticks); }
	}

	void InitLastLevels()
	{
		_lastLevels = new CachedInt32[Levels.MAX_NON_REPEATED];
		for (var i = 0; i < _lastLevels.Length; i++)
		{
			// Keys look like "Player.LastLevel.Values.03".
			_lastLevels[i] = new CachedInt32(string.Format("Player.LastLevel.Values.{0:00}", i));
		}
	}

	/// <summary>
	/// Returns the stored choice while it is 0 or more; otherwise draws from 1..TOTAL_RANDOM until
	/// it gets a value not in the recent ring. The loop ends only if some value in that range is
	/// missing from the ring.
	/// </summary>
	public int GetRandomLevel()
	{
		if (_currentLevel.GetValue() < 0)
		{
			if (_lastLevels == null) InitLastLevels();

			var levels = new int[_lastLevels.Length];
			for (var i = 0; i < levels.Length; i++)
			{
				levels[i] = _lastLevels[i].GetValue();
			}

			int level;
			var ptr = _lastLevelPointer.GetValue();
			do level = Help.Random.Next(Levels.TOTAL_RANDOM) + 1; while (levels.Contains(level));
			_lastLevels[ptr].SetValue(level);

			// The pointer wraps: with 5 slots, writing slot 4 stores 0 as the next pointer.
			if (ptr >= _lastLevels.Length - 1) ptr = -1;
			_lastLevelPointer.SetValue(ptr + 1);

			// The choice stays persisted until ResetRandomObjects sets it back to -1.
			_currentLevel.SetValue(level);
		}
		return _currentLevel.GetValue();
	}

	public int CurrentLevel { get { return _currentLevel.GetValue(); } }


	/// <summary>
	/// Unset slots default to 1, 2 and 3. The returned array is the live cached one, so changes a
	/// caller makes to it are not persisted.
	/// </summary>
	public int[] RandDice
	{
		get
		{
			if (_randDiceCache == null)
			{
				_randDiceCache = new CachedInt32[3];
				for (var i = 0; i < _randDiceCache.Length; i++) _randDiceCache[i] = new CachedInt32(string.Format("Player.LastLevel.RandDice.{0:0}", i), i + 1);
			}

			if (_randDice == null)
			{
				_randDice = new int[3];
				for (var i = 0; i < _randDice.Length; i++) _randDice[i] = _randDiceCache[i].GetValue();
			}

			return _randDice;
		}
	}

	public Obstacle LastLevelObstacle { get { return (Obstacle)_lastLevelObstacle.GetValue(); } set { _lastLevelObstacle.SetValue((int)value); } }
	public int RandObstacles { get { return _randObstacles.GetValue(); } }

	public void ResetRandomObjects()
	{
		// Called so that _randDiceCache exists before the loop below writes to it; the array it
		// returns is replaced on the next line.
		_randDice = RandDice;
		_randDice = new[] { 1, 2, 3 };
		_randDice.Shuffle();
		for (var i = 0; i < _randDice.Length; i++) _randDiceCache[i].SetValue(_randDice[i]);

		_randObstacles.SetValue(Help.Random.Next(2));

		// Makes the next GetRandomLevel draw a fresh level.
		_currentLevel.SetValue(-1);
	}

	public int BoosterMax
	{
		get { return _boosterMax.GetValue(); }
		set
		{
			// Unlike Credits, the booster events fire after storing and fire even when the value
			// is unchanged.
			_boosterMax.SetValue(value);
			if (null != OnBoosterMaxChanged) OnBoosterMaxChanged(value);
		}
	}
	public event Action<int> OnBoosterMaxChanged;

	public int BoosterShuffle
	{
		get { return _boosterShuffle.GetValue(); }
		set
		{
			_boosterShuffle.SetValue(value);
			if (null != OnBoosterShuffleChanged) OnBoosterShuffleChanged(value);
		}
	}
	public event Action<int> OnBoosterShuffleChanged;

	public int BoosterPlus
	{
		get { return _boosterPlus.GetValue(); }
		set
		{
			_boosterPlus.SetValue(value);
			if (null != OnBoosterPlusChanged) OnBoosterPlusChanged(value);
		}
	}
	public event Action<int> OnBoosterPlusChanged;

	public int BoosterDestroy
	{
		get { return _boosterDestroy.GetValue(); }
		set
		{
			_boosterDestroy.SetValue(value);
			if (null != OnBoosterDestroyChanged) OnBoosterDestroyChanged(value);
		}
	}
	public event Action<int> OnBoosterDestroyChanged;

	/// <summary>
	/// The first read in a run loads the persisted flag (true if absent) and writes false at once,
	/// so it is true only in the very first run; the setter changes only this run's cached answer.
	/// </summary>
	public bool FirstSession
	{
		get
		{
			if (_firstSession == null)
			{
				_firstSession = Data.OptBooleanFromPath("Player.FirstSession", true);
				Data.SetBooleanToPath("Player.FirstSession", false);
			}
			return _firstSession.Value;
		}
		set
		{
			_firstSession = false;
		}
	}

	public DateTime LastSessionTime
	{
		get { return new DateTime(_lastSessionTime.GetValue(), DateTimeKind.Utc); }
		set { _lastSessionTime.SetValue((value.Kind != DateTimeKind.Utc ? DateTime.SpecifyKind(value, DateTimeKind.Utc) : value).Ticks); }
	}

	public bool PigWasOpened
	{
		get { return _pigWasOpened.GetValue(); }
		set { _pigWasOpened.SetValue(value); }
	}

	public bool PigBought
	{
		get { return _pigBought.GetValue(); }
		set
		{
			_pigBought.SetValue(value);
			if (value)
			{
				// Buying the pig upgrades the energy bar and fills energy to the extended maximum.
				UiBar.Instance.UpgradeEnegryBar();
				Energy = Const.EXTENDED_ENERGY;
			}
		}
	}

	public bool LastBundleWasBought
	{
		get { return _lastBundleWasBought.GetValue(); }
		set { _lastBundleWasBought.SetValue(value); }
	}

	public BundleType ActiveBundle
	{
		get { return (BundleType)_activeBundle.GetValue(); }
		set
		{
			_activeBundle.SetValue((int)value);

			// Bundle value 0, Super45 and Super60 are also recorded as the last super bundle;
			// other values leave it unchanged.
			if ((int)ActiveBundle == 0 || ActiveBundle == BundleType.Super45 || ActiveBundle == BundleType.Super60)
			{
				_lastSuperBundle.SetValue((int)value);
			}
		}
	}

	public BundleType LastSuperBundle
	{
		get { return (BundleType)_lastSuperBundle.GetValue(); }
	}

	public int SessionsToSale
	{
		get { return _sessionsToSale.GetValue(); }
		set { _sessionsToSale.SetValue(value); }
	}

	public DateTime SaleTime
	{
		get { return new DateTime(_saleTime.GetValue(), DateTimeKind.Utc); }
		set { _saleTime.SetValue((value.Kind != DateTimeKind.Utc ? DateTime.SpecifyKind(value, DateTimeKind.Utc) : value).Ticks); }
	}

	public bool IsSale
	{
		// The sale is active while its end time is later than the monotonic clock.
		get { return SaleTime > SafeUtcNow; }
	}

	public DateTime EnergyLastUse
	{
		get { return new DateTime(_energyLastUse.GetValue(), DateTimeKind.Utc); }
		set { _energyLastUse.SetValue((value.Kind != DateTimeKind.Utc ? DateTime.SpecifyKind(value, DateTimeKind.Utc) : value).Ticks); }
	}

	/// <summary>
	/// Regenerated energy is written back when read. Example: energy 2, maximum 5, respawn time 10
	/// minutes, 25 minutes since EnergyLastUse gives 2 units, energy becomes 4, and EnergyLastUse
	/// moves forward 20 minutes, keeping the 5 minutes already counted toward the next unit. When
	/// energy reaches the maximum it is capped, and EnergyLastUse is not moved.
	/// </summary>
	public int Energy
	{
		get
		{
			var energy = _energy.GetValue();
			var maxEnergy = PigBought ? Const.EXTENDED_ENERGY : Const.MAX_ENERGY;
			if (energy < maxEnergy)
			{
				var timeDiff = Instance.SafeUtcNow - EnergyLastUse;
				if (timeDiff > Const.ENERGY_RESPAWN_TIME)
				{
					var energyByTime = (int)(timeDiff.TotalMinutes / Const.ENERGY_RESPAWN_TIME.TotalMinutes);
					if (energyByTime > 0)
					{
						energy += energyByTime;
						if (energy >= maxEnergy)
						{
							energy = maxEnergy;
						}
						else
						{
							EnergyLastUse = EnergyLastUse.AddMinutes(Const.ENERGY_RESPAWN_TIME.TotalMinutes * energyByTime);
						}
						_energy.SetValue(energy);
					}
				}
			}
			return energy;
		}
		set
		{
			var maxEnergy = PigBought ? Const.EXTENDED_ENERGY : Const.MAX_ENERGY;
			// The value is clamped to 0..maximum. Reading Energy applies regeneration first. Only
			// a drop from full to exactly one below restarts the timer; other decreases keep the
			// current EnergyLastUse.
			value = Mathf.Clamp(value, 0, maxEnergy);
			if (Energy == maxEnergy && value == maxEnergy - 1)
			{
				EnergyLastUse = SafeUtcNow;
			}
			_energy.SetValue(value);
		}
	}

	public string EnergyTimer
	{
		get
		{
			// Time left until the next unit, with hours folded into minutes: 1 h 5 min 30 s shows
			// as "65:30", and overdue time shows as "00:00".
			var timeSpan = Const.ENERGY_RESPAWN_TIME - (SafeUtcNow - EnergyLastUse);
			if (timeSpan.Ticks < 0) return "00:00";
			return string.Format("{0:00}:{1:00}", timeSpan.Minutes + timeSpan.Hours * 60, timeSpan.Seconds);
		}
	}

	public int InterstitialTrigger
	{
		get
		{
			return _interstitialTrigger.GetValue();
		}
		set
		{
			_interstitialTrigger.SetValue(value);
		}
	}
}
