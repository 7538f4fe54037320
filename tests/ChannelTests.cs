using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Channels and EPG for the chosen account.
public class ChannelTests
{
    private const string Downloaded = "[toast] Live TV, Movies and Series updated successfully";
    private const string EpgDownloaded = "[toast] EPG downloaded successfully";

    [Fact]
    public void FirstPickDownloadsChannelsThenLaterPicksUseWhatIsKept()
    {
        using Player p = new Player();
        p.Start();
        p.SignUp("alice");
        List<string> printed = p.Pick();
        Assert.Contains(Downloaded, printed);
        Assert.Contains(EpgDownloaded, printed);
        // The progress bar is hidden just before the final line.
        Assert.Equal("[hidden] ProgressBar", printed[^2]);
        Assert.Equal("Expire : 01-01-2028", p.Show("UIController.ExpDate_Text"));
        // Series categories are kept as JSON text.
        Assert.Equal("[{\"category_id\":\"20\",\"category_name\":\"Crime\"}]", p.Show("GameController.Default_AvailableSeriesCat"));
        Assert.Equal(5, DataHandler.GetChannelInfo("alice127.0.0.1").available_channels_SeriesStream.Count);
        // After a restart the kept channel data fill the lists without a download.
        p.Start();
        printed = p.Pick();
        Assert.DoesNotContain(Downloaded, printed);
        Assert.Contains("[hidden] ProgressBar", printed);
        Assert.Equal(5, GameController.Instance.Default_availableSeries.Count);
        Assert.Equal(2, GameController.Instance.Default_categories_LiveStream.Count);
    }

    [Fact]
    public void UpdateDownloadsAgainAndShowsTheErrorWhenTheServerIsGone()
    {
        using Player p = new Player();
        p.Start();
        p.SignUp("alice");
        p.Pick();
        Assert.Contains("[dialog] CONFIRM UPDATING: Are you sure you want to update Live TV, Movies & Series? [YES/NO]", p.Run("GameController.OnMenuUpdateChannelsClick"));
        Assert.Contains(Downloaded, p.Run("yes"));
        p.StopServer();
        // Both lines go in one call: the confirm dialog, then its answer.
        List<string> printed = p.Run("GameController.OnMenuUpdateChannelsClick", "yes");
        Assert.DoesNotContain(Downloaded, printed);
        Assert.Equal("[hidden] ProgressBar", printed[^2]);
        Assert.StartsWith("[toast] ", printed[^1]);
    }

    [Fact]
    public void AutoUpdateDownloadsDayOldChannelsOnlyWhenOn()
    {
        using Player p = new Player();
        p.Start();
        p.SignUp("alice");
        // The EPG auto-update is off so the pick downloads channels only.
        p.Run("GameController.AutoUpdateToggleEpg = false");
        Assert.DoesNotContain(EpgDownloaded, p.Pick());
        // The channel update stamp is set two days back, older than a day, so the next pick
        // downloads again.
        PlayerPrefs.SetString("ChannelAutoUpdate", DateTime.Now.AddDays(-2).ToString());
        p.Start();
        Assert.Contains(Downloaded, p.Pick());
        // The download just made moved the stamp forward, so this pick downloads nothing.
        p.Start();
        Assert.DoesNotContain(Downloaded, p.Pick());
        p.Run("GameController.AutoUpdateToggleChannel = false");
        // With the toggle off, even an old stamp causes no download.
        PlayerPrefs.SetString("ChannelAutoUpdate", DateTime.Now.AddDays(-2).ToString());
        p.Start();
        Assert.DoesNotContain(Downloaded, p.Pick());
    }

    [Fact]
    public void InstalledEpgIsKeptForTheAccount()
    {
        using Player p = new Player();
        p.Start();
        p.SignUp("alice");
        p.Run("GameController.AutoUpdateToggleEpg = false");
        p.Pick();
        // With EPG auto-update off, no programmes exist until the EPG is downloaded from the menu.
        Assert.Empty(GameController.Instance.CurrentEPGData.epgProgramme);
        Assert.Contains(EpgDownloaded, p.Run("GameController.OnMenuUpdateEpgsClick", "yes"));
        // The EPG installed from the menu comes back after a restart.
        p.Start();
        p.Pick();
        programme first = GameController.Instance.CurrentEPGData.epgProgramme[0];
        Assert.Equal(new[] { "news.one", "20261211080000 +0000", "20261211090000 +0000", "Morning News", "The day's headlines." }, new[] { first.channel, first.start, first.stop, first.title, first.desc });
    }
}
