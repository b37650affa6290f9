using System;
using System.Globalization;
using Bellaria;
using RaceCentral.Azure.Models;
using UnityEngine;
using Xunit;

public class UtilitiesTests
{
    [Fact]
    public void CommaSeparatedListsBothWays()
    {
        Assert.Equal("a,b,c", Utilities.GetCommaSeparatedFromArray(new[] { "a", "b", "c" }));
        Assert.Equal(string.Empty, Utilities.GetCommaSeparatedFromArray(null));
        Assert.Equal(new[] { "a", "b", "c" }, Utilities.GetListFromCommaSeparated("a,b,c"));
        Assert.Equal(new[] { "" }, Utilities.GetListFromCommaSeparated(""));
    }

    [Fact]
    public void TypedArraysUseTheInvariantCulture()
    {
        CultureInfo old = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Assert.Equal(new[] { 1.5f, 2f }, Utilities.GetArrayFromCommaSeparated<float>("1.5,2"));
            Assert.Equal(new[] { 3, 4 }, Utilities.GetArrayFromCommaSeparated<int>("3;4", ';'));
        }
        finally { CultureInfo.CurrentCulture = old; }
    }

    [Fact]
    public void GetTimeFormat_GivesItsDocumentedOutputs()
    {
        Assert.Equal("1d 2h ", Utilities.GetTimeFormat(new TimeSpan(1, 2, 3, 0)));
        Assert.Equal("1m 30s", Utilities.GetTimeFormat(TimeSpan.FromSeconds(90)));
        Assert.Equal("", Utilities.GetTimeFormat(TimeSpan.Zero));
        Assert.Equal("1d 0h ", Utilities.GetTimeFormat(TimeSpan.FromDays(1)));
        Assert.Equal("2h 5m 7s", Utilities.GetTimeFormat(new TimeSpan(2, 5, 7), 3));
    }

    [Fact]
    public void RaceCentralConfigData_ParsesTheTablesOnceAndReadsScalarsThrough()
    {
        var conf = new RaceCentralConfig
        {
            TourTimeMultipliers = "1.0,1.2,1.5", TourRewardCoins = "300,200,100,50",
            TourRewardExperiences = "30,20,10,5", TourRewardLeaguePoints = "3,2,1,0",
            TourFinishRewardCoins = "500", TourFinishRewardExperiences = "50", TourFinishRewardLeaguePoints = "5",
            RandomNames = "Speedway,Canyon", CupRewardLeaguePoints = "10,5", CupRewardExperiences = "40,20",
            CupRewardCoins = "400,200", EventRewardLeaguePoints = "8,4", EventRewardExperiences = "60,30",
            CupEntryFee = 25
        };
        var data = new RaceCentralConfigData(conf);

        Assert.Equal(new[] { 1.0f, 1.2f, 1.5f }, data.TourTimeMultipliers);
        Assert.Equal(new[] { 300, 200, 100, 50 }, data.TourRewardCoins);
        Assert.Equal(new[] { "Speedway", "Canyon" }, data.RandomNames);

        conf.CupEntryFee = 30;
        conf.TourRewardCoins = "1";
        Assert.Equal(30, data.CupEntryFee);
        Assert.Equal(new[] { 300, 200, 100, 50 }, data.TourRewardCoins);
    }
}
