using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using UnityEngine;
using Xunit;

/// <summary>
/// The screen framework, the string table and the display formatting, through the game's own
/// classes on the engine stand-in.
/// </summary>
[Collection("Engine")]
public class FrameworkTests
{
    [Fact]
    public void DisplayUI_BuildsTheScreenOnTheNextFrame_AndRemoveUIRemovesIt()
    {
        DisplayUtils.PopupAlertActive = false;
        iPushAlert.ShowAlert("Message sent");
        // The manager's id counter, read right after ShowAlert, is taken as the new alert's id.
        int id = iManager._gmID;
        Assert.Null(iManager.GetUIById(id));

        // Only the next frame builds the screen, so until then the id finds nothing.
        Engine.RunFrame();

        var alert = iManager.GetUIById(id) as iPushAlert;
        Assert.NotNull(alert);
        Assert.Equal(id, alert._mID);
        Assert.Equal("Message sent", alert._Message.text);
        Assert.Equal(-8.5f, alert.transform.localPosition.z);
        // No modal can be displayed while the alert is shown, and removing it lifts that block
        // again.
        Assert.False(DisplayUtils.CanDisplayModal());

        Assert.True(iManager.RemoveUI(id));
        Engine.RunFrame();

        Assert.Null(iManager.GetUIById(id));
        // Removing the same id a second time returns false.
        Assert.False(iManager.RemoveUI(id));
        Assert.True(DisplayUtils.CanDisplayModal());
    }

    [Fact]
    public void GetString_GivesTheServersStringForAnId_AndEmptyForAnUnknownId()
    {
        var data = new LanguageData {
            LanguageId = Localization.CurrentLanguage,
            Strings = new List<TranslatedStringModel> { new TranslatedStringModel { Id = 77001, Text = "Wave {0} begins" } }
        };
        // The string table arrives as a serialized server operation, the way the server sends it.
        Localization.SendLanguageDataServerOp(new ServerOperationItemModel { data = OpSerializer<LanguageData>.Serialize(data) });

        Assert.True(Localization.DefaultLanguageLoaded);
        Assert.Equal("Wave 3 begins", Localization.GetString(77001, 3));
        Assert.Equal(string.Empty, Localization.GetString(77002));
    }

    /// <summary>
    /// 65 s pads the seconds to "1:05", 3725 s is 1 h 2 min 5 s and so shows hours as "1:02:05",
    /// and a negative count clamps to "0:00".
    /// </summary>
    [Theory]
    [InlineData(45, "0:45")]
    [InlineData(65, "1:05")]
    [InlineData(3725, "1:02:05")]
    [InlineData(-10, "0:00")]
    public void TrainingAndCraftingTimes_ShowMinutesAndSeconds_AndHoursFromAnHourOn(int seconds, string expected)
    {
        Assert.Equal(expected, DisplayUtils.ConvertSecondsToTimeString(seconds));
    }
}
