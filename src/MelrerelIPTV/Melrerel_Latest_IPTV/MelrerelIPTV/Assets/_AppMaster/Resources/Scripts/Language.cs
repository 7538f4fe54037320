/*
 * Holds references to on-screen Text labels from many panels, plus plain string fields for
 * headings, popups and toasts, and fills them with English wording when ChangeLanguage runs.
 * ChangeLanguage reads the selected index of the LanguageSlider dropdown and, for index 0, writes
 * most labels and strings in one pass. It also pushes an expiry prefix and EPG captions into
 * GameController.Instance. Last, it saves the index to PlayerPrefs. Every Text it writes must be
 * assigned in the Inspector, since each is dereferenced without a null check.
 */
using UnityEngine;
using UnityEngine.UI;

public class Language : MonoBehaviour
{
    [SerializeField]
    public GameObject LanuagePanel;

    /// <summary>
    /// Its value, the zero-based index of the chosen option, picks the switch branch in
    /// ChangeLanguage and is the number saved to PlayerPrefs.
    /// </summary>
    [SerializeField]
    public Dropdown LanguageSlider;

    //--------------------------DasboardPanel---------------

    [Header("DasboardPanel")]
    [SerializeField]
    public Text Live, Movies, Series, Catchup, Logout;

    //--------------------------ClientLoginPanel---------------

    [Header("ClientLoginPanel")]

    [SerializeField]
    public Text LoginDetails, UserNamePlaceholder, PasswordPlaceholder, RememberMe, LoginButton;

    //--------------------------MagPortalLoginPanel---------------

    [Header("MagPortalLoginPanel")]

    [SerializeField]
    public Text MagLoginDetails, NickNamePlaceholder, Linkplaceholder, ManageUser, MagUserNamePlaceholder, MagPasswordPlaceholder, AddUserButton;

    //--------------------------ManageUserPanel---------------

    [Header("ManageUserPanel")]

    [SerializeField]
    public Text MUHeadingtext;


    //--------------------------ChannelList---------------

    [Header("ChannelList")]
    public string LiveTvHeading;
    /// <summary>
    /// ChangeLanguage sets the LiveTvHeading string but never writes this label, so it keeps
    /// whatever text it has in the scene.
    /// </summary>
    [SerializeField]
    public Text ChLHeadingtext;

    [SerializeField]
    public Text SearchBarPlaceholder;

    [SerializeField]
    public Text ChLNoRecordFound, CatSearchBarPlaceholder;

    //--------------------------Movies---------------

    [Header("Movies")]
    [SerializeField]
    public Text MNoRecordFound;



    //--------------------------Catchup---------------

    [Header("Catchup")]
    [SerializeField]
    public Text CatchupHeading, CatchupChannelHeading;


    //--------------------------UserAccountInfo---------------

    [Header("UserAccountInfo")]

    [SerializeField]
    public Text Headingtext, IbluserName, IblAccountStatus, IblExpiryDate, IsTrial, IblActiveConnection, IblCreatedAt, IblMaxConnection;


    //--------------------------VideoPanel_Live_UMP---------------

    [Header("VideoPanel_Live_UMP")]
    [SerializeField]
    public Text LiveTvNowInfo, LiveTvNextInfo, LiveTvError;

    //--------------------------CategoryMenuPanel---------------

    [Header("CategoryMenuPanel")]
    [SerializeField]
    public Text CatHome, CatMovies, CatSeries, CatRefreshChannelsMoviesandSeries, CatEPG, CatAccount, CatSettings, CatLogout;

    //----------------------- EPGPanel-----------------

    [Header("EPGPanel")]
    [SerializeField]
    public Text EpgNoRecordFound;

    //----------------------- SettingsPanel-----------------

    [Header("SettingsPanel")]
    [SerializeField]
    public Text SelectLanguage, Automation, AutoUpChMoviesSeries, StreamFormat, Subtitle, Audio;

    //-------POPUPS--------

    [Header("POPUPS")]


