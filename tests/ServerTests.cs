using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServerTests : GameTest
{
    /// <summary>
    /// Steps time by Player.STEP for at most 300 steps, stopping early once done is true. It
    /// returns done's final answer, so a wait that never succeeds fails the assert instead of
    /// hanging.
    /// </summary>
    static bool RunUntil(Func<bool> done)
    {
        for (int i = 0; i < 300 && !done(); i++) Player.RunFor(Player.STEP, true);
        return done();
    }

    [Fact]
    public void ABootWhoseServerSaysBlockShowsTheServersMessageAndSavesIt()
    {
        using (var server = new GameServerStandIn { BlockUser = true, BlockMessage = "Refund abuse" })
        {
            server.PointGameAtMe();
            bool? result = null;
            Player.Boot();
            Player.Frame();
            // The listener is added after the first boot frame, and one more frame runs after the
            // result arrives before the block canvas is checked.
            EventManagerScript.Instance.StartListening("event__serverTransactionFinished", o => result = (bool)o);
            Assert.True(RunUntil(() => result.HasValue));
            Player.Frame();

            // The transaction reports true. The block canvas shows the server's text, and both the
            // block flag and the message are saved.
            Assert.True(result.Value);
            Assert.Contains(Engine.AllObjects(), go => go.GetComponent<BlockUserCanvasScript>() != null && go.GetComponentInChildren<Text>().text == "Refund abuse");
            Assert.True(Saved().blockUser.blockUser);
            Assert.Equal("Refund abuse", Saved().blockUser.blockMessage);
            Assert.Contains("Design ServerInit:True", GameAnalyticsSent);
        }
    }

    [Fact]
    public void AnUnreachableServerEndsWithFalseAndReportsTheFailure()
    {
        bool? result = null;
        Player.Boot();
        Player.Frame();
        EventManagerScript.Instance.StartListening("event__serverTransactionFinished", o => result = (bool)o);
        Assert.True(RunUntil(() => result.HasValue));
        Assert.False(result.Value);
        Assert.Contains("Design ServerInit:False", GameAnalyticsSent);
        Assert.Contains(UnityEngine.Analytics.Analytics.sent, line => line.StartsWith("CustomEvent ServerInit {") && line.Contains("success=False") && !line.Contains("errorStr=,"));
        Assert.False(Game.playerData.blockUser.blockUser);
    }

    [Fact]
    public void TheToBeContinuedEmailIsRefusedWhileMalformedThenSentAndTheMainMenuFollows()
    {
        using (var server = new GameServerStandIn())
        {
            server.PointGameAtMe();
            BootScene1();
            // The form is used only once the boot handshake has succeeded.
            Assert.True(RunUntil(() => GameAnalyticsSent.Contains("Design ServerInit:True")));
            UnityEngine.Object.Instantiate(Resources.Load("ToBeContinuedCanvas"));
            Player.RunFor(0.6f);
            InputField field = FindAny("EmailInputField").GetComponent<InputField>();
            Button send = FindAny("SendButton").GetComponent<Button>();

            // An incomplete address keeps Send disabled, while a full one enables it. Pressing
            // Send shows the spinner at once, before any reply arrives.
            field.text = "player@";
            Assert.False(send.interactable);
            field.text = "player@mail.example";
            Assert.True(send.interactable);
            Press("SendButton");
            Assert.True(FindAny("SpinnerImage").GetComponent<Image>().enabled);
            Assert.True(RunUntil(() => FindAny("SentResultLine").activeSelf));

            Assert.Equal(new[] { "player@mail.example" }, server.ReceivedEmails);
            Assert.Equal(LangScript.getString("TO_BE_CONTINUE__EMAIL_SENT"), TextOf("ResultText"));
            Assert.False(FindAny("TryAgainButton").activeSelf);
            Assert.False(FindAny("EmailLine").activeSelf);
            Assert.Contains("Design ServerSendEmail:True", GameAnalyticsSent);

            // Main Menu removes the popup and clears the popup manager's open flag.
            Press("MainMenuButton");
            Player.RunFor(0.6f);
            Assert.Null(Find<ToBeCountinuedCanvasScript>());
            Assert.False(Game.popupsManager.ToBeContinuesPopupOpen);
        }
    }

    [Fact]
    public void AFailedEmailOffersTryAgain()
    {
        BootScene1();
        // Here the handshake fails, so sending the email fails too and Try Again appears. Pressing
        // it brings back the entry line, with Send enabled for the address still in the field.
        Assert.True(RunUntil(() => GameAnalyticsSent.Contains("Design ServerInit:False")));
        UnityEngine.Object.Instantiate(Resources.Load("ToBeContinuedCanvas"));
        Player.RunFor(0.6f);
        FindAny("EmailInputField").GetComponent<InputField>().text = "player@mail.example";
        Press("SendButton");
        Assert.True(RunUntil(() => FindAny("SentResultLine").activeSelf));
        Assert.Equal(LangScript.getString("TO_BE_CONTINUE__EMAIL_SENT_FAIL"), TextOf("ResultText"));
        Assert.True(FindAny("TryAgainButton").activeSelf);

        Press("TryAgainButton");
        Assert.True(FindAny("EmailLine").activeSelf);
        Assert.True(FindAny("SendButton").GetComponent<Button>().interactable);
    }
}

