using System;
using System.Linq;
using Complete;
using UnityEngine;
using Xunit;
using State = CommonValues.State;

/// <summary>
/// The players match and the team match: setup screens, the rounds on the table, the Score list;
/// then the rules a round rests on. Louise's default speed and direction are fixed, so the order
/// in which seats lose their coins on levels 1 to 3 is too.
/// </summary>
public class MatchTests : Game
{
    // The next StartMatch starts the game for play by touch.
    private bool touch;

    private static State Now => CommonValues.getGameState();

    private void Tap(int player, string button)
    {
        host.Button(true, player, button);
        host.Button(false, player, button);
    }

    private void RunUntil(Func<bool> done, int cap = 12000)
    {
        for (int frame = 0; !done(); frame++)
        {
            Assert.True(frame < cap, "not within " + cap + " frames; state " + Now);
            host.Run(1);
        }
    }

    /// <summary>Closes an info overlay: player 1's C, or in touch play a touch on the screen.</summary>
    private void CloseOverlay()
    {
        if (touch)
        {
            host.Tap();
        }
        else
        {
            Tap(1, "C");
        }
    }

    /// <summary>Logs in, switches mods on as the Garage would (mods), opens the screen, seats player
    /// 1 by its C (which also closes the overlay; in touch play a tap closes it and a click seats
    /// player 1), clicks the seats, then OK, the Rounds screen's overlay and OK, and closes the
    /// round's overlay.</summary>
    private void StartMatch(string screen, Action mods, params string[] seats)
    {
        StartOffline(touch);
        mods?.Invoke();
        host.Load(screen);
        CloseOverlay();
        foreach (string seat in touch ? seats.Prepend("Player1") : seats)
        {
            Assert.True(host.Click(seat));
        }
        Assert.True(host.Click("OkButton"));
        CloseOverlay();
        Assert.True(host.Click("OkButton"));
        Assert.Equal("Game", StandIn.Engine.ActiveSceneName);
        CloseOverlay();
    }

    /// <summary>The farm level bought and switched on in the Garage: Louise takes a coin a pass.</summary>
    private static void Farm()
    {
        CommonValues.iLevelModStateArray[0] = 1;
        CommonValues.iLevelModStateArray[1] = 0;
    }

    private static GameObject Seat(int n) => GameObject.Find("PlayerManager").GetComponent<PlayerManager>().activePlayerArray[n - 1];

    private static float Arm(int n) => Seat(n).GetComponent<Player>().playerArmArray[CommonValues.GameLevel].transform.eulerAngles.x;

    private static bool Swung(int n) => Math.Abs(Arm(n) - 335f) < 0.5f;

    private static bool AtRest(int n) => Math.Abs(Arm(n) - 5f) < 0.5f;

    private string Popup => host.TextOf("InstructionPanel/Message");

    /// <summary>Runs the round on to the Score scene and past its victory panel.</summary>
    private void RunToScoreList()
    {
        RunUntil(() => StandIn.Engine.ActiveSceneName == "Score" && GameObject.Find("VictoryPanel") == null);
        host.Run(1);
    }

    /// <summary>The Score list's entries in their order: (name text, score text).</summary>
    private (string name, string score)[] ScoreList()
    {
        Transform[] points = GameObject.Find("ScoreManager").GetComponent<ScoreManager2>().oPlayerScoreSpawnPointArray;
        return points.Where(p => p.childCount > 0 && p.GetChild(0).gameObject.activeSelf)
            .Select(p => (p.GetChild(0).Find("PlayerText").GetComponent<UnityEngine.UI.Text>().text, p.GetChild(0).Find("PlayerScore").GetComponent<UnityEngine.UI.Text>().text))
            .ToArray();
    }

    /// <summary>Plays rounds of new matches (Rounds' OK) until done holds, atPlay acting as each
    /// round starts; the game's draws are unseeded, so a round may end first.</summary>
    private void PlayUntil(Func<bool> done, Action atPlay = null)
    {
        for (int attempt = 0; ; attempt++)
        {
            Assert.True(attempt < 8, "not within eight rounds");
            if (attempt > 0)
            {
                host.Load("Rounds");
                Assert.True(host.Click("OkButton"));
            }
            RunUntil(() => Now == State.PLAY);
            atPlay?.Invoke();
            RunUntil(() => done() || Now == State.DRAWN || Now == State.GAMEOVER);
            if (done())
            {
                return;
            }
        }
    }

