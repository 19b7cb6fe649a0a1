/*
 * Round-trips build info through the XML format and saved scores through the binary format of
 * Serializer, and checks that wrong format, wrong type or null input reads as null. It also checks
 * how PluginManagerUtil turns remote config strings into ints, int arrays, bools and floats,
 * falling back to the caller's default when a value is missing or unreadable.
 */
using System;
using System.Collections.Generic;
using BuildVersionInfo;
using IAP;
using ParkingGame.Scoring;
using UnityEngine;
using Xunit;

/// <summary>The game's jobs that run through the outside serializer and the platform plugin's remote config.</summary>
public class SerializerAndRemoteConfigTests : FreshGame
{
    [Fact]
    public void BuildInfoSurvivesTheXmlFormat()
    {
        var info = new BuildInfoDefinition(BuildInfoType.DEVELOPMENT, new DateTime(2026, 12, 13, 8, 30, 0), 7, "2.3");

        BuildInfoDefinition copy = Serializer.DeserializeXML<BuildInfoDefinition>(Serializer.SerializeXML(info));

        // The date is compared on its own as well as through the text form.
        Assert.Equal(info.BuildDate, copy.BuildDate);
        Assert.Equal(info.ToString(), copy.ToString());
        Assert.StartsWith("DEVELOPMENT BUILD, version 2.3, build 7, ", copy.ToString());
    }

    [Fact]
    public void SavedScoresSurviveTheBinaryFormatAndUnreadableBytesGiveNull()
    {
        // The second mode has an empty dictionary, so an empty entry must also survive.
        var scores = new ScoresData { ModeScores = new List<Dictionary<VehicleType, LevelScoreData>>
        {
            new Dictionary<VehicleType, LevelScoreData> { { VehicleType.Vehicle7, new LevelScoreData { LevelState = LevelState.Unlocked, ScoreBest = 4000, StarCount = 3, TimeBest = 21.5f } } },
            new Dictionary<VehicleType, LevelScoreData>()
        } };

        byte[] bytes = Serializer.Serialize(scores);
        ScoresData copy = Serializer.Deserialize<ScoresData>(bytes);

        LevelScoreData best = copy.ModeScores[0][VehicleType.Vehicle7];
        Assert.Equal(new object[] { LevelState.Unlocked, 4000, 3, 21.5f }, new object[] { best.LevelState, best.ScoreBest, best.StarCount, best.TimeBest });
        Assert.Empty(copy.ModeScores[1]);
        // Each format reads only what it wrote; a wrong type or no data also ends in null.
        Assert.Null(Serializer.DeserializeXML<ScoresData>(bytes));
        Assert.Null(Serializer.Deserialize<ShopData>(Serializer.SerializeXML(new ShopData())));
        Assert.Null(Serializer.Deserialize<ShopData>(bytes));
        Assert.Null(Serializer.Deserialize<ShopData>(null));
    }

    [Fact]
    public void RemoteParametersAreReadTypedWithTheCodesDefaults()
    {
        // " 3; 7;;x;12 " reads as 3, 7, 12: spaces are trimmed and empty or non-numeric items
        // dropped.
        PluginManager.SetRemoteParameter("SUCCESS_LEVELS_RATE_POPUP", " 3; 7;;x;12 ");
        PluginManager.SetRemoteParameter(RemoteParamName.END_GAME_AD_INTERVAL.ToString(), "5");
        PluginManager.SetRemoteParameter(RemoteParamName.CRASH_AD_POPUP_INTERVAL.ToString(), "five");
        PluginManager.SetRemoteParameter(RemoteParamName.DISPLAY_BUILD_INFO.ToString(), "TRUE");
        PluginManager.SetRemoteParameter(RemoteParamName.ENABLE_TIME_REWIND.ToString(), "1");
        PluginManager.SetRemoteParameter(RemoteParamName.MORE_TIME_IAP_INCREASE.ToString(), "0.25");

        Assert.Equal(new[] { 3, 7, 12 }, PluginManagerUtil.GetRemoteParamIntArray("SUCCESS_LEVELS_RATE_POPUP"));
        // A parameter never set gives null, not an empty array.
        Assert.Null(PluginManagerUtil.GetRemoteParamIntArray("SUCCESS_LEVELS_CROSS_PROMO"));
        Assert.Equal(5, PluginManagerUtil.GetRemoteParameterInt(RemoteParamName.END_GAME_AD_INTERVAL, 3));
        // "five" is no number, so the default 3 is returned.
        Assert.Equal(3, PluginManagerUtil.GetRemoteParameterInt(RemoteParamName.CRASH_AD_POPUP_INTERVAL, 3));
        Assert.Equal(300, PluginManagerUtil.GetRemoteParameterInt(RemoteParamName.FREE_DRIVE_AUTO_ADVERT_INTERVAL, 300));
        // "TRUE" counts as true regardless of case.
        Assert.True(PluginManagerUtil.GetRemoteParamBool(RemoteParamName.DISPLAY_BUILD_INFO));
        // "1" reads as false, and the true default is not used for it.
        Assert.False(PluginManagerUtil.GetRemoteParamBool(RemoteParamName.ENABLE_TIME_REWIND, true));
        // An unset parameter returns the given default, here true.
        Assert.True(PluginManagerUtil.GetRemoteParamBool(RemoteParamName.FIRST_START_MENUS_SKIP, true));
        Assert.Equal(0.25f, PluginManagerUtil.GetRemoteParameterFloat(RemoteParamName.MORE_TIME_IAP_INCREASE, 0.5f));
    }
}
