/*
 * Tests cover the flying saucer payouts and gold bonus, bundle offers after wins, and the HTTP
 * report of a payment. The first two tests script a Host and read its log and save.
 * PaymentReportTests runs the game in this process through InGame and receives the game's request
 * with a local HttpListener. The WEB_REQUEST_HOST variable points the game at that listener and
 * must be cleared afterwards because the process is shared.
 */
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Hive.InAppPurchases;

namespace Tests;

public class OfferTests
{
    [Fact]
    public void SaucerTapsPayTripleWithThePigAndTierFiveOpensGoldBonus()
    {
        // The pig is already bought, so saucer earnings are tripled.
        var host = PlayerSave.Host(6, "\"Player.PigBought\": true, \"Player.Credits\": 100");
        string output = host.Run("tap PlayButton", "wait 3", "menu GameManager Create UFO", "wait 2",
            "tap Ufo(Clone)", "tap Ufo(Clone)", "tap Ufo(Clone)", "wait 3", "tap Ufo(Clone)", "tap GoldBonusPlayVideoButton", "wait 4", "pause");

        // Level 6 always brings tier 5: three taps of 1 coin, tripled, then the video bonus (tripled too).
        Assert.Contains("UfoShown:Level5", output);
        // Three taps each pay 1 coin, tripled to 3, which gives three log lines.
        Assert.Equal(3, PlayerSave.Count(output, "CreditzEarned:UFO 3"));
        Assert.Equal(1, PlayerSave.Count(output, "Dialog opened: GoldBonusDialog"));
        // The fourth tap lands under the open GoldBonusDialog and pays nothing.
        Assert.Contains("Ufo(Clone) is under the open dialog GoldBonusDialog", output);
        // The video reward is read from the log rather than fixed.
        int video = int.Parse(Regex.Match(output, @"CreditzEarned:RewardedVideo (\d+)").Groups[1].Value);
        // It must be a multiple of 3 because the pig triples it as well.
        Assert.Equal(0, video % 3);
        // 100 to start, plus 3 taps × 3, plus the video reward.
        Assert.Equal(100 + 9 + video, (int)PlayerSave.Read(host)["Player.Credits"]);
    }

    [Fact]
    public void FirstOfferAfterAWinFromLevel30ShowsBundleAndSaleTimerAndStaysUnpaid()
    {
        var host = PlayerSave.Host(30, "\"Player.PigWasOpened\": true");
        // After the win the bundle is bought unpaid and closed. The player then goes to the menu
        // and opens the sale timer, which shows the bundle again.
        string output = host.Run("tap PlayButton", "wait 3", "menu GameManager Level Up", "wait 4",
            "tap MessageFullscreenTap", "wait 3", "show", "tap BundleBuyButton", "wait 1", "tap BundleCloseButton", "wait 2",
            "tap MenuButton", "wait 1", "show", "tap OptionsSaleTimer", "wait 1", "pause");

        Assert.Contains("DealPercents \"- 25%\"", output);
        Assert.Contains("InAppPurchases: purchase com.example.app.iap.superbundle -> unpaid", output);
        // The timer reads 00:59:5x, under ten seconds into an hour-long sale.
        Assert.Matches("OptionsSaleTimer\r?\n    Label \"00:59:5", output);
        // Two dialogs: one after the win and one from the sale timer in the options.
        Assert.Equal(2, PlayerSave.Count(output, "Dialog opened: BundleDialog"));
        var save = PlayerSave.Read(host);
        Assert.Equal(0, (int)save["Player.ActiveBundle"]);
        Assert.False((bool)save["Player.LastBundleWasBought"]);
        // The unpaid purchase wrote no credits key.
        Assert.False(save.ContainsKey("Player.Credits"));
        Assert.Equal(10, (int)save["Player.SessionsToSale"]);
    }

    /// <summary>Wins in a row, each followed by the bundle shown (if any), then the sale ended when asked.</summary>
    static string[] Wins(params bool[] endSale) =>
        new[] { "tap PlayButton", "wait 3" }.Concat(endSale.SelectMany(end => new[]
        {
            "menu GameManager Level Up", "wait 3", "tap MessageFullscreenTap", "wait 3",
            "tap BundleCloseButton", "tap MegaBundleCloseButton", "wait 2",
            end ? "menu GameManager End sale and prepare for new" : "wait 0"
        })).ToArray();

