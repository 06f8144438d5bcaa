/*
 * Checks the player save and the helpers it rests on. The tests cover a round trip of settings
 * through GameManager, the encrypted file on disk, the fallback to defaults on bad input, the
 * once-only flow marks, the XML value setters, localized text replacement, and how the event
 * manager handles listeners that change during dispatch. Tests that use storage restart with
 * Player.Reset(DataPath), so the second Game.Initialize reads the file the first one wrote.
 */
using System.IO;
using System.Xml;
using UnityEngine;
using Xunit;

public class SaveTests : GameTest
{
    [Fact]
    public void ProgressSavedByGameManagerComesBackAfterARestart()
    {
        Game.Initialize();
        PlayerDataVO data = Game.playerData;
        // Every value is set to a non-default, so any field that failed to load would show. The
        // block message holds angle brackets that must survive the XML save.
        data.general.lastScreenPlayed = 11;
        data.general.totalGameTimePlayed = 123.45f;
        data.general.mSoundsEnabled = false;
        data.general.musicEnabled = false;
        data.payment.bHintCount = 7;
        data.payment.part2Open = true;
        data.rateUs.doNotShowAgain = true;
        data.blockUser.blockUser = true;
        data.blockUser.blockMessage = "go away <now>";
        // Marking screen 2, event 5 succeeds now, and that mark must still be set after the
        // restart.
        Assert.True(data.MarkFlowWithCheck(2, 5));
        Game.SaveData();

        Player.Reset(DataPath);
        Game.Initialize();
        PlayerDataVO loaded = Game.playerData;

        // A new object proves the values came back from storage and not from the old instance.
        Assert.NotSame(data, loaded);
        Assert.Equal(11, loaded.general.lastScreenPlayed);
        Assert.Equal(123.45f, loaded.general.totalGameTimePlayed);
        Assert.False(loaded.general.mSoundsEnabled);
        Assert.False(loaded.general.musicEnabled);
        // The test never sets ABNumber, so whatever value was generated must come back unchanged.
        Assert.Equal(data.general.ABNumber, loaded.general.ABNumber);
        Assert.Equal(7, loaded.payment.bHintCount);
        Assert.True(loaded.payment.part2Open);
        Assert.True(loaded.rateUs.doNotShowAgain);
        Assert.True(loaded.blockUser.blockUser);
        Assert.Equal("go away <now>", loaded.blockUser.blockMessage);
        // The flow marks load as a 3000-entry array. After the reload, screen 2 event 5 answers
        // false because it is already set, while its neighbour, event 6, is still free.
        Assert.Equal(3000, loaded.general.firstTimeFlowEncounterMark.Length);
        Assert.False(loaded.MarkFlowWithCheck(2, 5));
        Assert.True(loaded.MarkFlowWithCheck(2, 6));
    }

    [Fact]
    public void TheSaveFileIsEncrypted()
    {
        Game.Initialize();
        Game.SaveData();
        string file = File.ReadAllText(Path.Combine(DataPath, AppConfigurationScript.LocalStorageFileName));
        // The text on disk does not contain the field names in plain form. Decrypting it with
        // AppConfigurationScript.SCREEN_SIZE_MAX as the key reveals them.
        Assert.DoesNotContain("lastScreenPlayed", file);
        Assert.Contains("lastScreenPlayed", SimpleAES.DecryptStringAES(file, AppConfigurationScript.SCREEN_SIZE_MAX));
    }

    [Theory]
    [InlineData("not base64 at all")]
    [InlineData("foreign")]
    public void ADamagedOrForeignSaveLeavesTheDefaults(string save)
    {
        // The foreign case is well-formed ciphertext made with a different key, so it cannot be
        // read with the key the game uses.
        if (save == "foreign") save = SimpleAES.EncryptStringAES("<root><general><lastScreenPlayed>9</lastScreenPlayed></general></root>", "another secret");
        var data = new PlayerDataVO();
        // Neither input throws, and both leave the constructor defaults in place: screen 0, one
        // bHint and the first-time flag set.
        data.LoadFromString(save);
        Assert.Equal(0, data.general.lastScreenPlayed);
        Assert.Equal(1, data.payment.bHintCount);
        Assert.True(data.general.isFirstTime);
    }