    [Fact]
    public void PlayersMatchPlaysThreeRoundsToTheScoreList()
    {
        StartMatch("Single", Farm, "Player2", "Player2", "Player3", "Player3", "Player4", "Player4");
        Assert.Equal(1, CommonValues.GameMode);
        Assert.Equal("3", host.TextOf("Countdown"));
        RunUntil(() => Now == State.SET);
        Assert.Equal("2", host.TextOf("Countdown"));
        RunUntil(() => Now == State.PLAY);
        Assert.DoesNotContain("Countdown:", host.Show());

        host.Button(true, 1, "Z");
        Assert.True(Swung(1));
        host.Button(false, 1, "Z");
        Assert.True(AtRest(1));
        RunUntil(() => Swung(2) || Swung(3) || Swung(4), 2000);
        RunUntil(() => CommonValues.iLouiseRounds == 1);
        Assert.Equal("1", host.TextOf("CounterText"));
        Assert.Contains(Seat(1).GetComponent<PlayerHealth>().activeCoinArray, coin => !coin.activeSelf);

        for (int round = 1; round <= 3; round++)
        {
            if (round > 1)
            {
                Assert.True(host.Click("ContinueButton"));
                RunUntil(() => Now == State.PLAY);
            }
            RunUntil(() => Now == State.GAMEOVER);
            Assert.Equal(1, CommonValues.PlayerParameterArray.Count(p => p.state == 1));
            RunToScoreList();
            Assert.Equal(round + "/3", host.TextOf("RoundsText"));
            var list = ScoreList();
            Assert.Equal(new[] { "1. ", "2. ", "3. ", "4. " }, list.Select(e => e.name.Substring(0, 3)));
            Assert.Equal(new[] { 3 * round, 2 * round, round, 0 }.Select(s => "SCORE: " + s), list.Select(e => e.score));
        }

        Assert.False(host.Click("ContinueButton"));
        Assert.True(host.Click("MainMenuButton"));
        Assert.Equal("MainMenu", StandIn.Engine.ActiveSceneName);
        Assert.Equal(State.MENU, Now);
        // The next match starts from round 0 with no points.
        host.Load("Single");
        Assert.True(host.Click("OkButton"));
        Assert.True(host.Click("OkButton"));
        Assert.Equal(0, CommonValues.iNumberOfRounds);
        Assert.All(CommonValues.PlayerParameterArray, p => Assert.Equal(0, p.score));
        NoExceptions();
    }

    [Fact]
    public void TeamMatchRanksTheTeams()
    {
        // Seat 1 plays for team 1; COMs: seat 2 team 2, seat 3 team 1, seat 4 team 2.
        StartMatch("Team", Farm, Enumerable.Repeat("Player2", 6).Concat(Enumerable.Repeat("Player3", 5)).Concat(Enumerable.Repeat("Player4", 6)).ToArray());
        Assert.Equal(2, CommonValues.GameMode);
        Assert.Equal(new[] { 1, 2, 1, 2 }, CommonValues.PlayerParameterArray.Take(4).Select(p => p.team));
        Assert.Equal(2, CommonValues.TeamParameterArray[0].active_member);
        Assert.Equal(2, CommonValues.TeamParameterArray[1].active_member);
        RunUntil(() => Now == State.PLAY);
        Color red = CommonValues.PlayerParameterArray[0].color, blue = CommonValues.PlayerParameterArray[1].color;
        Assert.Equal(red, Seat(3).GetComponent<Player>().playerState.color);
        Assert.Equal(blue, Seat(4).GetComponent<Player>().playerState.color);
        Assert.Equal("Team2", Seat(4).transform.Find("FarmArm").GetComponent<MeshRenderer>().material.name);

        RunUntil(() => Now == State.GAMEOVER);
        int lost = CommonValues.TeamParameterArray[0].active_member == 0 ? 1 : 2;
        Assert.Equal(0, CommonValues.TeamParameterArray[lost - 1].active_member);
        RunToScoreList();
        var list = ScoreList();
        Assert.Equal(4, list.Length);
        int[] teams = CommonValues.PlayerParameterArray.Take(4).OrderBy(p => p.team_ranking).Select(p => p.team).ToArray();
        Assert.Equal(3 - lost, teams[0]);
        Assert.Equal(teams[0], teams[1]);
        Assert.Equal(new[] { "1. ", "1. ", "2. ", "2. " }, list.Select(e => e.name.Substring(0, 3)));
        Assert.Equal(list[0].score, list[1].score);
        Assert.NotEqual(list[1].score, list[2].score);
        Assert.Equal(lost == 1 ? blue : red, GameObject.Find("PlayerScore1").transform.Find("PlayerText").GetComponent<UnityEngine.UI.Text>().color);
        NoExceptions();
    }