    /// <summary>
    /// Lists each "OfferShown:" text in log order; Trim removes a trailing carriage return.
    /// </summary>
    static string[] Offers(string output) =>
        Regex.Matches(output, @"OfferShown:(.*)").Select(m => m.Groups[1].Value.Trim()).ToArray();

    [Fact]
    public void BundleOffersFollowTheirOrderAndWaitForTheSaleToEnd()
    {
        // The player has no pig, and the last bundle (index 1) was bought.
        var noPig = PlayerSave.Host(31,
            "\"Player.PigWasOpened\": true, \"Player.ActiveBundle\": 1, \"Player.LastSuperBundle\": 1, \"Player.LastBundleWasBought\": true");
        // Six wins; the sale is ended after each win except the fifth.
        string output = noPig.Run(Wins(true, true, true, true, false, true));
        // The sixth win comes while the sale started at the fifth is still running, so six wins
        // give five offers.
        Assert.Equal(new[] { "Mega Bundle (-40%)", "Super Bundle (-45%)", "Super Bundle (-60%)", "Mega Bundle (-60%)", "Super Bundle (-60%)" },
            Offers(output));
        Assert.Contains("Dialog opened: MegaBundleDialog", output);

        var pig = PlayerSave.Host(31,
            "\"Player.PigBought\": true, \"Player.ActiveBundle\": 2, \"Player.LastSuperBundle\": 2, \"Player.LastBundleWasBought\": true");
        Assert.Equal(new[] { "Super Bundle (-45%)", "Super Bundle (-60%)", "Super Bundle (-60%)" }, Offers(pig.Run(Wins(true, true, true))));
    }
}

/// <summary>
/// Joins the collection that runs tests one at a time, since the engine's static state is shared.
/// </summary>
[Collection("InProcess")]
public class PaymentReportTests
{
    [Fact]
    public async Task PaymentReportPostsTheFormAndLogsTheAnswerButRefusesAProductWithoutStoreData()
    {
        using var game = new InGame();
        // Binding port 0 makes the system pick a free port; the listener is then stopped so
        // HttpListener can take that port.
        var port = new TcpListener(IPAddress.Loopback, 0);
        port.Start();
        int number = ((IPEndPoint)port.LocalEndpoint).Port;
        port.Stop();
        using var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{number}/");
        listener.Start();
        // Sends the game's web requests to the local listener instead of its usual host.
        Environment.SetEnvironmentVariable("WEB_REQUEST_HOST", $"http://127.0.0.1:{number}");
        try
        {
            game.Launch();
            // Starts waiting for a request before the game is told to send one.
            var request = listener.GetContextAsync();
#pragma warning disable CS0618 // the game's own test entry: the stand-in's products carry no store data
            UserPayments.Test_SendPaymentData();
#pragma warning restore CS0618
            // The 10-second limit turns a request that never comes into a failed test instead of a
            // hang.
            var context = await request.WaitAsync(TimeSpan.FromSeconds(10));
            string form = new StreamReader(context.Request.InputStream).ReadToEnd();
            using (var writer = new StreamWriter(context.Response.OutputStream))
                writer.Write("stored 1");
            // Closing the response completes the game's request, and the game then logs the
            // answer.
            context.Response.Close();
            // The engine is pumped in 0.02-second steps, up to 300 times, until the answer shows
            // in the log.
            for (int i = 0; i < 300 && !game.Log.Contains("UserPayments ["); i++)
            {
                Thread.Sleep(10);
                game.Run(0.02f);
            }

            Assert.Equal("/api/FbUserPayments", context.Request.Url.AbsolutePath);
            Assert.Equal("POST", context.Request.HttpMethod);
            Assert.Equal("fbid=id123&appname=PRODUCT_NAME_PLACEHOLDER&amount=0.99&currency=usd&debug=True", form);
            Assert.Contains("UserPayments [HTTP RC:200] Payment data submitted  ; Data: stored 1", game.Log);

            // NoAds has no store data, so the game logs a warning and sends nothing.
            UserPayments.SendPaymentData(InAppProducts.NoAds, "receipt", "signature");
            game.Run(0.5f);
            Assert.Contains("Warning: Product with id 'com.example.app.iap.noads' has no data", game.Log);
            // Still one answer: the second call made no request.
            Assert.Equal(1, PlayerSave.Count(game.Log, "UserPayments ["));
        }
        finally
        {
            // Cleared in finally so later in-process tests use the usual host even after a
            // failure.
            Environment.SetEnvironmentVariable("WEB_REQUEST_HOST", null);
        }
    }
}
