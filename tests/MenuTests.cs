/*
 * Drives the menu scenes through the shared host and checks the results in CommonValues,
 * PlayerPrefs, the authentication service and cloud save. Each test begins with Start or
 * StartOffline. Login types a name and password and clicks OnlineButton. Account signs an account
 * up straight through the service, can save cloud data for it, and then signs out, so the game's
 * own login later finds an account that already exists. BuyChicks is the only path to currency: it
 * sets billing to answer paid for exactly one purchase.
 */
using System.Collections.Generic;
using Unity.Services.Authentication;
using Unity.Services.CloudSave;
using UnityEngine;
using Xunit;

/// <summary>
/// The menu screens through the host: online login, Names, Shop, Garage and its mod screens, and
/// the purchase data saved and loaded again.
/// </summary>
public class MenuTests : Game
{
    /// <summary>
    /// Expected for both a password with no capital or special character ("secret12") and one of
    /// only five characters ("Sec1!").
    /// </summary>
    private const string PasswordRules = "THE PASSWORD SHOULD BE AT LEAST 8 CHARACTERS LONG AND NEEDS ONE CAPITAL LETTER, ONE LOWERCASE LETTER, ONE NUMBER AND ONE SPECIAL CHARACTER";

    [Fact]
    public void OnlineLoginSignsUpANewNameAndSignsInAKnownOne()
    {
        Start();
        // No account named BEN exists yet, so this login signs up; the typed "b en" comes back
        // with its space dropped and in capitals.
        Login("b en", "Secret1!");
        Assert.Equal("BEN", host.TextOf("PlayerName"));
        Assert.Null(host.TextOf("LoginName/Text"));
        Assert.False(CommonValues.bPopUpActive);

        Start();
        // The id is kept from the sign-up, so the check below shows that this login signed in to
        // the existing account and did not make a new one.
        string anna = Account("ANNA", "Secret1!");
        Login("anna", "Secret1!");
        Assert.Equal("ANNA", host.TextOf("PlayerName"));
        Assert.Equal(anna, AuthenticationService.Instance.PlayerId);
        NoExceptions();
    }

    [Fact]
    public void OnlineLoginRefusalsKeepThePanelOpen()
    {
        // The right name with a wrong password is refused with an empty message, unlike the rule
        // and empty-field cases below.
        Assert.Equal("", Refused("anna", "Secret1?"));
        Assert.Equal(PasswordRules, Refused("ben", "secret12"));
        Assert.Equal(PasswordRules, Refused("ben", "Sec1!"));
        Assert.Equal("PLEASE ENTER A PLAYER NAME AND A PASSWORD", Refused("", "Secret1!"));
        NoExceptions();
    }

    [Fact]
    public void NamesAreFilteredSavedAndReadBackAfterARestart()
    {
        StartOffline();
        host.Load("Names");
        Assert.Equal("GIVE YOUR PLAYER A NAME", host.TextOf("InfoPanelEnglish/Info"));
        Dismiss();
        Assert.Null(host.TextOf("InfoPanelEnglish/Info"));
        // The field filters as it types: "ace b-1" keeps the hyphen but loses the space and is put
        // in capitals.
        Assert.True(host.Type("PlayerName1", "ace b-1"));
        Assert.Equal("ACEB-1", host.TextOf("PlayerName1/Text"));
        Assert.False(host.Type("PlayerName5", "x"));
        Assert.True(host.Click("BackButton"));
        Assert.Equal("MainMenu", StandIn.Engine.ActiveSceneName);

        // A second offline start stands for a restart, so the name must come from saved data, not
        // from the scene just left.
        StartOffline();
        Assert.Equal("ACEB-1", CommonValues.PlayerParameterArray[0].name);
        host.Load("Names");
        Assert.Equal("ACEB-1", host.TextOf("PlayerName1/Placeholder"));
        Assert.Equal("PLAYER 2", host.TextOf("PlayerName2/Placeholder"));
        NoExceptions();
    }

