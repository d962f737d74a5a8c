/// <summary>
/// Counts the seats of CommonValues.PlayerParameterArray, decides when a round is over and ranks
/// the players and teams at its end. Only the first MaxNumberOfPlayers seats take part.
/// </summary>
public static class CommonMethods
{
    /// <summary>
    /// Humans (mode 1 and 3) into NumberOfPlayers, COMs (mode 2) into NumberOfBots.
    /// </summary>
    public static void countNumberOfPlayer()
    {
        CommonValues.NumberOfPlayers = 0;
        CommonValues.NumberOfBots = 0;

        for (int i = 0; i < CommonValues.MaxNumberOfPlayers; i++)
        {
            if (CommonValues.PlayerParameterArray[i].mode == 1 || CommonValues.PlayerParameterArray[i].mode == 3)
            {
                CommonValues.NumberOfPlayers++;
            }
            else if (CommonValues.PlayerParameterArray[i].mode == 2)
            {
                CommonValues.NumberOfBots++;
            }
        }
    }

    /// <summary>
    /// Each team's member count among the seats with a mode, and the number of teams with at least
    /// one member into NumberOfTeams. Team n is TeamParameterArray[n - 1].
    /// </summary>
    public static void countNumberOfTeams()
    {
        CommonValues.NumberOfTeams = 0;

        for (int team = 0; team < CommonValues.MaxNumberOfTeams; team++)
        {
            CommonValues.TeamParameterArray[team].member = 0;
        }

        for (int i = 0; i < CommonValues.MaxNumberOfPlayers; i++)
        {
            int team = CommonValues.PlayerParameterArray[i].team;
            if (CommonValues.PlayerParameterArray[i].mode > 0 && team > 0 && team <= CommonValues.MaxNumberOfTeams)
            {
                CommonValues.TeamParameterArray[team - 1].member++;
            }
        }

        for (int team = 0; team < CommonValues.MaxNumberOfTeams; team++)
        {
            if (CommonValues.TeamParameterArray[team].member > 0)
            {
                CommonValues.NumberOfTeams++;
            }
        }
    }

    /// <summary>
    /// Seats with a state above 0 (ghosts included) into NumberOfActivePlayers, and their slot
    /// indexes into iPlayerIdAliveList.
    /// </summary>
    public static void countNumberOfActivePlayer()
    {
        CommonValues.NumberOfActivePlayers = 0;
        CommonValues.iPlayerIdAliveList.Clear();

        for (int i = 0; i < CommonValues.MaxNumberOfPlayers; i++)
        {
            if (CommonValues.PlayerParameterArray[i].state > 0)
            {
                CommonValues.NumberOfActivePlayers++;
                CommonValues.iPlayerIdAliveList.Add(i);
            }
        }
    }

    /// <summary>
    /// Arcade: seat 0 is the human. The human out gives GAMEOVER, otherwise every COM out gives
    /// VICTORY.
    /// </summary>
    public static void checkArcadeGameIsOver()
    {
        countNumberOfActivePlayer();

        if (!isStillIn(0))
        {
            CommonValues.setGameState(CommonValues.State.GAMEOVER);
            return;
        }

        for (int i = 1; i < CommonValues.MaxNumberOfPlayers; i++)
        {
            if (CommonValues.PlayerParameterArray[i].mode == 2 && isStillIn(i))
            {
                return;
            }
        }
        CommonValues.setGameState(CommonValues.State.VICTORY);
    }

    /// <summary>
    /// Local match: one player left (in team mode one team) gives GAMEOVER; none left, or the
    /// time up with more than one left, gives DRAWN.
    /// </summary>
    public static void checkGameIsOver()
    {
        countNumberOfActivePlayer();

        int playersLeft = 0;
        bool[] teamLeft = new bool[CommonValues.MaxNumberOfTeams];
        for (int i = 0; i < CommonValues.MaxNumberOfPlayers; i++)
        {
            if (isStillIn(i))
            {
                playersLeft++;
                int team = CommonValues.PlayerParameterArray[i].team;
                if (team > 0 && team <= CommonValues.MaxNumberOfTeams)
                {
                    teamLeft[team - 1] = true;
                }
            }
        }

        int sidesLeft = playersLeft;
        if (CommonValues.GameMode == 2)
        {
            sidesLeft = 0;
            for (int team = 0; team < teamLeft.Length; team++)
            {
                if (teamLeft[team])
                {
                    sidesLeft++;
                }
            }
        }

        if (playersLeft == 0)
        {
            CommonValues.setGameState(CommonValues.State.DRAWN);
        }
        else if (sidesLeft == 1)
        {
            CommonValues.setGameState(CommonValues.State.GAMEOVER);
        }
        else if (GameManager.time <= 0.0f)
        {
            CommonValues.setGameState(CommonValues.State.DRAWN);
        }
    }

