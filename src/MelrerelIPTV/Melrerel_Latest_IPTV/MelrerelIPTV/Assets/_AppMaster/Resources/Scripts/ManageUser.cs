/*
 * Shows one saved account as a clickable list entry and logs in with it. Init must run first: it
 * fills the labels and stores the USERDATA that every later handler reads. A left click shows the
 * progress bar and starts Login, which requests the login endpoint, stores the parsed reply in the
 * shared APIhandler and then either shows a toast and hides the progress bar, or starts channel
 * loading. A right click opens the logout panel and records this account's key (username plus url)
 * for deletion. Hovering enlarges the entry; pressing, releasing or leaving restores its normal
 * size.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ManageUser : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
    private USERDATA userdata;
    [SerializeField]
    private Text nickname_text, Url_txt, userName_text, CreationData;

    public void Init(USERDATA userdata)
    {
        // Clears any onClick listeners on the attached Button. Clicks on this entry are handled
        // through OnPointerClick.
        GetComponent<Button>().onClick.RemoveAllListeners();
        this.userdata = userdata;
        nickname_text.text = userdata.user_info.nickName;
        Url_txt.text = "URL : " + userdata.server_info.url;
        userName_text.text = "USER : " + userdata.user_info.username;
    }

    IEnumerator Login()
    {
        string CreateUrl = userdata.server_info.server_protocol + "://" + userdata.server_info.url + ":" + userdata.server_info.port + "/" + GameController.Instance.APIhandlerInstance.loginApi + "username=" + Uri.EscapeDataString(userdata.user_info.username) + "&password=" + Uri.EscapeDataString(userdata.user_info.password);

        using (WWW www = new WWW(CreateUrl))
        {
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                // Overwrites the shared logininfo with this reply before the checks below, so a
                // rejected login still replaces it.
                GameController.Instance.APIhandlerInstance.logininfo = JsonUtility.FromJson<USERDATA>(www.text);
                // Checks run in this order: auth 0 means bad credentials, then "Expired", then
                // "Disabled", then any other status that is not "Active" shows the server's own
                // message.
                if (GameController.Instance.APIhandlerInstance.logininfo.user_info.auth == 0)
                {
                    GameController.Instance.UIControllerInstance.ProgressBar.SetActive(false);
                    MaterialUI.ToastManager.Show(GameController.Instance.GetComponent<Language>().LoginInvalidUserPassPopup, 2f, Color.white, Color.black, 36); //Invalid Username or Password
                    yield return www.error;
                }

                else if (GameController.Instance.APIhandlerInstance.logininfo.user_info.status == "Expired")
                {
                    GameController.Instance.UIControllerInstance.ProgressBar.SetActive(false);
                    MaterialUI.ToastManager.Show(GameController.Instance.GetComponent<Language>().LoginAccountStatusExpiredPopup, 2f, Color.white, Color.black, 36); //Your account has been suspended
                    yield return www.error;
                }

                else if (GameController.Instance.APIhandlerInstance.logininfo.user_info.status == "Disabled")
                {
                    GameController.Instance.UIControllerInstance.ProgressBar.SetActive(false);
                    MaterialUI.ToastManager.Show(GameController.Instance.GetComponent<Language>().LoginAccountStatusDisablePopup, 2f, Color.white, Color.black, 36); //Your account is disabled
                    yield return www.error;
                }

                else if (GameController.Instance.APIhandlerInstance.logininfo.user_info.status != "Active")
                {
                    GameController.Instance.UIControllerInstance.ProgressBar.SetActive(false);
                    MaterialUI.ToastManager.Show(GameController.Instance.APIhandlerInstance.logininfo.user_info.message, 2f, Color.white, Color.black, 36);
                    yield return www.error;
                }

                else
                {
                    // On first use, seeds the last-update time one day in the past so the check
                    // below asks for a channel refresh.
                    if (!PlayerPrefs.HasKey("ChannelAutoUpdate"))
                    {
                        PlayerPrefs.SetString("ChannelAutoUpdate", DateTime.Now.AddDays(-1).ToString());
                    }
                    // The key is username + url, the same form used for currentDeleteUser. The
                    // refresh flag is true only when PlayerChannelAutoUpdate is 0 (GetInt also
                    // returns 0 when the key is missing) and the stored time is more than a day
                    // old. For example, a value seeded yesterday at this hour is earlier than Now
                    // minus one day taken a moment later, so the first login refreshes.
                    GameController.Instance.GetChannels(userdata.user_info.username + userdata.server_info.url, CreateURL(), PlayerPrefs.GetInt("PlayerChannelAutoUpdate") == 0 && DateTime.Parse(PlayerPrefs.GetString("ChannelAutoUpdate")) < DateTime.Now.AddDays(-1));
                }
            }
            else
            {
                // Network or HTTP failure: hides the progress bar and shows Unity's error text.
                GameController.Instance.UIControllerInstance.ProgressBar.SetActive(false);
                MaterialUI.ToastManager.Show(www.error, 2f, Color.white, Color.black, 36);
            }
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Left starts a login, right prepares deletion; other buttons do nothing.
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            GameController.Instance.UIControllerInstance.ProgressBar.SetActive(true);
            StartCoroutine(Login());
        }
        else if (eventData.button == PointerEventData.InputButton.Right)
        {
            GameController.Instance.logout.SetActive(true);
            GameController.Instance.currentDeleteUser = userdata.user_info.username + userdata.server_info.url;
        }
    }

    /// <summary>
    /// Returns only the base address, without the login path. Any protocol other than exactly
    /// "http" produces https.
    /// </summary>
    string CreateURL()
    {
        if (userdata.server_info.server_protocol == "http")
        {
            return "http://" + userdata.server_info.url + ":" + userdata.server_info.port;
        }
        else
        {
            return "https://" + userdata.server_info.url + ":" + userdata.server_info.port;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        transform.localScale = Vector3.one * 1.1f;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        transform.localScale = Vector3.one;
    }
    /// <summary>
    /// Press and release also reset the scale, so pressing cancels the hover enlargement.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        transform.localScale = Vector3.one;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        transform.localScale = Vector3.one;
    }
}
