/*
 * Checks what a start shows and what survives a restart: the first-run panel, English texts,
 * settings toggles and slider, the exit dialog, hover scaling and clearing of sign-up fields, each
 * driven through a Player and read back with show.
 */
using Xunit;

// Start, settings, exit, hover and focus.
public class StartTests
{
    [Fact]
    public void FirstStartOpensSignUpWithEnglishTextsAndClearsOldSettings()
    {
        using Player p = new Player();
        Assert.Contains("[shown] MagPortalLoginPanel", p.Start());
        Assert.Equal("LIVE TV", p.Show("Language.Live"));
        // With no saved users the manage-users button stays hidden.
        Assert.Equal("ManageUserButton hidden", p.Show("UIController.ManageUserButton"));
        p.Run("StreamFormatTs.isOn = true");
        // With no account saved, a stream format chosen before the restart is back to the default
        // afterwards.
        p.Start();
        Assert.Equal("True", p.Show("StreamFormatDefault.isOn"));
    }

    [Fact]
    public void SettingsAreKeptForTheNextStart()
    {
        using Player p = new Player();
        p.Start();
        p.SignUp("alice");
        // With an account saved, the stream format, both auto-update toggles and the language
        // slider persist across a start.
        p.Run("StreamFormatM3u8.isOn = true", "GameController.AutoUpdateToggleEpg = false", "GameController.AutoUpdateToggleChannel = false", "Language.LanguageSlider = 0");
        p.Start();
        Assert.Equal("True", p.Show("StreamFormatM3u8.isOn"));
        Assert.Equal("False", p.Show("StreamFormatDefault.isOn"));
        Assert.Equal("False", p.Show("GameController.AutoUpdateToggleEpg"));
        Assert.Equal("False", p.Show("GameController.AutoUpdateToggleChannel"));
        Assert.Equal("0", p.Show("Language.LanguageSlider"));
        // Changing them again overwrites the stored values rather than keeping the first ones.
        p.Run("StreamFormatTs.isOn = true", "GameController.AutoUpdateToggleEpg = true");
        p.Start();
        Assert.Equal("True", p.Show("StreamFormatTs.isOn"));
        Assert.Equal("True", p.Show("GameController.AutoUpdateToggleEpg"));
    }

    [Fact]
    public void EscapeAsksToExitAndYesQuits()
    {
        using Player p = new Player();
        p.Start();
        string dialog = "[dialog] EXIT: Are you sure you want to exit the application? [YES/NO]";
        Assert.Contains(dialog, p.Run("key Escape"));
        // No closes the dialog without quitting, and Escape can open it again.
        Assert.DoesNotContain("[quit]", p.Run("no"));
        Assert.Contains(dialog, p.Run("key Escape"));
        Assert.Contains("[quit]", p.Run("yes"));
    }

    /// <summary>
    /// Leaving, pressing and releasing the pointer each restore the normal scale and hide the hover
    /// panel.
    /// </summary>
    [Theory]
    [InlineData("Exit")]
    [InlineData("Down")]
    [InlineData("Up")]
    public void HoverEnlargesAndShowsItsPanelUntilThePointerLeavesOrPresses(string leave)
    {
        using Player p = new Player();
        p.Start();
        Assert.Contains("[shown] MouseHoverPanel", p.Run("ScreenHandler.ShowDashBoard", "pointer Enter MoviesButton"));
        // Hovering scales the button to 1.1 on every axis.
        Assert.Equal("(1.1, 1.1, 1.1)", p.Show("MoviesButton.transform.localScale"));
        Assert.Contains("[hidden] MouseHoverPanel", p.Run("pointer " + leave + " MoviesButton"));
        Assert.Equal("(1, 1, 1)", p.Show("MoviesButton.transform.localScale"));
    }

    [Fact]
    public void SignUpFieldsAreEmptyWhenThePanelOpensAgain()
    {
        using Player p = new Player();
        p.Start();
        // Typing, moving to the dashboard and reopening the login panel must leave the name field
        // empty.
        p.Run("UIController.UserName_InputField = typed", "ScreenHandler.ShowDashBoard", "ScreenHandler.OpenLoginPanel");
        Assert.Equal("", p.Show("UIController.UserName_InputField"));
    }
}
