/*
 * Tests drive the game through a Host that runs text commands (tap, wait, menu, show, pause, back)
 * and returns the console output. Each test then checks that output and the saved player data read
 * back with PlayerSave.Read. Some tests seed PlayerData.json before running, through Host.Save or
 * PlayerSave.Host. Calling Run again on the same host keeps its save, which is how the tests check
 * what persists from one launch to the next. Many checks count exact log lines with
 * PlayerSave.Count, so a reworded log message breaks them.
 */
namespace Tests;

public class MenuTests
{
    [Fact]
    public void OptionsSaveTheTogglesRewardFacebookOnceAndOpenTheLinks()
    {
        var host = new Host();
        // The script mutes both sounds and taps Facebook three times with waits between: log in,
        // log out, log in again. It then walks through the other option buttons and the three link
        // buttons of the credits dialog.
        string output = host.Run("tap OptionsButton", "wait 1", "tap SfxButton", "tap BgmButton",
            "tap FbButton", "wait 3", "tap FbButton", "wait 1", "tap FbButton", "wait 3",
            "tap RateButton", "tap LeaderboardsButton", "tap AchievementsButton", "tap RestorePurchasesButton",
            "tap OptionsNoAdsButton", "tap OptionsCreditsButton", "wait 1",
            "tap DevButton", "tap AudioButton", "tap PublisherButton", "pause");

        var save = PlayerSave.Read(host);
        Assert.False((bool)save["Settings.Sfx"]);
        Assert.False((bool)save["Settings.Music"]);
        // Two logins come from the first and third Facebook taps; the middle tap logs out.
        Assert.Equal(2, PlayerSave.Count(output, "FBHelper: logged in"));
        Assert.Contains("FBHelper: logged out", output);
        // 50 is a new save's balance, as the daily bonus cases below also assume. The Facebook
        // reward of 75 is paid once although the player logs in twice.
        Assert.Equal(50 + 75, (int)save["Player.Credits"]);
        Assert.Contains("OpenURL: https://example.com/review", output);
        Assert.Contains("GameCenter: leaderboards: LEADERBOARD_ID_PLACEHOLDER", output);
        Assert.Contains("GameCenter: achievements: Achievements.Addicted", output);
        Assert.Contains("InAppPurchases: restore -> nothing to restore", output);
        Assert.Contains("InAppPurchases: purchase com.example.app.iap.noads -> unpaid", output);
        // An unpaid purchase writes no NoAds key at all, not even false.
        Assert.False(save.ContainsKey("Player.NoAds"));
        Assert.Contains("Dialog opened: CreditsDialog", output);
        // Four links: the review link plus the credits dialog's Dev, Audio and Publisher links.
        Assert.Equal(4, PlayerSave.Count(output, "OpenURL: "));
    }

    [Fact]
    public void DailyBonusComesAfterAWinAndOnlyOnceADay()
    {
        var host = new Host();
        // LevelsVersion is written alongside the level, as in the other hand-made saves.
        host.Save("PlayerData.json", "{\"Player.Level\": 6, \"Player.LevelsVersion\": 3}");
        // The win comes from the GameManager Level Up menu command; tapping the fullscreen message
        // closes MessageDialog, and the daily bonus must follow that close.
        string first = host.Run("wait 1", "tap PlayButton", "wait 3", "menu GameManager Level Up", "wait 4",
            "tap MessageFullscreenTap", "wait 1", "show", "wait 3", "pause");
        // A second launch on the same save, the same day, must not offer the bonus again.
        string second = host.Run("wait 2", "show");
        var menuHost = new Host();
        // A separate host starts in the menu at level 8 to check the dialog's effect there.
        menuHost.Save("PlayerData.json", "{\"Player.Level\": 8, \"Player.LevelsVersion\": 3}");
        string menu = menuHost.Run("wait 2", "tap PlayButton", "wait 2");

        // Level 6 in the menu has none; the win to level 7 brings day 0: 25 credits.
        Assert.True(first.IndexOf("Dialog opened: DailyBonusDialog") > first.IndexOf("Dialog closed: MessageDialog"));
        Assert.Contains("DayLabel \"Today!\"", first);
        var save = PlayerSave.Read(host);
        // 50 to start plus 25 for day 0.
        Assert.Equal(75, (int)save["Player.Credits"]);
        // The saved day moves to 1 once day 0 is claimed.
        Assert.Equal(1, (int)save["Player.DailyBonus.Num"]);
        Assert.DoesNotContain("DailyBonusDialog", second);
        // In the menu the dialog covers the Play button.
        Assert.Contains("PlayButton is under the open dialog DailyBonusDialog", menu);
        // The Play tap is swallowed by the dialog, so no gameplay scene loads.
        Assert.DoesNotContain("Scene loaded: Gameplay", menu);
    }

