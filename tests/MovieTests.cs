/*
 * Checks movie playback: the helper signs alice up, picks her, writes a two-movie list, a current
 * movie and its index straight into the controller's fields, then opens the movie panel. Tests
 * then issue playback commands and compare player lines, which carry the stream URL built from
 * server, account, stream id and container extension, plus a position and a play state. The helper
 * returns an undisposed Player, so each caller owns it through using.
 */
using System.Collections.Generic;
using Xunit;

// Movies, the player's controls, and resuming where one left off.
public class MovieTests
{
    private static Player WithMovieChosen()
    {
        Player p = new Player();
        p.Start();
        p.SignUp("alice");
        p.Pick();
        // Setting the list from JSON makes the tests independent of what the server's movie
        // category returns; index 0 points at Big Film.
        p.Run("GameController.Default_availableChannel = [{\"stream_id\":7,\"name\":\"Big Film\",\"container_extension\":\"mkv\"},{\"stream_id\":8,\"name\":\"Short\",\"container_extension\":\"mp4\"}]",
            "GameController.currentAvailableChannel = {\"stream_id\":7,\"name\":\"Big Film\",\"container_extension\":\"mkv\"}",
            "GameController.MovieIndex = 0", "MoviePanel.SetActive true");
        return p;
    }

    [Fact]
    public void MoviePlaysFullScreenAndStepsThroughTheList()
    {
        using Player p = WithMovieChosen();
        string movie = "[player] " + p.Url + "/movie/alice/secret/";
        // With nothing saved for this movie, checking recent watch plays from 0 full screen; the
        // path is /movie/user/password/id.extension.
        Assert.Equal(new[] { "[shown] VideoPanel_Live_UMP", movie + "7.mkv at 0 playing" }, p.Run("GameController.CheckRecentWatch MOVIES"));
        Assert.Equal(new[] { movie + "7.mkv at 0 playing" }, p.Run("MovieInformation.SetVideoMovie"));
        Assert.Equal(new[] { movie + "8.mp4 at 0 playing" }, p.Run("GameController.PlayNextVideo"));
        // At the last movie next prints nothing, so stepping stops rather than wrapping; previous
        // behaves the same at the first.
        Assert.Empty(p.Run("GameController.PlayNextVideo"));
        Assert.Equal(new[] { movie + "7.mkv at 0 playing" }, p.Run("GameController.PlayPreviousVideo"));
        Assert.Empty(p.Run("GameController.PlayPreviousVideo"));
    }

    [Fact]
    public void ControlsPauseSeekAndEscapeLeavesFullScreen()
    {
        using Player p = WithMovieChosen();
        p.Run("GameController.CheckRecentWatch MOVIES");
        string movie = "[player] " + p.Url + "/movie/alice/secret/7.mkv at ";
        // The first PlayPause pauses and shows the pause icon; the second resumes, hides it and
        // shows the play icon.
        Assert.Equal(new[] { movie + "0 paused", "[shown] objPause" }, p.Run("GameController.PlayPause"));
        Assert.Equal(new[] { movie + "0 playing", "[hidden] objPause", "[shown] objPlay" }, p.Run("GameController.PlayPause"));
        // Forward moves from 0 to 30000 and back from 30000 to 20000, so the two steps differ in
        // size.
        Assert.Equal(new[] { movie + "30000 playing" }, p.Run("GameController.ForwardBackwardPlayerPosition true"));
        Assert.Equal(new[] { movie + "20000 playing" }, p.Run("GameController.ForwardBackwardPlayerPosition false"));
        // During full-screen playback Escape only hides the video panel, instead of the exit
        // dialog it opens on the start screen.
        Assert.Equal(new[] { "[hidden] VideoPanel_Live_UMP" }, p.Run("key Escape"));
    }

    [Fact]
    public void BackKeepsTheMoviePositionAndTheNextPlayAsksResumeOrBegin()
    {
        using Player p = WithMovieChosen();
        // Saving and resuming below work with FAVDATABASE.bin absent beforehand.
        System.IO.File.Delete(p.DataPath + "/FAVDATABASE.bin");
        // Play, seek to 30000, leave full screen, then save on back; that saved position is what
        // resume restores.
        p.Run("GameController.CheckRecentWatch MOVIES", "GameController.ForwardBackwardPlayerPosition true", "key Escape", "GameController.CallSaveRecentWatchOnBack");
        Assert.Contains("[dialog] Big Film: Do you want to resume? [RESUME/BEGIN]", p.Run("GameController.CheckRecentWatch MOVIES"));
        // Yes means resume and starts at the saved 30000; no below means begin and starts at 0.
        Assert.Contains("[player] " + p.Url + "/movie/alice/secret/7.mkv at 30000 playing", p.Run("yes"));
        p.Run("GameController.CheckRecentWatch MOVIES");
        Assert.Contains("[player] " + p.Url + "/movie/alice/secret/7.mkv at 0 playing", p.Run("no"));
    }

    [Fact]
    public void BackKeepsTheEpisodePositionForResume()
    {
        using Player p = WithMovieChosen();
        // Row 0's first series starts its first episode, whose position is saved on back the same
        // way as a movie's.
        p.Run("MoviePanel.SetActive false", "SeriesPanel.SetActive true", "SeriesRow0.OnPlayButtonClick1", "GameController.ForwardBackwardPlayerPosition true", "GameController.CallSaveRecentWatchOnBack");
        List<string> printed = p.Run("SeriesRow0.OnPlayButtonClick1", "yes");
        Assert.Contains("[dialog] Arrival: Do you want to resume? [RESUME/BEGIN]", printed);
        Assert.Contains("[player] " + p.Url + "/series/alice/secret/101.mp4 at 30000 playing", printed);
    }
}
