using System;
using System.IO;
using Complete;
using UnityEngine;
using Xunit;
using Engine = StandIn.Engine;
using State = CommonValues.State;

/// <summary>
/// The arcade through the host: the level select, a round against the COMs, and the next level
/// unlocked by a won round only.
/// </summary>
public class ArcadeTests : Game
{
    [Fact]
    public void AWonLevelUnlocksTheNextAndGoesBackToTheLevelSelect()
    {
        StartOffline();
        host.Load("Arcade");
        Assert.Equal("TAKE ON DIFFERENT CHALLENGES AND UNLOCK NEW LEVELS", host.TextOf("InfoPanelEnglish/Info"));
        Dismiss();
        Assert.False(host.Click("ArcadeLevel2"));
        Assert.True(host.Click("OkButton"));
        Assert.Equal("ArcadeGame", Engine.ActiveSceneName);
        Dismiss();

        WinRound();
        Assert.True(host.Click("ArcadeLevel2"));
        Assert.StartsWith("0,1,3,", PlayerPrefs.GetString("ArcadeLevel"));
        NoExceptions();
    }

    [Fact]
    public void ALostRoundUnlocksNothing()
    {
        // Level 4 reached in an earlier session, with Louise's hide and seek on; a team match set
        // up first leaves GameMode 2 and two players counted.
        Saved("1,1,1,0,3,3,3,3,3,3,", "0,2,0,3,2,3,3,3,3,3,");
        StartOffline();
        host.Load("Team");
        Dismiss();
        Assert.True(host.Click("Player2"));
        Assert.True(host.Click("Player2"));
        Assert.True(host.Click("OkButton"));
        host.Load("Arcade");
        Dismiss();
        Assert.True(host.Click("OkButton"));
        Dismiss();

        // Louise takes a coin at each seat she passes (none in the first second of play, when she
        // passes seat 2): the player is the first of four out.
        RunUntil(() => CommonValues.getGameState() == State.PLAY);
        host.Run(700);
        Assert.False(GameObject.Find("LouiseObject").GetComponent<MeshRenderer>().enabled);
        RoundEnds(State.GAMEOVER);
        Assert.Equal(4, CommonValues.PlayerParameterArray[0].ranking_last_game);
        Assert.False(host.Click("ArcadeLevel5"));
        Assert.StartsWith("1,1,1,0,3,", PlayerPrefs.GetString("ArcadeLevel"));
        NoExceptions();
    }

    [Fact]
    public void OnlyOneLevelCanBeSelected()
    {
        Saved("0,1,1,3,3,3,3,3,3,3,");
        StartOffline();
        host.Load("Arcade");
        Assert.True(host.Click("ArcadeLevel1"));
        Assert.Equal(0, CommonValues.iArcadeStateArray[0]);
        Dismiss();
        Assert.True(host.Click("ArcadeLevel2"));
        Assert.Equal(1, CommonValues.iArcadeStateArray[1]);
        Assert.True(host.Click("ArcadeLevel1"));
        Assert.True(host.Click("ArcadeLevel3"));
        Assert.True(host.Click("ArcadeLevel2"));
        Assert.False(host.Click("ArcadeLevel4"));
        Assert.StartsWith("1,1,0,3,", PlayerPrefs.GetString("ArcadeLevel"));

        // Level 3: one COM, three rounds.
        Assert.True(host.Click("OkButton"));
        Assert.Equal("ArcadeGame", Engine.ActiveSceneName);
        Assert.Equal(3, CommonValues.iMaxNumberOfRounds);
        Assert.Equal(1, CommonValues.NumberOfBots);
        Dismiss();
        RunUntil(() => CommonValues.getGameState() == State.PLAY);
        host.Button(true, 1, "Z");
        host.Button(true, 1, "C");
        host.Run(150);
        Assert.Equal("MainMenu", Engine.ActiveSceneName);
        Assert.Equal(State.MENU, CommonValues.getGameState());
        NoExceptions();
    }

    [Fact]
    public void TheLastLevelDoesNotGoPastTheArrays()
    {
        Saved("0,1,1,1,1,1,1,1,1,1,");
        StartOffline();
        host.Load("Arcade");
        Dismiss();
        Assert.True(host.Click("OkButton"));
        Dismiss();

        // A lower level won again unlocks nothing; the tenth (which keeps the last level's
        // settings) neither.
        WinRound();
        Assert.True(host.Click("ArcadeLevel1"));
        Assert.True(host.Click("ArcadeLevel10"));
        Assert.True(host.Click("OkButton"));
        WinRound();
        Assert.Equal(10, CommonValues.iArcadeLevel);
        Assert.Equal("1,1,1,1,1,1,1,1,1,0,", PlayerPrefs.GetString("ArcadeLevel"));
        NoExceptions();
    }

    /// <summary>Progress saved by an earlier session (arcade levels, and the Louise mods if given),
    /// read at login.</summary>
    private void Saved(string arcade, string louise = "0,2,2,3,2,3,3,3,3,3,") =>
        File.WriteAllText(prefsPath, "ArcadeLevel\t" + arcade + "\nLevelMods\t0,2,2,2,3,3,3,3,3,3,\nLouiseMods\t" + louise + "\n");

    /// <summary>Plays a level-0 round to victory: COM 1's coins are knocked off the table (the
    /// stand-in's physics moves none).</summary>
    private void WinRound()
    {
        RunUntil(() => CommonValues.getGameState() == State.PLAY);
        foreach (GameObject coin in GameObject.Find("PlayerManager").GetComponent<ArcadePlayerManager>().activePlayerArray[1].GetComponent<PlayerHealth>().activeCoinArray)
        {
            coin.transform.position = Vector3.zero;
        }
        RoundEnds(State.VICTORY);
    }

    /// <summary>Plays until the round ends as given; the level select comes back six seconds
    /// later.</summary>
    private void RoundEnds(State outcome)
    {
        RunUntil(() => CommonValues.getGameState() == outcome);
        host.Run(295);
        Assert.Equal("ArcadeGame", Engine.ActiveSceneName);
        host.Run(10);
        Assert.Equal("Arcade", Engine.ActiveSceneName);
        Assert.Equal(State.MENU, CommonValues.getGameState());
    }

    private void RunUntil(Func<bool> done)
    {
        for (int frame = 0; frame < 5000 && !done(); frame++)
        {
            host.Run(1);
        }
        Assert.True(done());
    }
}
