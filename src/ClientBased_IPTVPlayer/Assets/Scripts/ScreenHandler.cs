/*
 * Shows one of four panels at a time. OpenPanel activates the requested panel and deactivates the
 * other three. LoginSuccessful rebuilds the saved-user list from DataHandler every time it is
 * called, then shows that list. ClearInputFields empties the four login inputs held by
 * UIController.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenHandler : MonoBehaviour
{
    public GameObject MagPortalLoginPanel, ClientLoginPanel, ManageUserPanel, DashboardPanel;
    public ManageUser ManageUserPrefab;
    /// <summary>
    /// These are the clones made by the last LoginSuccessful, kept so the next call can destroy
    /// them.
    /// </summary>
    private List<ManageUser> userEntries = new List<ManageUser>();

    public void OpenLoginPanel()
    {
        OpenPanel(MagPortalLoginPanel);
    }

    public void OpenLoginPanelClient()
    {
        OpenPanel(ClientLoginPanel);
    }

    public void ShowDashBoard()
    {
        OpenPanel(DashboardPanel);
    }

    /// <summary>
    /// the saved-users list, one entry per saved account
    /// </summary>
    public void LoginSuccessful()
    {
        foreach (ManageUser entry in userEntries)
        {
            // Old entries are destroyed first, so repeated calls do not stack duplicate rows.
            Destroy(entry.gameObject);
        }
        userEntries.Clear();
        foreach (USERDATA userdata in DataHandler.GetUsersdata().Values)
        {
            ManageUser entry = Instantiate(ManageUserPrefab, ManageUserPanel.transform);
            // Each row is named after the account's nickname, so two accounts with the same
            // nickname give two rows with the same name.
            entry.name = userdata.user_info.nickName;
            // The prefab may be kept inactive, so every clone is switched on explicitly.
            entry.gameObject.SetActive(true);
            entry.Init(userdata);
            userEntries.Add(entry);
        }
        OpenPanel(ManageUserPanel);
    }

    public void ClearInputFields()
    {
        UIController ui = GameController.Instance.UIControllerInstance;
        ui.NickName_InputField.text = "";
        ui.UserName_InputField.text = "";
        ui.Password_InputField.text = "";
        ui.Link_InputField.text = "";
    }

    private void OpenPanel(GameObject panel)
    {
        foreach (GameObject each in new[] { MagPortalLoginPanel, ClientLoginPanel, ManageUserPanel, DashboardPanel })
        {
            // Compares by reference, so exactly the requested panel ends up active.
            each.SetActive(each == panel);
        }
    }
}