public class AnalyticsTests : GameTest
{
    [Fact]
    public void AFlowEventIsSentOncePerScreenAndEvent()
    {
        BootScene1();
        // Sending the same flow event twice yields only one line. The saved data then answers
        // false for screen 0, event 7, which shows this name's mark is stored under index 0.
        AnalyticsUtils.Instance.SendGameFlowEventWithCheck("Room", 7);
        AnalyticsUtils.Instance.SendGameFlowEventWithCheck("Room", 7);
        Assert.Single(GameAnalyticsSent, line => line == "Design GameFlow:Room:7:0");
        Assert.False(Saved().MarkFlowWithCheck(0, 7));
    }

    [Fact]
    public void APurchaseReceiptsPayloadReachesTheBusinessEventAndABadOneIsSkipped()
    {
        Game.Initialize();
        // The 1.99 USD price becomes 199 in the business event, and the receipt's inner Payload
        // string reaches it still quoted. A receipt that is not JSON sends no business event at
        // all.
        AnalyticsUtils.Instance.SendUserPurchaceEvent("USD", 1.99m, "Consumable", "happy_bundle_2", "{\"Store\":\"GooglePlay\",\"Payload\":\"{\\\"orderId\\\":\\\"7\\\"}\"}");
        AnalyticsUtils.Instance.SendUserPurchaceEvent("USD", 1.99m, "Consumable", "happy_bundle_2", "not json");
        Assert.Equal(new[] { "Business USD 199 Consumable happy_bundle_2  \"{\\\"orderId\\\":\\\"7\\\"}\"" }, GameAnalyticsSent.FindAll(line => line.StartsWith("Business")));
    }

    [Fact]
    public void EachEventReachesTheAnalyticsStandIns()
    {
        Game.Initialize();
        // Initialize first sends SetCustomId with the device identifier. Each later call adds one
        // GameAnalytics line in call order, and Unity Analytics gets eight entries in total. Only
        // the screen event reaches Google Analytics.
        AnalyticsUtils.Instance.Initialize();
        AnalyticsUtils.Instance.SendScreenEvent("Menu");
        AnalyticsUtils.Instance.SendButtonClicked("Menu", AnalyticsUtils.BUTTON__PLAY);
        AnalyticsUtils.Instance.SendRiddleGameProgress("7", "2", true);
        AnalyticsUtils.Instance.SendBossGameStat(1, 2, false);
        AnalyticsUtils.Instance.SendLightsGameLevelStart(3);
        AnalyticsUtils.Instance.SendLightsGameLevelSuccess(3);
        AnalyticsUtils.Instance.SendScreenClicks("Menu", 4);
        Assert.Equal(new[] { "SetCustomId " + SystemInfo.deviceUniqueIdentifier, "Design ScreenStart:Menu", "Design ButtonClick:Menu:play = 1", "Design RiddleGameProgress:7:2:True = 1",
            "Design BossGameStat:1:2:False = 1", "Design LightsGameLevelStart:3 = 1", "Design LightsGameLevelSuccess:3 = 1", "Design ScreenClicks:Menu = 4" }, GameAnalyticsSent);
        Assert.Equal(8, UnityEngine.Analytics.Analytics.sent.Count);
        Assert.Equal(new[] { "Menu" }, GoogleAnalyticsV4.instance.screens);
    }
}
