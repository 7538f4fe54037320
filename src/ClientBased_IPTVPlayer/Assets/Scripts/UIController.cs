/*
 * Holds the scene's UI references and acts on them for other scripts. The getters hand the login
 * fields' current text to callers, and SetExpDate turns the account's expiry into a label.
 * PlayVideo builds the stream address from the current user's server and credentials, then starts
 * the UMP_Live player in full screen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
    public GameObject ProgressBar;
    public Toggle toggleCheckbox;
    public GameObject ManageUserButton;
    public GameObject VideoPanel_Live_UMP;
    public Text ExpDate_Text;
    public InputField NickName_InputField, UserName_InputField, Password_InputField, Link_InputField;

    public string NickName()
    {
        return NickName_InputField.text;
    }

    public string UserName()
    {
        return UserName_InputField.text;
    }

    public string Password()
    {
        return Password_InputField.text;
    }

    public string Link()
    {
        return Link_InputField.text;
    }

    public void ManageUserVisiablity(bool blnVisible)
    {
        ManageUserButton.SetActive(blnVisible);
    }

    /// <summary>
    /// exp_date is a Unix time in seconds
    /// </summary>
    public void SetExpDate(string expDate)
    {
        long seconds;
        // A value that parses as a number is shown as a day-month-year date in UTC. Anything else,
        // such as an empty string, is shown as it came, after the Expiration label.
        ExpDate_Text.text = GameController.Instance.Expiration + (long.TryParse(expDate, out seconds) ? DateTimeOffset.FromUnixTimeSeconds(seconds).ToString("dd-MM-yyyy") : expDate);
    }

    public void PlayToFullScreenToggle(bool blnFullScreen)
    {
        VideoPanel_Live_UMP.SetActive(blnFullScreen);
        Screen.fullScreen = blnFullScreen;
    }

    /// <summary>
    /// Plays type (movie, series) streamId.extension of the current user on UMP_Live from dblPlayedTime, full screen
    /// </summary>
    public void PlayVideo(string type, string streamId, string extension)
    {
        GameController game = GameController.Instance;
        USERDATA user = game.CurrentUserData;
        PlayToFullScreenToggle(true);
        game.UMP_Live.Path = user.server_info.server_protocol + "://" + user.server_info.url + ":" + user.server_info.port + "/" + type + "/" + Uri.EscapeDataString(user.user_info.username) + "/" + Uri.EscapeDataString(user.user_info.password) + "/" + streamId + "." + extension;
        // The stored played time is cast to long, which drops any fraction.
        game.UMP_Live.Time = (long)game.dblPlayedTime;
        game.UMP_Live.Play();
    }
}
