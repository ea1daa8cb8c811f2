namespace Tests;

public class StartTests
{
    [Fact]
    public void LaunchLoadsTheMainMenuWithVersionMusicAndServices()
    {
        string output = new Host().Run("show");

        Assert.Contains("InAppPurchases: started with 12 products", output);
        Assert.Contains("Scene loaded: MainMenu", output);
        Assert.Contains("Music: ", output);
        Assert.Contains("PlayButton", output);
        Assert.Contains("Version \"v 1.0\"", output);
        Assert.DoesNotContain("Exception", output);
    }
}