    [HideInInspector]
    public string LogoutPopupHeader;

    /// <summary>
    /// These hidden strings are not bound to any label. They keep their serialized value until
    /// ChangeLanguage overwrites them, and nothing in this class displays them.
    /// </summary>
    [HideInInspector]
    public string LogoutPopup;


    [HideInInspector]
    public string DeletePopupHeader;

    [HideInInspector]
    public string DeletePopup;

    [HideInInspector]
    public string LoaderPopupHeader;
    [HideInInspector]
    public string LoaderPopup;

    [HideInInspector]
    public string RefreshPopupHeader;
    [HideInInspector]
    public string RefreshPopup;

    [HideInInspector]
    public string RefreshLoaderPopupHeader;
    [HideInInspector]
    public string RefreshLoaderPopup;

    [HideInInspector]
    public string RefreshSuccessToastPopup;
    [HideInInspector]
    public string ExitPopupHeader;

    [HideInInspector]
    public string ExitPopup;

    [HideInInspector]
    public string PlayerReconnetingToast;
    [HideInInspector]
    public string PlayerPopupHeader;
    [HideInInspector]
    public string PlayerPopup;
    [HideInInspector]
    public string PlayerNextButton;
    [HideInInspector]
    public string PlayerRetryButton;
    [HideInInspector]
    public string PlayerClosePopupHeader;
    [HideInInspector]
    public string PlayerClosePopup;

    [HideInInspector]
    public string LoginInvalidUserPassPopup;
    [HideInInspector]
    public string LoginAccountStatusExpiredPopup;
    [HideInInspector]
    public string LoginAccountStatusDisablePopup;
    [HideInInspector]
    public string LoginUserAddedPopup;
    [HideInInspector]
    public string FillNicknameToast;
    [HideInInspector]
    public string FillUsernameToast;
    [HideInInspector]
    public string FillPasswordToast;
    [HideInInspector]
    public string FillLinkToast;
    [HideInInspector]
    public string EpgPopupHeader;
    [HideInInspector]
    public string EpgPopup;
    [HideInInspector]
    public string EpgLoader;
    [HideInInspector]
    public string EpgSuccessToast;


    /// <summary>
    /// ChangeLanguage gives this label the same "NO CHANNELS FOUND" text as ChLNoRecordFound and
    /// CatchupCatNoRecordFound.
    /// </summary>
    [SerializeField]
    public Text CategoryNoRecordFound;



    [SerializeField]
    public Text MoviesNoRecordFound;
    /// <summary>
    /// The heading is kept as a string, but its empty-list message is a Text reference. So
    /// ChangeLanguage changes the message on screen directly and only stores the heading.
    /// </summary>
    [HideInInspector]
    public string MoviesHeading;

    //------------------Series------


    [HideInInspector]
    public string SeriesHeading;
    [SerializeField]
    public Text SeriesNoRecordFound;

    //------------------Episode------
    [HideInInspector]
    public string EpisodeHeading;
    [SerializeField]
    public Text EpisodeNoRecordFound;

    [HideInInspector]
    public string CatchupCatHead;
    [SerializeField]
    public Text CatchupCatNoRecordFound, CatchupNoRecordFound;
    /// <summary>
    /// Several strings are declared on one line. ChangeLanguage fills the resume-prompt wording in
    /// its settings section and Yes and No at the very end.
    /// </summary>
    [HideInInspector]
    public string  RecentWatchPopupHeading, RecentWatchPopupStart, RecentWatchPopupResume, Yes, No;


