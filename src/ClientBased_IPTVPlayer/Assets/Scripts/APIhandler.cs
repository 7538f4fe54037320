/*
 * Talks to the IPTV panel's player_api.php and xmltv.php endpoints through Unity coroutines and
 * writes the results into GameController.Instance and DataHandler storage. Each public method
 * builds a request URL and starts a coroutine. Each coroutine waits on a WWW request, and Failed
 * stops it on any error after hiding the progress bar and showing the error as a toast. Accounts,
 * channel lists and EPG data are all stored under one key: the username joined to the server's
 * url. DownloadChannels, DownloadEPG and DownloadSeriesInfo read the account from
 * GameController.CurrentUserData, so it must be set before any of them runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using MaterialUI;
using UnityEngine;

public class APIhandler : MonoBehaviour
{
    /// <summary>
    /// Ends in "?" so callers append the query straight after it, starting with "username=".
    /// </summary>
    public string loginApi = "player_api.php?";
    public USERDATA logininfo;

    /// <summary>
    /// Unity's JsonUtility cannot read a bare JSON array, so FromJsonList wraps each array reply as
    /// the list field of this class.
    /// </summary>
    [Serializable]
    private class JsonList<T>
    {
        public List<T> list;
    }

    public void Login_Method(string username, string password, string link, string nickname)
    {
        // Username and password are escaped so characters such as & or = cannot split the query; a
        // password "a&b" is sent as "a%26b".
        StartCoroutine(Login(link + "/" + loginApi + "username=" + Uri.EscapeDataString(username) + "&password=" + Uri.EscapeDataString(password), nickname));
    }

    public void GetUserChannels(string username, string password, string url)
    {
        GameController.Instance.UIControllerInstance.ProgressBar.SetActive(true);
        // The base url is kept apart because it is passed on to GameController.GetChannels; the
        // api string ends in "&action=" so each action name can be appended to it.
        StartCoroutine(DownloadChannels(url, url + "/" + loginApi + "username=" + Uri.EscapeDataString(username) + "&password=" + Uri.EscapeDataString(password) + "&action="));
    }

    public void InstallEPG()
    {
        GameController.Instance.UIControllerInstance.ProgressBar.SetActive(true);
        StartCoroutine(DownloadEPG());
    }

    public void CallSeriesInfo(string seriesId)
    {
        StartCoroutine(DownloadSeriesInfo(seriesId));
    }

    IEnumerator Login(string url, string nickname)
    {
        // Reads the popup texts from a Language component that must sit on the same GameObject.
        Language language = GetComponent<Language>();
        using (WWW www = new WWW(url))
        {
            yield return www;
            if (Failed(www))
            {
                yield break;
            }
            GameController.Instance.UIControllerInstance.ProgressBar.SetActive(false);
            logininfo = JsonUtility.FromJson<USERDATA>(www.text);
            // The checks run in order: a failed auth wins over any status, and any status other
            // than "Active", "Expired" or "Disabled" shows the server's own message.
            if (logininfo.user_info.auth == 0)
            {
                Toast(language.LoginInvalidUserPassPopup); //Invalid Username or Password
            }
            else if (logininfo.user_info.status == "Expired")
            {
                Toast(language.LoginAccountStatusExpiredPopup);
            }
            else if (logininfo.user_info.status == "Disabled")
            {
                Toast(language.LoginAccountStatusDisablePopup);
            }
            else if (logininfo.user_info.status != "Active")
            {
                Toast(logininfo.user_info.message);
            }
            else
            {
                string key = logininfo.user_info.username + logininfo.server_info.url;
                logininfo.user_info.nickName = nickname;
                Dictionary<string, USERDATA> users = DataHandler.GetUsersdata();
                // An existing entry for the key is replaced, so logging in again refreshes the
                // stored account and nickname.
                users[key] = logininfo;
                DataHandler.SaveUsersdata(users);
                Dictionary<string, FAVDATA> fav = DataHandler.GetFavInfo();
                // Favourites are created only for a new key, so a repeated login keeps the saved
                // ones.
                if (!fav.ContainsKey(key))
                {
                    fav[key] = new FAVDATA();
                    DataHandler.SaveFav(fav);
                }
                PlayerPrefs.SetInt("PlayerLoginOnce", 1);
                Toast(language.LoginUserAddedPopup);
                GameController.Instance.ScreenHandlerInstance.LoginSuccessful();
                GameController.Instance.UIControllerInstance.ManageUserVisiablity(true);
            }
        }
    }

    IEnumerator DownloadChannels(string url, string api)
    {
        // The replies array is filled in this order and read back by index below, so both lists
        // must change together.
        string[] actions = { "get_live_categories", "get_vod_categories", "get_series_categories", "get_series" };
        string[] replies = new string[actions.Length];
        for (int i = 0; i < actions.Length; i++)
        {
            using (WWW www = new WWW(api + actions[i]))
            {
                yield return www;
                // The first failed request ends the download, and nothing from the earlier replies
                // is saved.
                if (Failed(www))
                {
                    yield break;
                }
                replies[i] = www.text;
            }
        }
        ServerAPIDATA channels = new ServerAPIDATA();
        channels.categories_LiveStream = FromJsonList<Categories>(replies[0]);
        channels.categories_Movie = FromJsonList<Categories>(replies[1]);
        channels.categories_SeriesStream = FromJsonList<Categories>(replies[2]);
        channels.available_channels_SeriesStream = FromJsonList<AvailableChannel_Stream>(replies[3]);
        USERDATA user = GameController.Instance.CurrentUserData;
        DataHandler.SaveChannelInfo(user.user_info.username + user.server_info.url, channels);
        PlayerPrefs.SetString("ChannelAutoUpdate", DateTime.Now.ToString());
        Toast(GetComponent<Language>().RefreshSuccessToastPopup);
        // GetInt gives 0 for a missing key, so the EPG is fetched after a refresh unless the
        // preference has been set to another value.
        if (PlayerPrefs.GetInt("PlayerAutoUpdateEpg") == 0)
        {
            InstallEPG();
        }
        GameController.Instance.GetChannels(user.user_info.username + user.server_info.url, url, false);
    }

    IEnumerator DownloadEPG()
    {
        USERDATA user = GameController.Instance.CurrentUserData;
        // The EPG address is built from the server_info the login returned, not from the link the
        // user typed.
        using (WWW www = new WWW(ServerUrl() + "/xmltv.php?username=" + Uri.EscapeDataString(user.user_info.username) + "&password=" + Uri.EscapeDataString(user.user_info.password)))
        {
            yield return www;
            if (Failed(www))
            {
                yield break;
            }
            EPGDATA epg = (EPGDATA)new XmlSerializer(typeof(EPGDATA)).Deserialize(new StringReader(www.text));
            DataHandler.SaveEpgData(user.user_info.username + user.server_info.url, epg);
            GameController.Instance.CurrentEPGData = epg;
            GameController.Instance.EpgPrograme = epg.epgProgramme;
            GameController.Instance.UIControllerInstance.ProgressBar.SetActive(false);
            Toast(GetComponent<Language>().EpgSuccessToast);
        }
    }

    IEnumerator DownloadSeriesInfo(string seriesId)
    {
        USERDATA user = GameController.Instance.CurrentUserData;
        using (WWW www = new WWW(ServerUrl() + "/" + loginApi + "username=" + Uri.EscapeDataString(user.user_info.username) + "&password=" + Uri.EscapeDataString(user.user_info.password) + "&action=get_series_info&series_id=" + seriesId))
        {
            yield return www;
            if (Failed(www))
            {
                yield break;
            }
            SeriesInfo info = JsonUtility.FromJson<SeriesInfo>(www.text);
            // Episodes arrive grouped by season number as string keys. Ordering by their integer
            // value puts season "10" after "2", which a string order would not, and SelectMany
            // flattens the seasons into one play list.
            GameController.Instance.Default_availableEpisode = info.episodes.OrderBy(season => int.Parse(season.Key)).SelectMany(season => season.Value).ToList();
            GameController.Instance.UIControllerInstance.ProgressBar.SetActive(false);
            GameController.Instance.Call_SeriesInfoGetSuccesFully();
        }
    }

    private string ServerUrl()
    {
        ServerInfo server = GameController.Instance.CurrentUserData.server_info;
        return server.server_protocol + "://" + server.url + ":" + server.port;
    }

    private List<T> FromJsonList<T>(string json)
    {
        return JsonUtility.FromJson<JsonList<T>>("{\"list\":" + json + "}").list;
    }

    /// <summary>
    /// Returns false only when the request has no error text. Otherwise it hides the progress bar,
    /// shows the error and returns true so the caller stops.
    /// </summary>
    private bool Failed(WWW www)
    {
        if (string.IsNullOrEmpty(www.error))
        {
            return false;
        }
        GameController.Instance.UIControllerInstance.ProgressBar.SetActive(false);
        Toast(www.error);
        return true;
    }

    private void Toast(string text)
    {
        // Shows a two-second toast: white panel, black text, font size 36.
        ToastManager.Show(text, 2f, Color.white, Color.black, 36);
    }
}
