/*
 * Plays a movie through UIController.PlayVideo, using GameController's current channel and
 * MovieIndex into Default_availableChannel. Next and previous only change the movie when the new
 * index is inside the list. They do not wrap. At either end nothing changes and nothing plays.
 */
using System.Collections;
using UnityEngine;

public class MovieInformation : MonoBehaviour
{
    public GameObject MoviePanel, MovieInfo;

    public void SetVideo()
    {
        AvailableChannel movie = GameController.Instance.currentAvailableChannel;
        // The stream id is passed as text together with the file extension, under the kind
        // "movie".
        GameController.Instance.UIControllerInstance.PlayVideo("movie", movie.stream_id.ToString(), movie.container_extension);
    }

    public IEnumerator SetVideoMovie()
    {
        SetVideo();
        // Yields once, so the coroutine ends in the frame after the video is started.
        yield return null;
    }

    public void SetNextVideo()
    {
        // With 5 movies and MovieIndex 4, index 5 fails the bound check and the current movie
        // keeps playing.
        ChangeMovie(GameController.Instance.MovieIndex + 1);
    }

    public void SetPreviousVideo()
    {
        ChangeMovie(GameController.Instance.MovieIndex - 1);
    }

    private void ChangeMovie(int index)
    {
        GameController game = GameController.Instance;
        if (index >= 0 && index < game.Default_availableChannel.Count)
        {
            game.MovieIndex = index;
            game.currentAvailableChannel = game.Default_availableChannel[index];
            // The played time is cleared before SetVideo, so it does not carry over from the
            // previous movie.
            game.dblPlayedTime = 0;
            SetVideo();
        }
    }
}
