/*
 * Drives the hint-bundle popup and the part-two purchase popup through the test player. Each class
 * has an Open helper that starts the game at a set point, sets test store prices and brings up the
 * popup. A purchase is unpaid unless ApproveNextPurchaseForTest is called before the buy press.
 * The tests therefore pair failure paths, where nothing is credited and the popup closes or
 * returns to the main menu, with approved paths, where hints are credited or part two opens and
 * the saved data changes.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class HintsBuyPopupTests : GameTest
{
    /// <summary>
    /// Sets ABNumber and zeroes bHintCount after StartAt, so the popup reads this AB set and the
    /// credited counts can be checked against zero.
    /// </summary>
    HintsBuyCanvasScript Open(int abNumber)
    {
        StartAt(3);
        UnityPurchasing.SetPriceForTest("happy_bundle_3a", "$4.99");
        Game.playerData.general.ABNumber = abNumber;
        Game.playerData.payment.bHintCount = 0;
        Press("BHintImage");
        Player.RunFor(0.6f);
        return Find<HintsBuyCanvasScript>();
    }

    [Fact]
    public void PricesAndBundleContentsFollowThePlayersABSet()
    {
        HintsBuyCanvasScript popup = Open(2);
        Assert.Equal("$4.99", TextOf("Package3BuyText"));
        // Only happy_bundle_3a was given a price, so the first package's buy text stays empty.
        Assert.Equal(string.Empty, TextOf("Package1BuyText"));
        // For AB set 2 these are the shown contents of packages 3 and 5. The help picture stays
        // hidden at step one.
        Assert.Equal("x20", TextOf("Package3Text1"));
        Assert.Equal("50x", TextOf("Package3Text2"));
        Assert.Equal("100x", TextOf("Package5Text1"));
        Assert.False(FindAny("HintsBuyHelpPicImage").activeSelf);
        Assert.Equal(LangScript.getString("PAUSE_MENU__BUY_B_HINT_EXPLAIN"), TextOf("HitsBuyStep1HelpText"));
    }

    [Fact]
    public void AnUnpaidPurchaseShowsTheFailurePanelAndCreditsNothing()
    {
        Open(1);
        Press("BuyHintsPackageButton");
        // No purchase was approved, so pressing a package shows the failure panel instead of step
        // two.
        Press("Package2Button");
        Assert.True(FindAny("HitsActionFailed").activeSelf);
        Assert.False(FindAny("HitsBuyStep2").activeSelf);
        Assert.Equal(LangScript.getString("PAUSE_MENU__BUY_FAILED_TEXT"), Assert.Single(FindAny("HitsActionFailed").GetComponentsInChildren<Text>()).text);
        Assert.Equal(0, Game.playerData.payment.bHintCount);
        Press("HintsBuyCloseButton");
        Player.RunFor(0.6f);
        Assert.Null(Find<HintsBuyCanvasScript>());
    }

    [Fact]
    public void AnApprovedPurchaseCreditsThatBundlesHintsAndCloses()
    {
        Open(1);
        Press("BuyHintsPackageButton");
        // Approval must be set before the press, because it applies to the next purchase only.
        UnityPurchasing.ApproveNextPurchaseForTest();
        Press("Package3Button");
        Player.RunFor(0.6f);

        Assert.Null(Find<HintsBuyCanvasScript>());
        PlayerDataVO saved = Saved();
        // In AB set 1, package 3 credits 20 B hints and 10 picture hints. Both counts are saved,
        // and BHintText shows the new total.
        Assert.Equal(20, saved.payment.bHintCount);
        Assert.Equal(10, saved.payment.picHintCount);
        Assert.Equal("20", TextOf("BHintText"));
        Assert.Contains(GameAnalyticsSent, line => line.StartsWith("Business  0 Consumable happy_bundle_3  \"{\\\"orderId\\\""));
    }
}

public class PartTwoPopupTests : GameTest
{
    BuyMoreContentCanvasScript Open()
    {
        StartAt(10);
        Game.playerData.general.ABNumber = 3;
        UnityPurchasing.SetPriceForTest(Constants.IAP_GAME_PART_2, "$2.99");
        Object.Instantiate(Resources.Load("BuyMoreContentCanvas"));
        // Waits one callback time past the opening delay before checking the price and the slide
        // image.
        Player.RunFor(0.6f + Animator.CALLBACK_TIME);
        BuyMoreContentCanvasScript popup = Find<BuyMoreContentCanvasScript>();
        Assert.Equal("$2.99", TextOf("BuYButtonText"));
        Assert.True(FindAny("PicImage").GetComponent<Image>().enabled);
        return popup;
    }

    [Fact]
    public void SlidesTurnByThemselvesAndWrapAroundAfterTheTenth()
    {
        BuyMoreContentCanvasScript popup = Open();
        Image slide = FindAny("PicImage").GetComponent<Image>();
        Assert.Same(Resources.Load<Sprite>("pic1"), slide.sprite);
        // Starting from pic1, nine slide changes reach pic10 by 9.5 callback times. One more
        // change wraps back to pic1 while layer 1 keeps blinking.
        Player.RunFor(Animator.CALLBACK_TIME * 9.5f);
        Assert.Same(Resources.Load<Sprite>("pic10"), slide.sprite);
        Player.RunFor(Animator.CALLBACK_TIME);
        Assert.Same(Resources.Load<Sprite>("pic1"), slide.sprite);
        Assert.True(IsPlaying(popup.GetComponent<Animator>(), 1, "BuyMoreContentCanvasBlinkAnimation"));
    }

    [Fact]
    public void AnUnpaidPurchaseGoesBackToTheMainMenu()
    {
        Open();
        Press("BuyButton");
        // Two extra seconds cover the close and return, after which screen 0 is current and
        // part2Open stays false.
        Player.RunFor(Animator.CALLBACK_TIME + 2);
        Assert.Null(Find<BuyMoreContentCanvasScript>());
        Assert.False(Saved().payment.part2Open);
        Assert.Equal(0, ScreensManager.Instance.currentScreen);
    }

    [Fact]
    public void AnApprovedPurchaseOpensPartTwo()
    {
        Open();
        bool opened = false;
        // The listener is registered before the press, so the event raised by the approved
        // purchase is caught.
        EventManagerScript.Instance.StartListening("event__ucPart2P", o => opened = true);
        UnityPurchasing.ApproveNextPurchaseForTest();
        Press("BuyButton");
        Player.RunFor(Animator.CALLBACK_TIME + 0.1f);
        Assert.True(opened);
        Assert.True(Saved().payment.part2Open);
        Assert.Null(Find<BuyMoreContentCanvasScript>());
    }

    [Fact]
    public void TheMainMenuButtonLeavesThePopup()
    {
        Open();
        // Leaving by this button also ends on screen 0, with no purchase involved.
        Press("GoToMainMenuButton");
        Player.RunFor(Animator.CALLBACK_TIME + 2);
        Assert.Equal(0, ScreensManager.Instance.currentScreen);
    }
}
