/*
 * Checks offline login from the main menu: the typed name shows uppercased without its space, and
 * going offline closes the login panel and shows no logged-in player.
 */
using Xunit;

public class LoginTests : Game
{
    [Fact]
    public void OfflineLoginClosesThePanelAndShowsTheMenu()
    {
        Start();
        Assert.Contains("PlayerName: NOT LOGGED IN", host.Show());

        Assert.True(host.Type("LoginName", "ab c"));
        Assert.Equal("ABC", host.TextOf("LoginName/Text"));
        Assert.True(host.Click("OfflineButton"));
        host.Run(1);

        Assert.Null(host.TextOf("LoginName/Text"));
        Assert.Equal("NOT\nLOGGED IN", host.TextOf("PlayerName"));
        Assert.False(CommonValues.bPopUpActive);
        NoExceptions();
    }
}