    [Fact]
    public void OkNeedsTwoTeamsOrTwoPlayers()
    {
        StartOffline();
        host.Load("Team");
        Tap(1, "C");
        Assert.True(host.Click("Player2"));
        Assert.Equal(new[] { 1, 1 }, CommonValues.PlayerParameterArray.Take(2).Select(p => p.team));
        Assert.False(host.Click("OkButton"));
        Assert.True(host.Click("Player2"));
        Assert.True(host.Click("OkButton"));
        Assert.Equal("Rounds", StandIn.Engine.ActiveSceneName);
        Assert.Equal(2, CommonValues.GameMode);

        // Seats keep their modes: seat 1 goes on to COM, seat 2 from player to COM to off.
        host.Load("Single");
        Tap(1, "C");
        Assert.True(host.Click("Player2"));
        Assert.True(host.Click("Player2"));
        Assert.False(host.Click("OkButton"));
        Assert.True(host.Click("Player2"));
        Assert.True(host.Click("Player3"));
        Assert.True(host.Click("OkButton"));
        Assert.Equal("Rounds", StandIn.Engine.ActiveSceneName);
        Assert.Equal(1, CommonValues.GameMode);

        // Back on the Team screen seat 3, which no team holds, is off: the round has seats 1 and 2.
        // Six presses of seat 2's C make it a COM of team 2, shown as one.
        host.Load("Team");
        for (int press = 0; press < 6; press++)
        {
            Tap(2, "C");
        }
        Assert.Equal("ComTeam2", GameObject.Find("Player2").GetComponent<UnityEngine.UI.Image>().sprite.name);
        Assert.True(host.Click("OkButton"));
        Tap(1, "C");
        Assert.True(host.Click("OkButton"));
        Tap(1, "C");
        RunUntil(() => Now == State.PLAY);
        Assert.Equal(new[] { 1, 2 }, CommonValues.PlayerParameterArray.Where(p => p.state == 1).Select(p => p.index));
        NoExceptions();
    }

    [Fact]
    public void HoldingASwingTooLongSitsOutALap()
    {
        foreach (bool byTouch in new[] { false, true })
        {
            touch = byTouch;
            StartMatch("Single", null, "Player2", "Player2");
            RunUntil(() => Now == State.PLAY);
            Action<bool> hold = down =>
            {
                if (byTouch)
                {
                    Assert.True(host.Touch("Player_1", down));
                }
                else
                {
                    host.Button(down, 1, "Z");
                }
            };
            hold(true);
            Assert.True(Swung(1));
            host.Run(25);
            Assert.True(AtRest(1));
            Assert.Equal("MUST SIT OUT ONE ROUND !", Popup);
            int laps = CommonValues.iLouiseRounds;
            hold(false);
            hold(true);
            Assert.True(AtRest(1));
            hold(false);
            RunUntil(() => CommonValues.iLouiseRounds == laps + 1, 1500);
            hold(true);
            Assert.True(Swung(1));
            // In the lap after a sit-out, holding too long sits out again.
            host.Run(25);
            Assert.True(AtRest(1));
            hold(false);
            NoExceptions();
        }
    }

    [Fact]
    public void AFallenPlayerMayComeBackAsAGhost()
    {
        StartMatch("Single", () => CommonValues.iPlayerModStateArray[2] = 0, "Player2", "Player2", "Player3", "Player3", "Player4", "Player4");
        // Seats 3 and 4 lose all their coins over the edge (below height 4), as falling would.
        PlayUntil(() => CommonValues.PlayerParameterArray[2].state == 2 || CommonValues.PlayerParameterArray[3].state == 2, () =>
        {
            foreach (int seat in new[] { 3, 4 })
            {
                foreach (GameObject coin in Seat(seat).GetComponent<PlayerHealth>().activeCoinArray)
                {
                    coin.transform.position += Vector3.down * 2f;
                }
            }
            RunUntil(() => CommonValues.PlayerParameterArray[2].state == 0 && CommonValues.PlayerParameterArray[3].state == 0, 100);
            Assert.Equal(State.PLAY, Now);
        });
        host.Run(1);
        Assert.Equal("IS BACK IN GAME !", Popup);
        NoExceptions();
    }

    [Fact]
    public void ThreeCleanLapsProtectForOneLap()
    {
        StartMatch("Single", () => CommonValues.iPlayerModStateArray[3] = 0, "Player2", "Player2");
        RunUntil(() => Now == State.PLAY);
        GameObject shield = Seat(1).transform.Find("PlayerProtection").gameObject;
        Assert.False(shield.activeSelf);
        RunUntil(() => CommonValues.iLouiseRounds == 3);
        host.Run(1);
        Assert.True(shield.activeSelf);
        Assert.True(Seat(2).transform.Find("PlayerProtection").gameObject.activeSelf);
        Assert.Equal("IS PROTECTED FOR ONE ROUND !", Popup);
        RunUntil(() => CommonValues.iLouiseRounds == 4);
        host.Run(1);
        Assert.False(shield.activeSelf);
        NoExceptions();
    }

