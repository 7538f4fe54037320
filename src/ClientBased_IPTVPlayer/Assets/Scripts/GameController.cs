/*
 * Coordinates startup, login, channel loading, playback controls and resume points for the IPTV
 * player as a single MonoBehaviour that other code reaches through Instance. Start restores the
 * stream format, language and auto-update toggles from PlayerPrefs, then opens either the client
 * login panel or the LoginUIProcess flow. LoginUser validates the input fields and passes the
 * credentials to APIhandler; GetChannels then loads the chosen user's cached channel, EPG and
 * favourites data through DataHandler, or deletes the cache files and fetches again. Shared fields
 * such as CurrentUserData, currentAvailableChannel, currentEpisodes and recMovVal/recEpVal carry
 * state between calls, so CheckRecentWatch must run before SetRecentWatchTime. Whether an active
 * MoviePanel exists decides between the movie path and the series path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using MaterialUI;
using UMP;
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake. If more than one instance wakes, the last one to wake holds the
    /// reference.
    /// </summary>
    public static GameController Instance;
    public bool clearPlayerPrefs;

    public UIController UIControllerInstance;
    public APIhandler APIhandlerInstance;
    public ScreenHandler ScreenHandlerInstance;

    /// <summary>
    /// Filled by GetChannels from the stored user dictionary. Its username joined to its server url
    /// forms the key for favourites, channel and EPG lookups; for example "user1" and "tv.example"
    /// give "user1tv.example".
    /// </summary>
    [HideInInspector]
    public USERDATA CurrentUserData;
    [HideInInspector]
    public ServerAPIDATA CurrentUserChannels;

    [HideInInspector]
    public Categories CurrentCategories;

    [HideInInspector]
    public AvailableChannel currentAvailableChannel;
    [HideInInspector]
    public AvailableChannel_Stream currentAvailableChannel_Stream;
    [HideInInspector]
    public Episode currentEpisodes;
    [HideInInspector]
    public Movie_INFO currentMovieInfo;

    /// <summary>
    /// Title for the resume dialog. CheckRecentWatch sets it just before it opens
    /// OnMovieSeriesPlayResumeClick.
    /// </summary>
    [HideInInspector]
    string RecentWatchPopup;
    /// <summary>
    /// Dictionary key that Delete removes from the stored users. It must be set before Delete runs.
    /// </summary>
    [HideInInspector]
    public string currentDeleteUser;


    public GameObject logout;
    [HideInInspector]
    public int channelIndex;
    [HideInInspector]
    public int MovieIndex;
    [HideInInspector]
    public int EpisodeIndex;

    /// <summary>
    /// Awake resets this to false. When true, the nickname and link fields are not required and
    /// login and logout go to the client login panel.
    /// </summary>
    [HideInInspector]
    public bool blnClientApp;
    /// <summary>
    /// Start applies these as a windowed resolution, 1100 by 650 with the defaults.
    /// </summary>
    [HideInInspector]
    public int intScreenHeight = 650;
    [HideInInspector]
    public int intScreenWidth = 1100;

    [HideInInspector]
    public List<Categories> Default_categories_LiveStream;
    [HideInInspector]
    public List<AvailableChannel> Default_availableChannel;

    [HideInInspector]
    public List<Categories> Default_AvailableMovCat;
    [HideInInspector]
    public List<Categories> Default_AvailableSeriesCat;
    [HideInInspector]
    public List<AvailableChannel_Stream> Default_availableSeries;
    [HideInInspector]
    public List<Episode> Default_availableEpisode;

    [HideInInspector]
    public List<Categories> Default_AvailableSessionCat;

    [HideInInspector]
    public List<programme> EpgPrograme;

    [HideInInspector]
    public EPGDATA CurrentEPGData;
    [HideInInspector]
    public FAVDATA CurrentFavData;
    /// <summary>
    /// Fallback that GetChannels uses when no favourites are stored for the user, so CurrentFavData
    /// is not left null.
    /// </summary>
    [HideInInspector]
    public FAVDATA NullFavData;
    [HideInInspector]
    public CATCHUPDATA currentCatchupData;

    [Header("LIVE")]
    public UMP.UniversalMediaPlayer UMP_Live;
    public GameObject umpPlayerObj_Live;
    public GameObject umpRawImage_Live;

    [Header("CATCHUP")]
    public UMP.UniversalMediaPlayer UMP_Cat;
    public GameObject umpPlayerObj_Cat;
    public GameObject umpRawImage_Cat;
    public GameObject RawPanel_Cat;

    public string Expiration;
    public string EpgStartTime;
    public string EpgEndTime;
    public string EpgTitle;
    public string EpgDesc;

    [HideInInspector]
    public bool IsUpdationCompleted;
    [SerializeField]
    public Toggle AutoUpdateToggleChannel;
    [SerializeField]
    public Toggle AutoUpdateToggleEpg;
    [SerializeField]
    public string EpgPanelBtnInstallEpg;
    [SerializeField]
    public string EpgPanelBtnUpdateEpg;
    /// <summary>
    /// Index 0 means no stored format, 1 means ".ts" and 2 means ".m3u8". Start and SetStreamFormat
    /// index all three, so the array needs at least three entries.
    /// </summary>
    [SerializeField]
    private Toggle[] StreamFormatToggle;
    //Recent Watch
    [HideInInspector]
    public float dblPlayedTime;
    /// <summary>
    /// Player time captured by CallSaveRecentWatchOnBack just before it is saved as a resume point.
    /// </summary>
    [HideInInspector]
    public float dblPlayedTimeBack;
    /// <summary>
    /// Record found by CheckRecentWatch. SetRecentWatchTime(1) reads it on the movie path, so
    /// CheckRecentWatch must have found a match first.
    /// </summary>
    [HideInInspector]
    private RecentWatchMovies recMovVal;
    [HideInInspector]
    private RecentWatchEpisode recEpVal;
    /// <summary>
    /// Only PlayPause changes this. It decides whether the next call pauses or resumes the live
    /// player.
    /// </summary>
    [HideInInspector]
    private bool IsPaused;
    /// <summary>
    /// PlayPause shows objPause and hides objPlay while paused, and does the reverse on resume.
    /// </summary>
    [SerializeField]
    public GameObject objPlay;
    [SerializeField]
    public GameObject objPause;

    /// <summary>
    /// Delegate
    /// </summary>
    public delegate void GameHandler();
    public delegate void UserDelete(USERDATA userdata);

    /// <summary>
    /// Raised through the Call_ methods so that code outside this class can fire the events.
    /// </summary>
    public event GameHandler LoginSuccessful;
    public event GameHandler MovieInfoGetSuccesFully;
    public event GameHandler SeriesInfoGetSuccessFully;

    [HideInInspector]
    public string CatchupCatName;
    [HideInInspector]
    public bool blnShowMovieInfo;
    [HideInInspector]
    public bool blnShowSeriesnfo;


    /// <summary>
    /// Update opens the exit dialog only while this is null, so repeated Escape presses do not
    /// stack dialogs.
    /// </summary>
    [HideInInspector]
    DialogAlert ExitAlert;

    public void Awake()
    {
        // Reset before Start reads it, so the non-client login flow is the default.
        blnClientApp = false;
        Instance = this;
    }

    void Start()
    {
        // Runs in windowed mode at the configured width and height before any panel is opened.
        Screen.SetResolution(intScreenWidth, intScreenHeight, false);
        Screen.fullScreen = false;
        // A missing user database file wipes every PlayerPrefs key, so PlayerLoginOnce and the
        // stored settings start from scratch in the checks below.
        if (!File.Exists(Application.persistentDataPath + "/USERDATABASE.bin"))
        {
            PlayerPrefs.DeleteAll();
        }
        //Default Stream Type
        if (string.IsNullOrEmpty(PlayerPrefs.GetString("PlayerSteamFormat")))
        {
            // A missing or empty stored format selects the first, default toggle.
            StreamFormatToggle[0].isOn = true;

        }
        else if (PlayerPrefs.GetString("PlayerSteamFormat") == ".ts")
        {
            StreamFormatToggle[1].isOn = true;

        }
        else if (PlayerPrefs.GetString("PlayerSteamFormat") == ".m3u8")
        {
            StreamFormatToggle[2].isOn = true;

        }
        else
        {
            // Any unrecognised stored value is overwritten, and no toggle is changed on this run.
            PlayerPrefs.SetString("PlayerSteamFormat", null);
        }
        ////Default Language
        if (PlayerPrefs.GetInt("PlayerLanguage") == 0)
        {
            // An int key that does not exist reads as 0, so a first run and a stored language 0
            // both call ChangeLanguage before the slider is synced.
            GetComponent<Language>().ChangeLanguage();
        }
        GetComponent<Language>().LanguageSlider.value = PlayerPrefs.GetInt("PlayerLanguage");

        //Auto Update Channel Toggle
        if (PlayerPrefs.GetInt("PlayerChannelAutoUpdate") == 0)
        {
            // The stored flags are inverted: 0, which is also what a missing key reads as, means
            // auto-update is on, and 1 means off.
            AutoUpdateToggleChannel.isOn = true;
        }
        else if (PlayerPrefs.GetInt("PlayerChannelAutoUpdate") == 1)
        {
            AutoUpdateToggleChannel.isOn = false;
        }
        else
        {
            // Any other value is reset to 0, but the toggle keeps its scene state until the next
            // start.
            PlayerPrefs.SetInt("PlayerChannelAutoUpdate", 0);
        }

        //Auto Update Epg Toggle

        if (PlayerPrefs.GetInt("PlayerAutoUpdateEpg") == 0)
        {
            AutoUpdateToggleEpg.isOn = true;
        }
        else if (PlayerPrefs.GetInt("PlayerAutoUpdateEpg") == 1)
        {
            AutoUpdateToggleEpg.isOn = false;

        }
        else
        {
            PlayerPrefs.SetInt("PlayerAutoUpdateEpg", 0);

        }

        // The client build always shows its own login panel and only pre-ticks the remember
        // checkbox when PlayerLoginOnce is 1.
        if (blnClientApp)
        {
            GetComponent<ScreenHandler>().OpenLoginPanelClient();
            if (PlayerPrefs.GetInt("PlayerLoginOnce") == 1)
            {
                UIControllerInstance.toggleCheckbox.GetComponent<Toggle>().isOn = true;
            }
        }
        else
        {
            LoginUIProcess();
        }
    }

    private void Update()
    {
        // Escape first leaves full-screen playback if the live video panel is active. Only
        // otherwise does it ask to quit.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (GameObject.Find("VideoPanel_Live_UMP"))
            {
                UIControllerInstance.PlayToFullScreenToggle(false);
            }
            else
            {
                if (ExitAlert == null)
                {
                    ExitAlert = DialogManager.ShowAlert(GetComponent<Language>().ExitPopup, () => { this.Quit(); }, GetComponent<Language>().Yes, GetComponent<Language>().ExitPopupHeader, MaterialIconHelper.GetIcon(MaterialIconEnum.EXIT_TO_APP), null, GetComponent<Language>().No);
                }
            }
        }
    }

    /// <summary>
    /// PlayerLoginOnce works as a three-state flag. A missing key opens login and stores 0. A value
    /// of 1 with saved users goes straight to the logged-in screen. A value of 1 with no saved
    /// users is reset to 0 and shows login. A value of 0 just shows login.
    /// </summary>
    public void LoginUIProcess()
    {
        if (!PlayerPrefs.HasKey("PlayerLoginOnce"))
        {
            GetComponent<ScreenHandler>().OpenLoginPanel();
            UIControllerInstance.ManageUserVisiablity(false);
            PlayerPrefs.SetInt("PlayerLoginOnce", 0);
        }
        else
        {
            if (PlayerPrefs.GetInt("PlayerLoginOnce") == 1)
            {
                if (DataHandler.GetUsersdata().Count > 0)
                {

                    GetComponent<ScreenHandler>().LoginSuccessful();
                    UIControllerInstance.ManageUserVisiablity(true);
                }
                else
                {
                    GetComponent<ScreenHandler>().OpenLoginPanel();
                    PlayerPrefs.SetInt("PlayerLoginOnce", 0);
                    UIControllerInstance.ManageUserVisiablity(false);

                }
            }
            else
            {
                GetComponent<ScreenHandler>().OpenLoginPanel();
                UIControllerInstance.ManageUserVisiablity(false);
            }
        }
    }


    /// <summary>
    /// Checks run in the order nickname, username, password, link. The first empty field gets focus
    /// and a toast, and the method returns without contacting the server.
    /// </summary>
    public void LoginUser()
    {
        if (!blnClientApp)
        {
            if (string.IsNullOrEmpty(UIControllerInstance.NickName()))
            {
                UIControllerInstance.NickName_InputField.ActivateInputField();
                ToastManager.Show(GetComponent<Language>().FillNicknameToast, 2.0f, Color.white, Color.black, 36, null);
                return;
            }
        }

        if (string.IsNullOrEmpty(UIControllerInstance.UserName()))
        {
            UIControllerInstance.UserName_InputField.ActivateInputField();
            ToastManager.Show(GetComponent<Language>().FillUsernameToast, 2.0f, Color.white, Color.black, 36, null);
            return;
        }
        if (string.IsNullOrEmpty(UIControllerInstance.Password()))
        {
            UIControllerInstance.Password_InputField.ActivateInputField();
            ToastManager.Show(GetComponent<Language>().FillPasswordToast, 2.0f, Color.white, Color.black, 36, null);
            return;
        }
        if (!blnClientApp)
        {
            if (string.IsNullOrEmpty(UIControllerInstance.Link()))
            {
                UIControllerInstance.Link_InputField.ActivateInputField();
                ToastManager.Show(GetComponent<Language>().FillLinkToast, 2.0f, Color.white, Color.black, 36, null);
                return;
            }
        }
        // The progress bar stays on while APIhandler performs the login. In the client app the
        // nickname and link are still passed, even when empty.
        GetComponent<UIController>().ProgressBar.SetActive(true);
        APIhandlerInstance.Login_Method(UIControllerInstance.UserName(), UIControllerInstance.Password(), UIControllerInstance.Link(), UIControllerInstance.NickName());

    }

    /// <summary>
    /// Outside the client app, the screen goes back to the saved-users view when any users remain,
    /// and otherwise the login flow is re-evaluated. The input fields are cleared in both cases.
    /// </summary>
    public void Logout()
    {
        if (!blnClientApp)
        {
            if (DataHandler.GetUsersdata().Count > 0)
            {
                GetComponent<ScreenHandler>().LoginSuccessful();
            }
            else
            {
                LoginUIProcess();
            }
        }
        else
        {
            GetComponent<ScreenHandler>().OpenLoginPanelClient();
        }
        ScreenHandlerInstance.ClearInputFields();
    }

    public void Delete()
    {
        // Dictionary.Remove does nothing when the key is absent, and the whole dictionary is
        // written back either way.
        Dictionary<string, USERDATA> dictmp = DataHandler.GetUsersdata();
        dictmp.Remove(currentDeleteUser);
        DataHandler.SaveUsersdata(dictmp);
        if (dictmp.Count > 0)
        {
            GetComponent<ScreenHandler>().LoginSuccessful();
        }
        else
        {
            LoginUIProcess();
        }
    }


    /// <summary>
    /// for return channels to display on screen
    /// </summary>
    /// <param name="username"></param>
    /// <param name="URL"></param>
    public void GetChannels(string username, string URL, bool isRefresh)
    {
        // The dashboard opens before any data loads. The username argument must be a key in the
        // stored user dictionary, because the next lines read CurrentUserData's fields.
        GetComponent<ScreenHandler>().ShowDashBoard();
        DataHandler.GetUsersdata().TryGetValue(username, out CurrentUserData);
        UIControllerInstance.SetExpDate(CurrentUserData.user_info.exp_date);
        CurrentFavData = DataHandler.GetFavData(CurrentUserData.user_info.username + CurrentUserData.server_info.url);
        if (CurrentFavData == null)
        {
            CurrentFavData = NullFavData;
        }

        // Without a refresh, cached channels are used when they exist, and the EPG is reloaded
        // only if its file is present. With no cache, the channel and EPG files and the images are
        // deleted before fetching. A refresh deletes only the channel file and images and keeps
        // the EPG file.
        if (!isRefresh)
        {
            if (DataHandler.GetChannelInfo(CurrentUserData.user_info.username + CurrentUserData.server_info.url) != null)
            {
                CurrentUserChannels = DataHandler.GetChannelInfo(CurrentUserData.user_info.username + CurrentUserData.server_info.url);
                if (File.Exists(Application.persistentDataPath + "/EPGDATABASE.bin"))
                {
                    CurrentEPGData = DataHandler.GetEpgData(CurrentUserData.user_info.username + CurrentUserData.server_info.url);
                }
                else
                {
                    // Clears the in-memory EPG instead of replacing it, so CurrentEPGData must
                    // already exist.
                    CurrentEPGData.epgProgramme.Clear();
                }
                // These lists are assigned by reference, so they share the cached channel object's
                // lists.
                Default_categories_LiveStream = CurrentUserChannels.categories_LiveStream;
                Default_AvailableMovCat = CurrentUserChannels.categories_Movie;
                Default_availableSeries = CurrentUserChannels.available_channels_SeriesStream;
                Default_AvailableSeriesCat = CurrentUserChannels.categories_SeriesStream;
                // The progress bar is hidden here only on the cached path; the fetch paths hand
                // control to APIhandler.
                Instance.UIControllerInstance.ProgressBar.SetActive(false);
            }
            else
            {
                DeleteServerAPIBinFile();
                DeleteEpgBinFile();
                CurrentEPGData.epgProgramme.Clear();
                APIhandlerInstance.GetUserChannels(CurrentUserData.user_info.username, CurrentUserData.user_info.password, URL);
            }
        }
        else
        {
            DeleteServerAPIBinFile();
            APIhandlerInstance.GetUserChannels(CurrentUserData.user_info.username, CurrentUserData.user_info.password, URL);
        }
    }

    /// <summary>
    /// Image files are removed only when the channel database existed. GetFiles lists only the top
    /// level of the folder, and the case-sensitive EndsWith skips extensions such as ".PNG".
    /// </summary>
    public void DeleteServerAPIBinFile()
    {
        string filepath = Application.persistentDataPath;
        if (File.Exists(filepath + "/USERCHANNELDATABASE.bin"))
        {
            File.Delete(filepath + "/USERCHANNELDATABASE.bin");
            DirectoryInfo info = new DirectoryInfo(filepath);
            foreach (FileInfo finfo in info.GetFiles())
            {
                if (finfo.Extension.EndsWith(".png") || finfo.Extension.EndsWith(".jpg"))
                {
                    finfo.Delete();
                }
            }
        }
    }

    public void DeleteEpgBinFile()
    {
        string filepath = Application.persistentDataPath;
        if (File.Exists(filepath + "/EPGDATABASE.bin"))
        {
            File.Delete(filepath + "/EPGDATABASE.bin");
        }

    }
    /// <summary>
    /// CALL SUCCESS METHOD
    /// </summary>
    public void Call_LoginSuccessful()
    {
        // The null check lets the event be raised safely when it has no subscribers.
        if (LoginSuccessful != null)
        {
            LoginSuccessful.Invoke();
        }
    }
    /// <summary>
    /// Returns quietly when there are no subscribers.
    /// </summary>
    public void Call_MovieInfoGetSuccesFully()
    {
        if (MovieInfoGetSuccesFully != null)
        {
            MovieInfoGetSuccesFully.Invoke();
        }
    }
    /// <summary>
    /// Same pattern for series info.
    /// </summary>
    public void Call_SeriesInfoGetSuccesFully()
    {
        if (SeriesInfoGetSuccessFully != null)
        {
            SeriesInfoGetSuccessFully.Invoke();
        }
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void PlayPause()
    {
        // Acts only while the live video panel is active, because GameObject.Find returns only
        // active objects.
        if (GameObject.Find("VideoPanel_Live_UMP"))
        {
            if (!IsPaused)
            {
                UMP_Live.Pause();
                objPause.SetActive(true);
                objPlay.SetActive(false);
                IsPaused = true;
            }
            else
            {
                UMP_Live.Play();
                objPause.SetActive(false);
                objPlay.SetActive(true);
                IsPaused = false;
            }
        }
    }

    public void PlayNextVideo()
    {
        // An active MoviePanel sends the call to the movie list, and otherwise it goes to the
        // series list.
        if (GameObject.Find("MoviePanel"))
        {
            GetComponent<MovieInformation>().SetNextVideo();
        }
        else
        {
            GetComponent<SeriesInformation>().SetNextVideo();
        }
    }

    public void PlayPreviousVideo()
    {
        // Uses the same panel test as PlayNextVideo.
        if (GameObject.Find("MoviePanel"))
        {
            GetComponent<MovieInformation>().SetPreviousVideo();
        }
        else
        {
            GetComponent<SeriesInformation>().SetPreviousVideo();
        }
    }

    public void ForwardBackwardPlayerPosition(bool blnBackwardForward)
    {
        // Time is in milliseconds. The result is passed on without limits, so going back from 4000
        // sets -6000 and any bound is left to the player.
        if (blnBackwardForward)
        {
            //This adds 30 Secs to CurrentPosition
            UMP_Live.Time = UMP_Live.Time + 30 * 1000;
        }
        else
        {
            //This Deducts 10 Secs to CurrentPosition
            UMP_Live.Time = UMP_Live.Time - 10 * 1000;
        }
    }
    private string CreateClientUrl()
    {
        return CurrentUserData.server_info.server_protocol + "://" + CurrentUserData.server_info.url +
                                  ":" + CurrentUserData.server_info.port;
    }

    #region Other Methods
    public void UpdateMovieLiveSeries()
    {
        // Passes username plus url as the user key, matching the favourites key, and forces a
        // refetch from the server.
        Instance.GetChannels(CurrentUserData.user_info.username + CurrentUserData.server_info.url, CreateClientUrl(), true);

    }
    public void SetAutoUpdateChannels()
    {
        // Stores 0 for on and 1 for off, matching how Start reads the flag.
        if (AutoUpdateToggleChannel.isOn)
        {
            PlayerPrefs.SetInt("PlayerChannelAutoUpdate", 0);

        }
        else
        {
            PlayerPrefs.SetInt("PlayerChannelAutoUpdate", 1);
        }
    }
    public void SetAutoUpdateEpg()
    {
        // Same inverted encoding as the channel flag.
        if (AutoUpdateToggleEpg.isOn)
        {
            PlayerPrefs.SetInt("PlayerAutoUpdateEpg", 0);

        }
        else
        {

            PlayerPrefs.SetInt("PlayerAutoUpdateEpg", 1);
        }
    }
    public void SetStreamFormat()
    {
        // The first toggle found on wins. If none is on, nothing is stored.
        if (StreamFormatToggle[0].isOn)
        {
            PlayerPrefs.SetString("PlayerSteamFormat", null);
            return;
        }
        if (StreamFormatToggle[1].isOn)
        {
            PlayerPrefs.SetString("PlayerSteamFormat", ".ts");
            return;
        }
        if (StreamFormatToggle[2].isOn)
        {
            PlayerPrefs.SetString("PlayerSteamFormat", ".m3u8");
            return;
        }


    }
    #endregion Other Methods

    #region RecentWatchLogic

    //Save On Back Button
    public void CallSaveRecentWatchOnBack()
    {
        // Movies key on the channel stream_id and episodes on the parsed episode id; int.Parse
        // throws if the id is not numeric.
        dblPlayedTimeBack = UMP_Live.Time;
        if (GameObject.Find("MoviePanel"))
        {
            SaveRecentWatch("MOVIES", currentAvailableChannel.stream_id, dblPlayedTimeBack);
        }
        else
        {
            SaveRecentWatch("EPISODE", int.Parse(currentEpisodes.id), dblPlayedTimeBack);
        }

    }
    /// <summary>
    /// SAVE CURRENT TIME ON WATCH ON BACK
    /// MOVIES=Movies
    /// EPISODE=Episode
    /// </summary>
    /// <param name="type"></param>
    public void SaveRecentWatch(string type, int StreamID, float playedTime)
    {
        // A zero or negative time saves nothing, but dblPlayedTime is still reset below. TryAdd
        // keeps any stored entry for the key and adds CurrentFavData only when none exists.
        if (playedTime > 0f)
        {
            //Get User Fav Info
            Dictionary<string, FAVDATA> dictDATA = DataHandler.GetFavInfo();
            dictDATA.TryAdd(CurrentUserData.user_info.username + CurrentUserData.server_info.url, CurrentFavData);
            //check If episode
            if (type == "EPISODE")
            {

                // An existing record is updated inside the stored entry. A new record is appended
                // to CurrentFavData, which then replaces the stored entry under the same key.
                RecentWatchEpisode val = dictDATA[CurrentUserData.user_info.username + CurrentUserData.server_info.url].RecentWatchEpisode.Find(o => o.SeriesStreamid == StreamID);
                if (val != null)
                {
                    val.Seriestime = playedTime;
                }
                else
                {
                    RecentWatchEpisode RWE = new RecentWatchEpisode();
                    RWE.SeriesStreamid = StreamID;
                    RWE.Seriestime = playedTime;
                    CurrentFavData.RecentWatchEpisode.Add(RWE);
                    dictDATA[CurrentUserData.user_info.username + CurrentUserData.server_info.url] = CurrentFavData;
                }
            }
            else if (type == "MOVIES")
            {
                RecentWatchMovies val = dictDATA[CurrentUserData.user_info.username + CurrentUserData.server_info.url].RecentWatchMovies.Find(o => o.MovieStreamid == StreamID);
                if (val != null)
                {
                    val.Movietime = playedTime;
                }
                else
                {
                    RecentWatchMovies RWM = new RecentWatchMovies();
                    RWM.MovieStreamid = StreamID;
                    RWM.Movietime = playedTime;
                    CurrentFavData.RecentWatchMovies.Add(RWM);
                    dictDATA[CurrentUserData.user_info.username + CurrentUserData.server_info.url] = CurrentFavData;

                }
            }
            //Save Fav
            DataHandler.SaveFav(dictDATA);
        }
        // Clears the resume offset so the next playback starts from zero unless SetRecentWatchTime
        // sets it again.
        Instance.dblPlayedTime = 0.0f;
    }

    public void CheckRecentWatch(string type)
    {
        //Get User Fav Info
        CurrentFavData = DataHandler.GetFavData(CurrentUserData.user_info.username + CurrentUserData.server_info.url) ?? new FAVDATA();
        if (type == "MOVIES")
        {
            // A match asks whether to resume. With no match the movie starts at once, using
            // whatever dblPlayedTime currently holds.
            recMovVal = Instance.CurrentFavData.RecentWatchMovies.Find(o => o.MovieStreamid == Instance.currentAvailableChannel.stream_id);
            if (recMovVal != null)
            {
                RecentWatchPopup = Instance.currentAvailableChannel.name;
                OnMovieSeriesPlayResumeClick();
            }
            else
            {
                GetComponent<MovieInformation>().SetVideo();
            }

        }
        else
        {
            // Episode ids are strings here and are converted to int to match SeriesStreamid;
            // Convert.ToInt32 throws on non-numeric text.
            recEpVal = Instance.CurrentFavData.RecentWatchEpisode.Find(o => o.SeriesStreamid == Convert.ToInt32(Instance.currentEpisodes.id));
            if (recEpVal != null)
            {
                RecentWatchPopup = Instance.currentEpisodes.title;
                OnMovieSeriesPlayResumeClick();
            }
            else
            {
                StartCoroutine(GetComponent<SeriesInformation>().SetVideo());
            }

        }
    }

    /// <summary>
    /// A value of 1 resumes from the stored time, and any other value starts from 0. Which record
    /// is read depends on whether MoviePanel is active, so it must match the type that
    /// CheckRecentWatch looked up.
    /// </summary>
    public void SetRecentWatchTime(int intStart)
    {
        if (GameObject.Find("MoviePanel"))
        {
            if (intStart == 1)
            {
                Instance.dblPlayedTime = recMovVal.Movietime;
            }
            else
            {
                Instance.dblPlayedTime = 0;
            }

            // With the MovieInfo view active the movie starts directly; otherwise the
            // SetVideoMovie coroutine starts it.
            if (GameObject.Find("MovieInfo"))
            {
                GetComponent<MovieInformation>().SetVideo();
            }
            else
            {
                StartCoroutine(GetComponent<MovieInformation>().SetVideoMovie());
            }
        }
        else
        {
            if (intStart == 1)
            {
                Instance.dblPlayedTime = recEpVal.Seriestime;
            }
            else
            {
                Instance.dblPlayedTime = 0;
            }

            StartCoroutine(GetComponent<SeriesInformation>().SetVideo());
        }

    }
    #endregion RecentWatchLogic

    #region Dialog_Management_Methods

    public void ShowLogoutDialog()
    {
        // Confirming runs Logout, and cancelling does nothing.
        MaterialUI.DialogManager.ShowAlert(GetComponent<Language>().LogoutPopup,
            () => Logout(),
            GetComponent<Language>().Yes,
            GetComponent<Language>().LogoutPopupHeader,
            MaterialIconHelper.GetIcon(MaterialIconEnum.EXIT_TO_APP),
            null,
            GetComponent<Language>().No);
    }

    public void OnMenuUpdateChannelsClick()
    {
        // Confirming refetches all channel data from the server through UpdateMovieLiveSeries.
        DialogManager.ShowAlert(GetComponent<Language>().RefreshPopup, () => this.UpdateMovieLiveSeries(), GetComponent<Language>().Yes, GetComponent<Language>().RefreshPopupHeader, MaterialIconHelper.GetIcon(MaterialIconEnum.QUESTION_ANSWER), null, GetComponent<Language>().No);
    }

    public void OnMenuUpdateEpgsClick()
    {
        // Confirming asks APIhandler to install the EPG.
        DialogManager.ShowAlert(GetComponent<Language>().EpgPopup, () => this.APIhandlerInstance.InstallEPG(), GetComponent<Language>().Yes, GetComponent<Language>().EpgPopupHeader, MaterialIconHelper.GetIcon(MaterialIconEnum.QUESTION_ANSWER), null, GetComponent<Language>().No);
    }

    public void OnMovieSeriesPlayResumeClick()
    {
        // The content title is passed as the dialog title. Resume calls SetRecentWatchTime(1) and
        // start over calls SetRecentWatchTime(0), so playback begins only after a choice.
        DialogManager.ShowAlert(GetComponent<Language>().RecentWatchPopupHeading, () => this.SetRecentWatchTime(1), GetComponent<Language>().RecentWatchPopupResume, RecentWatchPopup, MaterialIconHelper.GetIcon(MaterialIconEnum.MOVIE), () => this.SetRecentWatchTime(0), GetComponent<Language>().RecentWatchPopupStart);
    }



    #endregion Dialog_Management_Methods








}