    [Fact]
    public void ShopPopupGoesToBillingAndUnpaidAddsNoChicks()
    {
        StartOffline();
        host.Load("Shop");
        Assert.Equal("BUY \"CHICKS\" AND UNLOCK NEW GAME-OPTIONS", host.TextOf("InfoPanelEnglish/Info"));
        Dismiss();
        Assert.True(host.Click("Currency2"));
        Assert.Equal("BUY \"250 CHICKS\" ?", host.TextOf("PurchasePanel/Message"));
        // Billing does not answer paid here, so OK closes the popup and adds nothing.
        Assert.True(host.Click("PurchasePanel/OkButton"));
        Assert.Null(host.TextOf("PurchasePanel/Message"));
        Assert.Equal(0, CommonValues.iGameCurrency);

        BuyChicks("Currency2");
        Assert.Equal(250, CommonValues.iGameCurrency);
        Assert.True(host.Click("BackButton"));
        Assert.Equal("MainMenu", StandIn.Engine.ActiveSceneName);
        NoExceptions();
    }

    [Fact]
    public void GarageUnlocksAModWithEnoughChicksAndTogglesIt()
    {
        StartOffline();
        BuyChicks("Currency2");
        host.Load("Garage");
        Assert.Equal("MODIFY THE GAME THE WAY YOU ENJOY IT THE MOST", host.TextOf("InfoPanelEnglish/Info"));
        Dismiss();
        Assert.True(host.Click("LouiseModsButton"));
        Assert.Equal("LouiseMods", StandIn.Engine.ActiveSceneName);
        Dismiss();
        Assert.Equal("SPEED CHANGES", host.TextOf("GameMod2/Text"));
        Assert.False(host.Click("GameMod1"));

        Assert.True(host.Click("GameMod2"));
        Assert.Equal("UNLOCK \"SPEED CHANGES\" ?", host.TextOf("PurchasePanel/Message"));
        // While the unlock popup is open the mod's state is 4; OK turns it on (1) and takes 100
        // chicks, 250 to 150.
        Assert.Equal(4, CommonValues.iLouiseModStateArray[1]);
        Assert.True(host.Click("PurchasePanel/OkButton"));
        Assert.Equal(1, CommonValues.iLouiseModStateArray[1]);
        Assert.Equal(150, CommonValues.iGameCurrency);

        // Once bought, each click toggles between on (1) and off (0), and the saved
        // comma-separated string follows: its second entry goes 0, then 1.
        Assert.True(host.Click("GameMod2"));
        Assert.Equal(0, CommonValues.iLouiseModStateArray[1]);
        Assert.StartsWith("0,0,", PlayerPrefs.GetString("LouiseMods"));
        Assert.True(host.Click("GameMod2"));
        Assert.StartsWith("0,1,", PlayerPrefs.GetString("LouiseMods"));
        Assert.True(host.Click("BackButton"));
        Assert.Equal("Garage", StandIn.Engine.ActiveSceneName);
        NoExceptions();
    }

    [Fact]
    public void TooFewChicksLeaveOnlyCancelAndTheModLocked()
    {
        StartOffline();
        host.Load("PlayerMods");
        Dismiss();
        Assert.True(host.Click("GameMod2"));
        Assert.Equal("YOU DON'T HAVE ENOUGH CHICKS!", host.TextOf("PurchasePanel/Message"));
        Assert.False(host.Click("PurchasePanel/OkButton"));
        // The pending state 4 is already saved while the popup is open.
        Assert.StartsWith("0,4,", PlayerPrefs.GetString("PlayerMods"));
        // Back here does not wait for the popup; the mod stays locked.
        Assert.True(host.Click("BackButton"));
        Assert.Equal(4, CommonValues.iPlayerModStateArray[1]);
        Assert.True(host.Click("CancelButton"));
        // Cancel puts the unbought mod back to 2 and closes the popup.
        Assert.Equal(2, CommonValues.iPlayerModStateArray[1]);
        Assert.Null(host.TextOf("PurchasePanel/Message"));

        host.Load("Shop");
        Dismiss();
        // Cancel and then an unpaid OK on the first product both leave the currency at 0.
        Assert.True(host.Click("Currency1"));
        Assert.True(host.Click("CancelButton"));
        Assert.True(host.Click("Currency1"));
        Assert.True(host.Click("PurchasePanel/OkButton"));
        Assert.Equal(0, CommonValues.iGameCurrency);
        NoExceptions();
    }