    [Fact]
    public void OnTheMeadowAPlayerOutShowsNoCoin()
    {
        // The meadow level shows coin slots 2 to 4 of four.
        StartMatch("Single", () => { CommonValues.iLevelModStateArray[0] = 1; CommonValues.iLevelModStateArray[3] = 0; }, "Player2", "Player2");
        RunUntil(() => Now == State.GAMEOVER);
        int fallen = CommonValues.PlayerParameterArray[0].state == 0 ? 1 : 2;
        Assert.All(Seat(fallen).GetComponent<PlayerHealth>().activeCoinArray, coin => Assert.False(coin.activeSelf));
        NoExceptions();
    }

    [Fact]
    public void TwoPlayersSwapPlacesAndControllers()
    {
        StartMatch("Single", () => CommonValues.iPlayerModStateArray[5] = 0, "Player2", "Player3", "Player4");
        Vector3[] seats = null;
        PlayUntil(() => Now == State.BREAK, () => seats = Enumerable.Range(1, 4).Select(n => Seat(n).transform.position).ToArray());
        int[] moved = Enumerable.Range(1, 4).Where(n => !Seat(n).activeSelf).ToArray();
        Assert.Equal(2, moved.Length);
        host.Run(1);
        Assert.Equal("CHANGE THE PLACE !", Popup);
        Assert.Equal(new[] { "PLAYER " + moved[0], "PLAYER " + moved[1] }.OrderBy(s => s), new[] { host.TextOf("InstructionPanel/Name"), host.TextOf("InstructionPanel/Name2") }.OrderBy(s => s));
        RunUntil(() => Now == State.PLAY, 400);
        Assert.Equal(seats[moved[1] - 1], Seat(moved[0]).transform.position);
        Assert.Equal(seats[moved[0] - 1], Seat(moved[1]).transform.position);
        // The controller of the seat a player now sits at swings that player's arm.
        host.Button(true, moved[1], "Z");
        Assert.True(Swung(moved[0]));
        Assert.True(AtRest(moved[1]));
        NoExceptions();
    }

    [Fact]
    public void NoPlacesSwapAfterTheRoundEnds()
    {
        // Seats 1 to 3 play for team 1, seat 4 for team 2. In each round team 2 falls off the table
        // two seconds before the first swap is due, 20 s after the round's scene loads; three
        // team 1 players are left to swap.
        StartMatch("Team", () => CommonValues.iPlayerModStateArray[5] = 0, Enumerable.Repeat("Player2", 5).Concat(Enumerable.Repeat("Player3", 5)).Concat(Enumerable.Repeat("Player4", 6)).ToArray());
        for (int round = 1; round <= 3; round++)
        {
            if (round > 1)
            {
                Assert.True(host.Click("ContinueButton"));
            }
            host.Run(900);
            foreach (GameObject coin in Seat(4).GetComponent<PlayerHealth>().activeCoinArray)
            {
                coin.transform.position += Vector3.down * 2f;
            }
            RunUntil(() => Now == State.GAMEOVER, 10);
            host.Run(150);
            Assert.Equal(State.GAMEOVER, Now);
            RunToScoreList();
        }
        NoExceptions();
    }

    [Fact]
    public void TimeUpEndsTheRoundDrawn()
    {
        StartMatch("Single", null, "Player2", "Player2", "Player3", "Player3");
        RunUntil(() => Now == State.DRAWN);
        Assert.Equal("0:00", host.TextOf("TimeText"));
        Assert.Equal(3, CommonValues.PlayerParameterArray.Count(p => p.state == 1));
        RunToScoreList();
        Assert.All(ScoreList(), e => Assert.Equal(("1. ", "SCORE: 0"), (e.name.Substring(0, 3), e.score)));
        Assert.Equal(3, ScoreList().Length);
        NoExceptions();
    }

    [Fact]
    public void HoldingCAndZOrTheExitLeavesForTheMainMenu()
    {
        StartMatch("Single", null, "Player2", "Player2");
        RunUntil(() => Now == State.PLAY);
        host.Button(true, 1, "C");
        host.Button(true, 1, "Z");
        host.Run(100);
        Assert.Equal("Game", StandIn.Engine.ActiveSceneName);
        host.Button(false, 1, "Z");
        Assert.Equal(0f, GameObject.Find("MainMenuBar").GetComponent<UnityEngine.UI.Image>().fillAmount);
        host.Button(true, 1, "Z");
        host.Run(150);
        Assert.Equal("MainMenu", StandIn.Engine.ActiveSceneName);
        Assert.Equal(State.MENU, Now);

        touch = true;
        StartMatch("Single", null, "Player2", "Player2");
        Assert.True(host.Touch("MainMenuTouch", true));
        host.Run(150);
        Assert.Equal("MainMenu", StandIn.Engine.ActiveSceneName);
        Assert.Equal(State.MENU, Now);
        NoExceptions();
    }
}
