/*
 * Runs a single-elimination bracket. StartTournament creates the players, and StartNextRound pairs
 * the active players whose rank equals the round number. UpdateStatus simulates matches in order
 * with a coin flip until it reaches one involving the user-controlled player, then flags it as the
 * user match. The caller reports that match through UpdateMatchResult, which raises the winner's
 * rank, deactivates the loser and advances tournamentMatchPosition. The call order is
 * StartTournament, StartNextRound while IsNextRoundReady, then UpdateStatus, with
 * UpdateMatchResult for the user's match before the next UpdateStatus; play stops once one active
 * player remains.
 */
using System.Collections.Generic;
using UnityEngine;

public class TournamentPlayer
{
    public bool active = true;
    public bool isUserControlled;
    public int playerId;
    public string name;
    /// <summary>
    /// The round a player plays next: it starts at 1 and each win adds one, so after round r a
    /// survivor has rank r+1.
    /// </summary>
    public int rank = 1;

    public TournamentPlayer(int id)
    {
        playerId = id;
    }
}

public class TournamentMatch
{
    public TournamentPlayer firstPlayer;
    public TournamentPlayer secondPlayer;
    private int result;

    public TournamentMatch(TournamentPlayer firstPlayer, TournamentPlayer secondPlayer)
    {
        this.firstPlayer = firstPlayer;
        this.secondPlayer = secondPlayer;
    }
}

public class Tournament
{
    private bool userMatchReady;
    /// <summary>
    /// Index of the next unplayed match in tournamentMatches.
    /// </summary>
    public int tournamentMatchPosition;
    private int round;
    private List<TournamentPlayer> tournamentPlayers = new List<TournamentPlayer>();
    public List<TournamentMatch> tournamentMatches = new List<TournamentMatch>();
    private bool tournamentStopped = true;

    public Tournament()
    {
    }

    public void StartTournament(int minDifficulty, int maxDifficulty, TournamentType tournamentType)
    {
        tournamentPlayers.Clear();
        tournamentMatches.Clear();
        tournamentMatchPosition = 0;
        userMatchReady = false;
        tournamentStopped = false;
        round = 0;

        Debug.Log("Starting tournament: " + (int)tournamentType + " players.");

        tournamentPlayers.Clear();
        // The integer value of tournamentType is used as the player count.
        for (int i = 0; i < (int)tournamentType; i++)
            tournamentPlayers.Add(new TournamentPlayer(i));
        // Index 7 is user controlled, so the type's value has to be at least 8 or this indexer
        // throws.
        tournamentPlayers[7].isUserControlled = true;
    }

    public void StopTournament()
    {
        tournamentStopped = true;
        Debug.Log("Stopping tournament");
    }

    public void UpdateStatus()
    {
        // Simulates non-user matches in order and stops at the first match involving the user or
        // at the end of the list; UpdateMatchResult advances the position, so each pass makes
        // progress.
        while (tournamentMatchPosition < tournamentMatches.Count)
        {
            TournamentMatch match = tournamentMatches[tournamentMatchPosition];
            if (match.firstPlayer.isUserControlled || match.secondPlayer.isUserControlled)
                break;
            bool firstPlayerWon = SimulateMatch(match);
            UpdateMatchResult(match, firstPlayerWon);
        }

        if (tournamentMatchPosition < tournamentMatches.Count)
        {
            TournamentMatch match = tournamentMatches[tournamentMatchPosition];
            Debug.Log("current match " + match.firstPlayer.playerId + " - " + match.secondPlayer.playerId);
            // The position stays on the user's match until UpdateMatchResult is called for it.
            userMatchReady = true;
        }
        else
            userMatchReady = false;

        int playersLeft = 0;
        // Ends as the index of the last active player, which is the winner only when exactly one
        // player remains.
        int winnerPlayerId = 0;
        for (int i = 0; i < tournamentPlayers.Count; i++)
        {
            if (tournamentPlayers[i].active)
            {
                playersLeft++;
                winnerPlayerId = i;
            }
        }

        if (playersLeft == 1)
        {
            tournamentStopped = true;
            Debug.Log("Player " + winnerPlayerId + " wins tournament!");
            return;
        }
    }

    public bool IsUserMatchReady()
    {
        return userMatchReady;
    }

    public bool IsNextRoundReady()
    {
        // True before any match of the round is played or after all are done, while the tournament
        // runs and no user match is waiting; position 0 with an empty match list also counts as
        // ready.
        return (tournamentMatchPosition == 0 || tournamentMatchPosition == tournamentMatches.Count) &&
               !tournamentStopped && !userMatchReady;
    }

    public void StartNextRound()
    {
        round++;
        tournamentMatches.Clear();
        Debug.Log("--- Round " + round);
        int i = 0;
        while (i < tournamentPlayers.Count)
        {
            TournamentPlayer firstPlayer = tournamentPlayers[i];
            // Pairs each eligible player with the next active player after it; e.g. in round 1
            // with 8 players the pairs are 0-1, 2-3, 4-5 and 6-7, and if 0, 3, 4 and 7 win, round
            // 2 pairs 0-3 and 4-7.
            if (firstPlayer.rank != round || !firstPlayer.active)
            {
                i++;
                continue;
            }

            int j = tournamentPlayers.FindIndex(i + 1, player => player.active == true);
            TournamentPlayer secondPlayer = tournamentPlayers[j];
            // Resumes after the paired player so that no one is placed in two matches.
            i = j + 1;
            tournamentMatches.Add(new TournamentMatch(firstPlayer, secondPlayer));
        }
        Debug.Log(tournamentMatches.Count + " matches.");
        tournamentMatchPosition = 0;
    }

    private bool SimulateMatch(TournamentMatch tournamentMatch)
    {
        // Range with int arguments excludes the upper bound, so it yields 0 or 1 and the first
        // player wins half the time.
        return UnityEngine.Random.Range(0, 2) == 0;
    }

    public void UpdateMatchResult(TournamentMatch tournamentMatch, bool firstPlayerWon)
    {
        if (firstPlayerWon)
        {
            Debug.Log(tournamentMatch.firstPlayer.playerId + " vs " + tournamentMatch.secondPlayer.playerId + " -> " +
                      tournamentMatch.firstPlayer.playerId + " wins!");
            tournamentMatch.firstPlayer.rank++;
            tournamentMatch.secondPlayer.active = false;
        }
        else
        {
            Debug.Log(tournamentMatch.firstPlayer.playerId + " vs " + tournamentMatch.secondPlayer.playerId + " -> " +
                      tournamentMatch.secondPlayer.playerId + " wins!");
            tournamentMatch.secondPlayer.rank++;
            tournamentMatch.firstPlayer.active = false;
        }
        // Advancing here is what lets UpdateStatus move past the user's match.
        tournamentMatchPosition++;
    }
}
