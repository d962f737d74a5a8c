using System;
using System.IO;
using Xunit;

// The engine stand-in and CommonValues are static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the host from a fresh engine, fresh CommonValues and an empty PlayerPrefs file.
/// </summary>
public abstract class Game : IDisposable
{
    protected readonly string prefsPath = Path.Combine(Path.GetTempPath(), "louise-" + Guid.NewGuid().ToString("N") + ".prefs");
    protected Host host;

    protected Host Start(bool touch = false, string scene = "MainMenu")
    {
        host = Host.Start(prefsPath, touch: touch, scene: scene);
        return host;
    }

    /// <summary>Starts at the main menu and logs in offline.</summary>
    protected Host StartOffline(bool touch = false)
    {
        Start(touch);
        Assert.True(host.Click("OfflineButton"));
        return host;
    }

    /// <summary>Starts at the main menu and logs in online as BEN, a new account.</summary>
    protected Host StartOnline(bool touch = false)
    {
        Start(touch);
        Assert.True(host.Type("LoginName", "ben"));
        Assert.True(host.Type("LoginPassword", "Secret1!"));
        Assert.True(host.Click("OnlineButton"));
        return host;
    }

    /// <summary>Presses C to take away a screen's info overlay.</summary>
    protected void Dismiss()
    {
        host.Button(true, 1, "C");
        host.Button(false, 1, "C");
    }

    protected static void NoExceptions() => Assert.Empty(StandIn.Engine.Exceptions);

    public void Dispose() => File.Delete(prefsPath);
}