    /// <summary>
    /// Ends the round's scoring: every player still in gets what the next one out would have got
    /// (PlayerHealth.OnDeath gives the n-th one out n - 1 points) and place 1 of the round. Then
    /// score_ranking over the totals: 1 is the best, equal totals share a place, the next place
    /// counts the players above it (1, 1, 3). Seats without a mode get 0.
    /// </summary>
    public static void setPlayerRanking()
    {
        for (int i = 0; i < CommonValues.MaxNumberOfPlayers; i++)
        {
            if (CommonValues.PlayerParameterArray[i].mode > 0 && isStillIn(i))
            {
                CommonValues.PlayerParameterArray[i].score += CommonValues.iNumberOfDeaths;
                CommonValues.PlayerParameterArray[i].death_ranking = CommonValues.iNumberOfDeaths;
                CommonValues.PlayerParameterArray[i].ranking_last_game = 1;
            }
        }

        for (int i = 0; i < CommonValues.MaxNumberOfPlayers; i++)
        {
            if (CommonValues.PlayerParameterArray[i].mode > 0)
            {
                int ranking = 1;
                for (int j = 0; j < CommonValues.MaxNumberOfPlayers; j++)
                {
                    if (CommonValues.PlayerParameterArray[j].mode > 0 && CommonValues.PlayerParameterArray[j].score > CommonValues.PlayerParameterArray[i].score)
                    {
                        ranking++;
                    }
                }
                CommonValues.PlayerParameterArray[i].score_ranking = ranking;
            }
            else
            {
                CommonValues.PlayerParameterArray[i].score_ranking = 0;
            }
        }

        CommonValues.iNumberOfDeaths = 0;
    }

    /// <summary>
    /// Team mode only: each member carries its team's total score (team_score) and the team's
    /// place among the teams in use (team_ranking), ranked like setPlayerRanking.
    /// </summary>
    public static void setTeamRanking()
    {
        if (CommonValues.GameMode != 2)
        {
            return;
        }

        int[] teamScore = new int[CommonValues.MaxNumberOfTeams];
        bool[] teamUsed = new bool[CommonValues.MaxNumberOfTeams];
        for (int i = 0; i < CommonValues.MaxNumberOfPlayers; i++)
        {
            int team = CommonValues.PlayerParameterArray[i].team;
            if (CommonValues.PlayerParameterArray[i].mode > 0 && team > 0 && team <= CommonValues.MaxNumberOfTeams)
            {
                teamScore[team - 1] += CommonValues.PlayerParameterArray[i].score;
                teamUsed[team - 1] = true;
            }
        }

        for (int i = 0; i < CommonValues.MaxNumberOfPlayers; i++)
        {
            int team = CommonValues.PlayerParameterArray[i].team;
            if (CommonValues.PlayerParameterArray[i].mode > 0 && team > 0 && team <= CommonValues.MaxNumberOfTeams)
            {
                int ranking = 1;
                for (int other = 0; other < CommonValues.MaxNumberOfTeams; other++)
                {
                    if (teamUsed[other] && teamScore[other] > teamScore[team - 1])
                    {
                        ranking++;
                    }
                }
                CommonValues.PlayerParameterArray[i].team_score = teamScore[team - 1];
                CommonValues.PlayerParameterArray[i].team_ranking = ranking;
            }
        }
    }

    /// <summary>
    /// Still in the round: state 1. A ghost (state 2) was already ranked when it fell and cannot
    /// fall again, so it no longer counts as left.
    /// </summary>
    private static bool isStillIn(int slot)
    {
        return CommonValues.PlayerParameterArray[slot].state == 1;
    }
}