    [Fact]
    public void PurchaseDataOutlastsARestart()
    {
        StartOffline();
        BuyChicks("Currency2");
        host.Load("GameMods");
        Dismiss();
        Assert.True(host.Click("GameMod3"));
        Assert.True(host.Click("PurchasePanel/OkButton"));
        // The mod is bought (1) and then toggled off, so 0 is what gets saved.
        Assert.True(host.Click("GameMod3"));

        Start();
        // Before the offline login the level mod still shows 2; the saved 0 and the 100 chicks
        // left after the purchase load only on OfflineButton.
        Assert.Equal(2, CommonValues.iLevelModStateArray[2]);
        Assert.True(host.Click("OfflineButton"));
        Assert.Equal(0, CommonValues.iLevelModStateArray[2]);
        Assert.Equal(100, CommonValues.iGameCurrency);
        NoExceptions();
    }

    [Fact]
    public void CloudSaveKeepsThePurchaseDataOfAnOnlineLogin()
    {
        Start();
        Login("ben", "Secret1!");
        BuyChicks("Currency2");
        // Cloud data is kept per player id, with the currency saved as the string "250".
        Assert.Equal("250", CloudSaveService.Instance.Data.Player.saved[AuthenticationService.Instance.PlayerId]["Currency"]);

        // An account saved in the cloud by an earlier run: its data replace the local ones at login.
        Start();
        // The second entry of the saved "Level" string, 0, becomes level mod 1; the cloud currency
        // replaces the local value and is written to PlayerPrefs too.
        Account("ANNA", "Secret1!", new Dictionary<string, object> { { "Level", "0,0,2,2,3,3,3,3,3,3," }, { "Currency", "150" } });
        Login("anna", "Secret1!");
        Assert.Equal(150, CommonValues.iGameCurrency);
        Assert.Equal(0, CommonValues.iLevelModStateArray[1]);
        Assert.Equal("150", PlayerPrefs.GetString("Currency"));
        NoExceptions();
    }

    private void Login(string name, string password)
    {
        Assert.True(host.Type("LoginName", name));
        Assert.True(host.Type("LoginPassword", password));
        Assert.True(host.Click("OnlineButton"));
    }

    /// <summary>A fresh start with the account ANNA made in an earlier run; the login is refused:
    /// the panel stays open and nobody is signed in. Returns the panel's message.</summary>
    private string Refused(string name, string password)
    {
        // Each refusal starts fresh, so the account ANNA exists and no earlier failed attempt
        // carries over.
        Start();
        Account("ANNA", "Secret1!");
        Login(name, password);
        Assert.False(AuthenticationService.Instance.IsSignedIn);
        Assert.True(CommonValues.bPopUpActive);
        return host.TextOf("LoginPanel/Message");
    }

    /// <summary>An account made in an earlier run (with what it saved in the cloud), signed out;
    /// returns its player id.</summary>
    private static string Account(string name, string password, Dictionary<string, object> cloud = null)
    {
        AuthenticationService.Instance.SignUpWithUsernamePasswordAsync(name, password).Wait();
        string id = AuthenticationService.Instance.PlayerId;
        if (cloud != null)
        {
            CloudSaveService.Instance.Data.Player.SaveAsync(cloud).Wait();
        }
        // Signing out leaves the game's own login to start with nobody signed in.
        AuthenticationService.Instance.SignOut();
        return id;
    }

    /// <summary>Buys a product in the shop with billing answering paid (the only way to chicks).</summary>
    private void BuyChicks(string product)
    {
        host.Load("Shop");
        Dismiss();
        Billing.Store.answerPaid = true;
        Assert.True(host.Click(product));
        Assert.True(host.Click("PurchasePanel/OkButton"));
        // Resetting it keeps any later purchase in the same test unpaid.
        Billing.Store.answerPaid = false;
    }
}
