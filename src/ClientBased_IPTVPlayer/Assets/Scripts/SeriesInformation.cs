/*
 * Shows or plays a series once its episode list has loaded. Start subscribes OnSeriesInfo to
 * GameController's SeriesInfoGetSuccessFully event, and OnSeriesInfo then either plays the first
 * episode or fills the info panel, depending on blnShowSeriesnfo. Next and previous move
 * EpisodeIndex through Default_availableEpisode and play the chosen episode from its start.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SeriesInformation : MonoBehaviour
{
    public GameObject SeriesInfoPanel;
    public Text SeriesName_Text, SeriesPlot_Text, Episodes_Text;

    void Start()
    {
        GameController.Instance.SeriesInfoGetSuccessFully += OnSeriesInfo;
    }

    private void OnSeriesInfo()
    {
        GameController game = GameController.Instance;
        // With the flag set but no episodes, neither branch runs and nothing changes.
        if (game.blnShowSeriesnfo && game.Default_availableEpisode.Count > 0)
        {
            game.EpisodeIndex = 0;
            game.currentEpisodes = game.Default_availableEpisode[0];
            game.CheckRecentWatch("EPISODE");
        }
        else if (!game.blnShowSeriesnfo)
        {
            SeriesName_Text.text = game.currentAvailableChannel_Stream.name;
            SeriesPlot_Text.text = game.currentAvailableChannel_Stream.plot;
            Episodes_Text.text = string.Join("\n", game.Default_availableEpisode.Select(episode => episode.title));
            SeriesInfoPanel.SetActive(true);
        }
    }

    public IEnumerator SetVideo()
    {
        Episode episode = GameController.Instance.currentEpisodes;
        GameController.Instance.UIControllerInstance.PlayVideo("series", episode.id, episode.container_extension);
        yield return null;
    }

    public void SetNextVideo()
    {
        ChangeEpisode(GameController.Instance.EpisodeIndex + 1);
    }

    public void SetPreviousVideo()
    {
        ChangeEpisode(GameController.Instance.EpisodeIndex - 1);
    }

    private void ChangeEpisode(int index)
    {
        GameController game = GameController.Instance;
        // Out-of-range indexes are ignored, so next on the last episode, or previous on the first,
        // does nothing.
        if (index >= 0 && index < game.Default_availableEpisode.Count)
        {
            game.EpisodeIndex = index;
            game.currentEpisodes = game.Default_availableEpisode[index];
            // PlayVideo seeks to dblPlayedTime, so it is cleared to start the new episode at its
            // beginning.
            game.dblPlayedTime = 0;
            StartCoroutine(SetVideo());
        }
    }
}
