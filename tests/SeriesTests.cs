/*
 * Checks the series grid after signing alice up, picking her and opening the series panel. Rows
 * are named SeriesRowN with four slots each; show reads their texts, visibility and poster
 * sprites, and downloaded posters are cached as png files in the data folder.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The series grid, posters, series information and episodes.
public class SeriesTests
{
    private static Player WithSeriesGrid()
    {
        Player p = new Player();
        p.Start();
        p.SignUp("alice");
        p.Pick();
        p.Run("SeriesPanel.SetActive true");
        return p;
    }

    [Fact]
    public void GridShowsFourSeriesARowInCapitals()
    {
        using Player p = WithSeriesGrid();
        // Slots fill four to a row with titles upper-cased, so the fifth series opens row 1.
        Assert.Equal("HARBOUR LIGHTS", p.Show("SeriesRow0.text1"));
        Assert.Equal("RED VALLEY", p.Show("SeriesRow0.text4"));
        Assert.Equal("DEEP WATER", p.Show("SeriesRow1.text1"));
        Assert.Equal("item1 shown", p.Show("SeriesRow1.item1"));
        // Row 1 shows its first slot and hides the second, so the grid holds five series.
        Assert.Equal("item2 hidden", p.Show("SeriesRow1.item2"));
    }

    [Fact]
    public void PostersAreDownloadedOnceAndUpdateDeletesThem()
    {
        using Player p = WithSeriesGrid();
        // A series without a usable poster keeps the default sprite, while others get a 2 by 3
        // texture.
        Assert.Equal("spriteDefault", p.Show("SeriesRow0.avatar3"));
        Assert.Equal("texture 2x3", p.Show("SeriesRow0.avatar1"));
        Assert.Equal(4, Directory.GetFiles(p.DataPath, "*.png").Length);
        Sprite poster = GameObject.Find("SeriesRow0").GetComponent<IPTVSeriesItems>().avatar1.sprite;
        p.Run("SeriesPanel.SetActive false", "SeriesPanel.SetActive true");
        // Unity's overloaded equality reports a destroyed object as null, so reopening the panel
        // must have destroyed the old sprite.
        Assert.True(poster == null && poster.texture == null);
        // Updating channels and confirming deletes the cached posters.
        p.Run("GameController.OnMenuUpdateChannelsClick", "yes");
        Assert.Empty(Directory.GetFiles(p.DataPath, "*.png"));
        // Reopening while the server runs downloads and caches the posters again, so after it
        // stops the next reopen still shows them from the files.
        p.Run("SeriesPanel.SetActive false", "SeriesPanel.SetActive true");
        p.StopServer();
        p.Run("SeriesPanel.SetActive false", "SeriesPanel.SetActive true");
        Assert.Equal("texture 2x3", p.Show("SeriesRow1.avatar1"));
    }

    [Fact]
    public void PlayFromARowPlaysTheFirstEpisode()
    {
        using Player p = WithSeriesGrid();
        // Play on a row starts episode 101, the first episode of the first series.
        Assert.Contains("[player] " + p.Url + "/series/alice/secret/101.mp4 at 0 playing", p.Run("SeriesRow0.OnPlayButtonClick1"));
        Assert.Equal("VideoPanel_Live_UMP shown", p.Show("UIController.VideoPanel_Live_UMP"));
    }

    [Fact]
    public void InfoFromARowShowsNamePlotAndEpisodes()
    {
        using Player p = WithSeriesGrid();
        Assert.Contains("[shown] SeriesInfoPanel", p.Run("SeriesRow0.OnInfoButtonClick1"));
        Assert.Equal("Harbour Lights", p.Show("SeriesInformation.SeriesName_Text"));
        Assert.Equal("A harbour town keeps its secrets.", p.Show("SeriesInformation.SeriesPlot_Text"));
        // Episode titles are joined with newlines in list order.
        Assert.Equal("Arrival\nThe Pier\nLow Tide", p.Show("SeriesInformation.Episodes_Text"));
    }

    [Fact]
    public void NextAndPreviousStepThroughEpisodesAndStopAtTheEnds()
    {
        using Player p = WithSeriesGrid();
        p.Run("SeriesRow0.OnPlayButtonClick1");
        // Three nexts then three previouses; each step's lines are joined into one string, so a
        // step that prints nothing becomes an empty entry.
        string[] played = Enumerable.Range(0, 6).Select(i => string.Join(" ", p.Run(i < 3 ? "GameController.PlayNextVideo" : "GameController.PlayPreviousVideo"))).ToArray();
        string series = "[player] " + p.Url + "/series/alice/secret/";
        // The third and sixth steps print nothing: stepping stops at the last and the first
        // episode.
        Assert.Equal(new[] { series + "102.mp4 at 0 playing", series + "103.mkv at 0 playing", "", series + "102.mp4 at 0 playing", series + "101.mp4 at 0 playing", "" }, played);
    }
}