    [Fact]
    public void FlowMarksAnswerOncePerScreenAndEventAndRefuseOutOfRange()
    {
        Game.Initialize();
        PlayerDataVO data = Game.playerData;
        // The first mark for a screen and event answers true and a repeat answers false; the same
        // event on another screen is tracked separately. Event 40 and screen 75 are both refused,
        // and the out-of-range event also sends an error report line.
        Assert.True(data.MarkFlowWithCheck(3, 10));
        Assert.False(data.MarkFlowWithCheck(3, 10));
        Assert.True(data.MarkFlowWithCheck(4, 10));
        Assert.False(data.MarkFlowWithCheck(3, 40));
        Assert.False(data.MarkFlowWithCheck(75, 1));
        Assert.Contains(GameAnalyticsSent, line => line.StartsWith("Design ErrorReport:eventId 40 for screen 3 is not legal"));
    }

    [Fact]
    public void XmlSettersGiveTheDefaultForAMissingOrUnreadableNode()
    {
        var doc = new XmlDocument();
        doc.LoadXml("<r><b>True</b><i>x</i><f>2.5</f></r>");
        // A node whose text cannot be parsed, such as x for an int, or one that is absent because
        // the indexer gives null, yields the given default.
        GeneralUtilsScript.setBoolValue(doc["r"]["b"], out bool b, false);
        GeneralUtilsScript.setIntlValue(doc["r"]["i"], out int i, 4);
        GeneralUtilsScript.setIntlValue(doc["r"]["missing"], out int missing, 6);
        GeneralUtilsScript.setFloatValue(doc["r"]["f"], out float f, 0);
        Assert.True(b);
        Assert.Equal(4, i);
        Assert.Equal(6, missing);
        Assert.Equal(2.5f, f);
        // Packing a bool array into a string and back gives the same values in the same order.
        bool[] marks = { true, false, false, true };
        Assert.Equal(marks, GeneralUtilsScript.stringIntoBoolArray(GeneralUtilsScript.boolArrayIntoString(marks)));
    }

    [Fact]
    public void ReplaceLocalizedTextSetsTheActiveTextAndSkipsAMissingOne()
    {
        GameObject label = Obj("Label", null, typeof(UnityEngine.UI.Text));
        // A name with no matching object is skipped without error, while the existing label
        // receives its text.
        GeneralUtilsScript.ReplaceLocalizedText("Label", "hello");
        GeneralUtilsScript.ReplaceLocalizedText("NoSuchLabel", "lost");
        Assert.Equal("hello", label.GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void HandlersMayStopOrStartListeningWhileAnEventFires()
    {
        var calls = new System.Collections.Generic.List<string>();
        // While event e is being dispatched, first unsubscribes itself and subscribes late.
        System.Action<object> first = null, late = o => calls.Add("late");
        first = o =>
        {
            calls.Add("first " + o);
            EventManagerScript.Instance.StopListening("e", first);
            EventManagerScript.Instance.StartListening("e", late);
        };
        EventManagerScript.Instance.StartListening("e", first);
        EventManagerScript.Instance.StartListening("e", o => calls.Add("second " + o));

        EventManagerScript.Instance.TriggerEvent("e", 1);
        EventManagerScript.Instance.TriggerEvent("e", 2);
        EventManagerScript.Instance.TriggerEvent("nobody listens", 3);

        // On the first trigger both original handlers still run and late does not. On the second
        // trigger only second and late run, with late after second. A trigger with no listeners
        // adds nothing.
        Assert.Equal(new[] { "first 1", "second 1", "second 2", "late" }, calls);
    }
}
