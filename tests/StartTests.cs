/*
 * Boots the game through a test player and checks what a first start and a repeated start leave
 * behind: the chosen language, the saved player data, the blocking canvas, and the design events
 * recorded as sent to analytics. Each test advances simulated time with Player.RunFor before
 * asserting, so start-up work has run by then.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void KickStartBootsToTheInstallerBlock()
    {
        Player.Boot();
        Obj("SettingsCanvas", null);
        Player.RunFor(0.5f);

        Assert.Equal("English", LangScript.getLanguage());
        Assert.NotNull(Game.playerData);
        // Read from the saved data rather than Game.playerData, so the first start must already
        // have stored the flag as false.
        Assert.False(Saved().general.isFirstTime);
        BlockUserCanvasScript block = Find<BlockUserCanvasScript>();
        Assert.Equal(LangScript.getString("USER_BLOCKED_MESSAGE"), block.GetComponentInChildren<UnityEngine.UI.Text>().text);
        Assert.Null(GameObject.Find("SettingsCanvas"));
        Assert.Null(Find<PricavyPolicyScript>());
        Assert.Contains("Design AndroidStonlen:", GameAnalyticsSent);
        Assert.Contains("Design ABUser:" + Game.playerData.general.ABNumber, GameAnalyticsSent);
    }

    [Fact]
    public void SecondStartSendsNoFirstRunEvents()
    {
        Player.Boot();
        Player.RunFor(0.2f);
        // After this reset, the second boot must send none of the three first-run design events
        // and must still show the block canvas.
        Player.Reset(DataPath);
        Player.Boot();
        Player.RunFor(0.2f);

        Assert.DoesNotContain(GameAnalyticsSent, line => line.StartsWith("Design ABUser") || line.StartsWith("Design DeviceLanguage") || line.StartsWith("Design AndroidStonlen"));
        Assert.NotNull(Find<BlockUserCanvasScript>());
    }

    [Theory]
    [InlineData(SystemLanguage.ChineseSimplified, "Chinese")]
    [InlineData(SystemLanguage.French, "French")]
    public void SystemLanguageMapsAndUnknownOnesFallBackToEnglish(SystemLanguage system, string asked)
    {
        // Both cases end in English: ChineseSimplified asks for "Chinese" and French asks for
        // "French", the log reports that language as missing, and getLanguage falls back.
        Application.systemLanguage = system;
        Player.Boot();
        string log = CaptureLog(() => Player.RunFor(0.1f));

        Assert.Contains("The specified language does not exist: " + asked + ",", log);
        Assert.Equal("English", LangScript.getLanguage());
        Assert.Contains("Design DeviceLanguage:" + system, GameAnalyticsSent);
        Assert.NotEqual(string.Empty, LangScript.getString("OPEN_SCREEN__PLAY"));
    }
}