    [Fact]
    public void BuyingThePigGivesGlassesAndSevenEnergy()
    {
        var host = PlayerSave.Host(3, "\"Player.Credits\": 2600");
        // The first wait lets the pig walk on screen. After buying, a longer wait checks that it
        // stays silent, and a second tap on it must open nothing.
        string output = host.Run("wait 8", "tap Pig", "wait 1", "tap BuyPigButton", "wait 4", "show", "wait 12", "tap Pig", "wait 1", "pause");

        // Only one PigDialog: tapping the bought pig opens no dialog.
        Assert.Equal(1, PlayerSave.Count(output, "Dialog opened: PigDialog"));
        Assert.Contains("Dialog closed: PigDialog (POSITIVE)", output);
        // Carriage returns are stripped so the indented hierarchy matches on any line ending.
        Assert.Contains("  Pig\n    Glasses\n", output.Replace("\r", ""));
        // The pig pops up with a snort as it walks about, and keeps quiet once bought.
        Assert.Contains("Sfx: pig_snort", Shown.After(output, "wait 8")[0]);
        Assert.DoesNotContain("pig_snort", Shown.After(output, "wait 12")[0]);
        var save = PlayerSave.Read(host);
        // 2600 less the price leaves 10, so the pig costs 2590.
        Assert.Equal(10, (int)save["Player.Credits"]);
        Assert.True((bool)save["Player.PigBought"]);
        Assert.Equal(7, (int)save["Player.Energy"]);
    }

    [Fact]
    public void LeaderboardSyncSetsTheRoundInTheMenuAndReloadsTheBoardInGame()
    {
        var host = PlayerSave.Host(8);
        // The first sync in the menu raises the saved level from 8 to 9. The second, during play,
        // raises it to 10 and reloads the board.
        string output = host.Run("menu AppDelegate Simulate GC sync (level + 1)", "tap PlayButton", "wait 3",
            "menu AppDelegate Simulate GC sync (level + 1)", "wait 1", "show", "tap MessageFullscreenTap", "wait 4", "show", "pause");

        Assert.Contains("LevelLabel \"LEVEL 9\"", output);
        Assert.Contains("Text \"SYNCING...\"", output);
        // Two loads: one from the Play tap, one from the reload after the in-game sync.
        Assert.Equal(2, PlayerSave.Count(output, "Scene loaded: Gameplay"));
        Assert.Contains("LevelLabel \"LEVEL 10\"", output);
        var save = PlayerSave.Read(host);
        Assert.Equal(10, (int)save["Player.Level"]);
        // Reaching level 10 by sync also sets the shuffle booster tutorial flag.
        Assert.True((bool)save["Tutorial.Booster.Shuffle"]);
    }

    [Fact]
    public void ANativeScoreAheadOfALostSaveSetsTheRoundAtLaunch()
    {
        var host = PlayerSave.Host(30);
        // The first launch at level 30 reports a leaderboard score of 30.
        host.Run("pause");
        // The save is overwritten with level 8 while the leaderboard still holds 30.
        host.Save("PlayerData.json", PlayerSave.At(8));
        string behind = host.Run("pause");
        // A third launch finds save and score equal, so it only reports and does not sync.
        string even = host.Run("pause");

        Assert.Contains("leaderboard LEADERBOARD_ID_PLACEHOLDER synced to 30", behind);
        var save = PlayerSave.Read(host);
        Assert.Equal(30, (int)save["Player.Level"]);
        // The level jump also sets the ice tutorial flag.
        Assert.True((bool)save["Tutorial.Ice"]);
        Assert.Contains("leaderboard LEADERBOARD_ID_PLACEHOLDER score 30 reported", even);
        Assert.DoesNotContain("synced", even);
    }

    [Fact]
    public void EditorCommandsRunInTheMenuAndInGame()
    {
        var host = PlayerSave.Host(19);
        // Every editor menu command is run in the menu or in game, with a show after each group so
        // its effect can be checked.
        string output = host.Run("menu Background Switch to SKY view", "wait 1", "show",
            "menu Background Switch to CAVE view", "menu Background Switch colors to DESERT", "menu Sky Fill Stars from childs",
            "menu MainMenu -1 Energy", "menu MainMenu Empty Energy", "wait 1", "show",
            "tap PlayButton", "wait 1", "tap EnergyVideoButton", "wait 4",
            "menu GameManager Get credits", "menu GameManager Refill bosters", "menu GameManager Whoosh! And one move left!",
            "menu GameManager End sale and prepare for new", "wait 3", "show", "pause", "resume",
            "menu GameManager Level Up", "wait 1", "show");

        // An unknown command name would print "No menu item".
        Assert.DoesNotContain("No menu item", output);
        Assert.DoesNotContain("Exception", output);
        // Element 0 is the text before the first show, so shows[n] holds the n-th show and what
        // follows it.
        var shows = output.Split("> show");
        Assert.DoesNotContain("CreditsCounter", shows[1]);
        Assert.Contains("EnergyLabel \"0/5\"", shows[2]);
        // "Whoosh!" leaves one move, and refilling boosters sets their maximum to 5.
        Assert.Contains("MovesCounter\n    Label \"1\"", shows[3].Replace("\r", ""));
        Assert.Contains("BoosterMax\n      Label \"5\"", shows[3].Replace("\r", ""));
        Assert.Contains("Silver(Clone)", shows[4]);
        var save = PlayerSave.Read(host);
        Assert.Equal(100, (int)save["Player.Credits"]);
        Assert.Equal(0, (int)save["Player.SessionsToSale"]);
        // Ending the sale zeroes the session count and sets a sale time that is not in the future.
        Assert.True(new DateTime((long)save["Player.SaleTime"]) <= DateTime.UtcNow);
    }
}
