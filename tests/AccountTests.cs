using System.Collections.Generic;
using Xunit;

// Sign up, the saved-users list, picking, deleting and logging out.
public class AccountTests
{
    [Fact]
    public void SignUpSavesTheAccountAndListsIt()
    {
        using Player p = new Player();
        p.Start();
        List<string> printed = p.SignUp("alice");
        // The first four lines fix the order: the progress bar shows and hides around the request,
        // then the success toast, then the new entry under its nickname, which SignUp makes by
        // capitalising the first letter.
        Assert.Equal(new[] { "[shown] ProgressBar", "[hidden] ProgressBar", "[toast] User Added Successfully", "[shown] Alice" }, printed.GetRange(0, 4));
        Assert.Contains("[shown] ManageUserPanel", printed);
        Assert.Contains("[shown] ManageUserButton", printed);
        // The URL text carries the host without scheme or port, matching the suffix of the saved
        // key checked below.
        Assert.Equal("URL : 127.0.0.1", p.Show("Alice.Url_txt"));
        Assert.Equal("USER : alice", p.Show("Alice.userName_text"));
        Assert.Contains("alice127.0.0.1", DataHandler.GetUsersdata().Keys);
    }

    /// <summary>
    /// The rows cover an empty name, an empty password, a wrong password, and three users the
    /// server answers with a different account status.
    /// </summary>
    [Theory]
    [InlineData("", "secret", "Please enter any name!")]
    [InlineData("alice", "", "Please enter password!")]
    [InlineData("alice", "wrong", "Invalid Username or Password")]
    [InlineData("bob", "secret", "Your account has been suspended")]
    [InlineData("carol", "secret", "Your account is disabled")]
    [InlineData("dave", "secret", "Account banned: contact support")]
    public void RefusedSignUpsSayWhyAndSaveNothing(string user, string password, string toast)
    {
        using Player p = new Player();
        p.Start();
        // An empty name goes straight to the login command, because SignUp indexes the first
        // character and would throw on an empty string.
        List<string> printed = user == "" ? p.Run("GameController.LoginUser") : p.SignUp(user, password);
        Assert.Contains("[toast] " + toast, printed);
        // Whether or not the request showed the progress bar, it must not be left visible: shown
        // and hidden appear together or not at all.
        Assert.Equal(printed.Contains("[shown] ProgressBar"), printed.Contains("[hidden] ProgressBar"));
        // The absence of USERDATABASE.bin under DataPath shows that a refused sign-up writes no
        // users file.
        Assert.False(System.IO.File.Exists(p.DataPath + "/USERDATABASE.bin"));
    }

    [Fact]
    public void UnreachableServerShowsTheRequestError()
    {
        using Player p = new Player();
        p.Start();
        // The address is read before the server stops listening, so the sign-up targets a port
        // where nothing answers.
        string url = p.Url;
        p.StopServer();
        List<string> printed = p.SignUp("alice", "secret", url);
        // The bar is hidden just before the error toast; the toast text comes from the failed
        // request, so only its prefix is checked.
        Assert.Equal("[hidden] ProgressBar", printed[^2]);
        Assert.StartsWith("[toast] ", printed[^1]);
    }

    [Fact]
    public void PasswordWithSymbolsSignsUpAndDownloads()
    {
        using Player p = new Player();
        p.Start();
        // The password holds &, + and #, which change meaning inside a URL, so both login and the
        // later download must carry it intact.
        Assert.Contains("[toast] User Added Successfully", p.SignUp("frank", "me & you+1#"));
        Assert.Contains("[toast] Live TV, Movies and Series updated successfully", p.Pick("Frank"));
    }

    [Fact]
    public void NextStartOpensTheSavedUsers()
    {
        using Player p = new Player();
        p.Start();
        p.SignUp("alice");
        // The second Start reads the users file written by the sign-up, so the saved-users panel
        // opens instead of the sign-up panel.
        List<string> printed = p.Start();
        Assert.Contains("[shown] Alice", printed);
        Assert.Contains("[shown] ManageUserPanel", printed);
        Assert.DoesNotContain("[shown] MagPortalLoginPanel", printed);
    }

    [Fact]
    public void PickingASavedAccountChecksItsStatusAgain()
    {
        using Player p = new Player();
        p.Start();
        p.SignUp("alice");
        // Changing the stored password shows that picking a saved account logs in again with the
        // stored credentials.
        Dictionary<string, USERDATA> users = DataHandler.GetUsersdata();
        users["alice127.0.0.1"].user_info.password = "changed";
        DataHandler.SaveUsersdata(users);
        p.Start();
        Assert.Contains("[toast] Invalid Username or Password", p.Pick());
        // Restoring the password the server accepts lets the same pick reach the dashboard.
        users["alice127.0.0.1"].user_info.password = "secret";
        DataHandler.SaveUsersdata(users);
        p.Start();
        Assert.Contains("[shown] DashboardPanel", p.Pick());
    }

    [Fact]
    public void DeleteRemovesTheEntryAndTheLastOneOpensSignUp()
    {
        using Player p = new Player();
        p.Start();
        p.SignUp("alice");
        p.SignUp("erin");
        // A right click selects an entry for management and shows the logout control.
        Assert.Contains("[shown] logout", p.Run("pointer Click Erin Right"));
        // Delete removes only the selected entry; alice stays in the users file.
        Assert.DoesNotContain("[shown] Erin", p.Run("GameController.Delete"));
        Assert.Equal(new[] { "alice127.0.0.1" }, DataHandler.GetUsersdata().Keys);
        p.Run("pointer Click Alice Right");
        // Deleting the last entry leaves no saved users, so the sign-up panel opens.
        Assert.Contains("[shown] MagPortalLoginPanel", p.Run("GameController.Delete"));
        Assert.Empty(DataHandler.GetUsersdata());
    }

    [Fact]
    public void LogoutReturnsToTheSavedUsersWithFieldsCleared()
    {
        using Player p = new Player();
        p.Start();
        p.SignUp("alice");
        p.Pick();
        // Text typed into the name field before logging out must be gone afterwards.
        p.Run("UIController.UserName_InputField = typed");
        Assert.Contains("[dialog] SIGNING OUT: Are you sure you want to sign out? [YES/NO]", p.Run("GameController.ShowLogoutDialog"));
        Assert.Contains("[shown] ManageUserPanel", p.Run("yes"));
        Assert.Equal("", p.Show("UIController.UserName_InputField"));
    }
}