    /// <summary>
    /// Takes no arguments and reads the dropdown's current value itself, so calling it again after
    /// the selection changes re-applies the texts for the new index.
    /// </summary>
    public void ChangeLanguage()
    {

        // For example, with the first dropdown option selected the value is 0 and the English
        // branch runs. Any other value matches no case, leaves every text as it was, and still
        // reaches the PlayerPrefs save below.
        switch (LanguageSlider.value)
        {
            // Assignments run in panel order, and the dashboard lines come first. A failure at the
            // expiry-date call therefore stops everything after it, including the saved
            // preference.
            case 0: //English

                {
                    //---------------DasboardPanel---------------

                    this.Live.text = "LIVE TV";
                    this.Movies.text = "MOVIES";
                    this.Series.text = "SERIES";
                    this.Catchup.text = "CATCH UP";
                    this.Logout.text = "LOGOUT";
                    // The prefix is stored on the shared GameController before SetExpDate is
                    // called. That call then has this value in place if it reads Expiration.
                    GameController.Instance.Expiration = "Expire : ";
                    // This dereferences CurrentUserData.user_info. If either is null, the method
                    // throws here, before the login, EPG, settings and popup texts are written and
                    // before the index is saved.
                    GameController.Instance.UIControllerInstance.SetExpDate(GameController.Instance.CurrentUserData.user_info.exp_date);

                    //---------------ClientLoginPanel------------

                    this.LoginDetails.text = "SIGN IN";
                    this.UserNamePlaceholder.text = "Username";
                    this.PasswordPlaceholder.text = "Password";
                    this.RememberMe.text = "Remember me";
                    this.LoginButton.text = "SIGN IN";

                    //---------------MagPortalLoginPanel------------

                    this.MagLoginDetails.text = "SIGN UP";
                    this.NickNamePlaceholder.text = "Name";
                    this.MagUserNamePlaceholder.text = "Username";
                    this.MagPasswordPlaceholder.text = "Password";
                    this.Linkplaceholder.text = "URL";
                    this.AddUserButton.text = "SIGN UP";
                    this.ManageUser.text = "USER LIST";

                    //---------------ManageUserPanel------------

                    this.MUHeadingtext.text = "USER LIST";

                    //---------------ChannelList------------

                    LiveTvHeading = "LIVE TV";
                    this.SearchBarPlaceholder.text = "Search Channels...";
                    this.ChLNoRecordFound.text = "NO CHANNELS FOUND";
                    this.CatSearchBarPlaceholder.text = "Search Category...";

                    //---------------UserAccountInfo------------

                    this.Headingtext.text = "ACCOUNT DETAILS";
                    this.IbluserName.text = "Username :";
                    this.IblAccountStatus.text = "Account Status :";
                    this.IblExpiryDate.text = "Expiry Date :";
                    this.IblCreatedAt.text = "Created At :";
                    this.IsTrial.text = "Is Trial :";
                    this.IblActiveConnection.text = "Active Connection :";
                    this.IblMaxConnection.text = "Max Connection :";

                    //---------------VideoPanel_Live_UMP------------

                    this.LiveTvNowInfo.text = "No EPG found";
                    this.LiveTvNextInfo.text = "No EPG found";
                    this.LiveTvError.text = "There was a problem while palying";

                    //---------------CategoryMenuPanel------------

                    this.CatHome.text = "HOME";
                    this.CatMovies.text = "MOVIES";
                    this.CatSeries.text = "SERIES";
                    this.CatRefreshChannelsMoviesandSeries.text = "UPDATE";
                    this.CatEPG.text = "EPG";
                    this.CatAccount.text = "CATCH UP";
                    this.CatSettings.text = "SETTINGS";
                    this.CatLogout.text = "LOGOUT";

                    //---------------EPGPanel------------

                    GameController.Instance.EpgStartTime = "START TIME";
                    GameController.Instance.EpgEndTime = "END TIME";
                    GameController.Instance.EpgTitle = "TITLE";
                    GameController.Instance.EpgDesc = "DESCRIPTION";
                    this.EpgNoRecordFound.text = "NO RECORDS FOUND";
                    GameController.Instance.EpgPanelBtnInstallEpg = "Install EPG";
                    GameController.Instance.EpgPanelBtnUpdateEpg = "Update EPG";

                    //---------------SettingsPanel------------

                    this.SelectLanguage.text = "Language";
                    this.Automation.text = "Auto Update";
                    this.AutoUpChMoviesSeries.text = "Live TV, Movies & Series";
                    this.StreamFormat.text = "Stream Format";
                    // The resume-prompt strings are assigned in the settings section between label
                    // updates. They are plain fields, so they change nothing on screen by
                    // themselves.
                    RecentWatchPopupHeading = "Do you want to resume?";
                    RecentWatchPopupStart = "BEGIN";
                    RecentWatchPopupResume = "RESUME";
                    this.Subtitle.text = "SUBTITLE";
                    this.Audio.text = "AUDIO";

                    //---------------POPUPS------------

                    this.LoaderPopupHeader = "LOADING";
                    this.LoaderPopup = "Please wait...";
                    this.LogoutPopupHeader = "SIGNING OUT";
                    this.LogoutPopup = "Are you sure you want to sign out?";
                    this.DeletePopupHeader = "CONFIRM DELETE";
                    this.DeletePopup = "Are you sure you want to delete?";
                    this.RefreshPopupHeader = "CONFIRM UPDATING";
                    this.RefreshPopup = "Are you sure you want to update Live TV, Movies & Series?";
                    this.RefreshLoaderPopupHeader = "DOWNLOADING";
                    this.RefreshLoaderPopup = "Downloading Live TV, Movies & Series...";
                    this.RefreshSuccessToastPopup = "Live TV, Movies and Series updated successfully";
                    this.ExitPopupHeader = "EXIT";
                    this.ExitPopup = "Are you sure you want to exit the application?";
                    this.PlayerReconnetingToast = "An error occurred";
                    this.PlayerPopupHeader = "Sorry, this video cannot be played";
                    this.PlayerPopup = "There was a problem while playing.";
                    this.PlayerNextButton = "NEXT";
                    this.PlayerRetryButton = "RETRY";
                    this.PlayerClosePopupHeader = "WARNING";
                    this.PlayerClosePopup = "Are you sure you want to close this window?";
                    this.LoginInvalidUserPassPopup = "Invalid Username or Password";
                    this.LoginAccountStatusExpiredPopup = "Your account has been suspended";
                    this.LoginAccountStatusDisablePopup = "Your account is disabled";
                    this.LoginUserAddedPopup = "User Added Successfully";
                    this.FillNicknameToast = "Please enter any name!";
                    this.FillUsernameToast = "Please enter username!";
                    this.FillPasswordToast = "Please enter password!";
                    this.FillLinkToast = "Please enter URL!";
                    this.EpgPopupHeader = "EPG";
                    this.EpgPopup = "Are you sure you want to download EPG?";
                    this.EpgLoader = "Downloading EPG...";
                    this.EpgSuccessToast = "EPG downloaded successfully";

                    //movies

                    this.MoviesHeading = "MOVIES";

                    //Series

                    this.SeriesHeading = "SERIES";

                    //Episodes


                    this.EpisodeHeading = "EPISODE";

                    // This heading, like MoviesHeading, SeriesHeading and EpisodeHeading above, is
                    // only stored as a string.
                    this.CatchupCatHead = "CATCHUP";

                    this.CategoryNoRecordFound.text = "NO CHANNELS FOUND";


                    this.MoviesNoRecordFound.text = "NO MOVIES FOUND";

                    this.SeriesNoRecordFound.text = "NO SERIES FOUND";
                    this.EpisodeNoRecordFound.text = "NO EPISODE FOUND";


                    this.CatchupCatNoRecordFound.text = "NO CHANNELS FOUND";
                    this.CatchupNoRecordFound.text = "NO CATCHUP FOUND";
                    // Yes and No are set last, so they are assigned only when every earlier line
                    // in this branch has succeeded.
                    this.Yes = "YES";
                    this.No = "NO";

                    break;
                }
        }

        // Stores the dropdown index, not a language name, under the "PlayerLanguage" key.
        // PlayerPrefs keeps it across sessions, and with no matching case it stores an index whose
        // texts were never applied.
        PlayerPrefs.SetInt("PlayerLanguage", LanguageSlider.value);

    }

}
