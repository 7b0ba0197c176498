// Stand-in for the tournament server: in-process, its state (and its setting: whether it answers, a tournament's period) kept in the save.
using System;
using System.Collections;
using System.Collections.Generic;
using Fibers;

public class TournamentCloudManager
{
    /// The server's side, a section of settings.json: answers false fails every status request; periodSeconds is a tournament's length.
    public class PersistableState
    {
        public bool answers = true;
        public double periodSeconds = 7 * 24 * 3600;
        public TournamentRank? rank;
        public DateTime endsAt;
        public Dictionary<int, int> scores = new Dictionary<int, int>();
    }

    private readonly Fiber watch = new Fiber();

    public event Action TournamentEndedEvent;

    public TournamentCloudManager(CloudClient cloudClient) { watch.Start(Watch()); }

    private static PersistableState State { get { return UserSettingsManager.Get<PersistableState>(); } }

    public bool TournamentJoined { get { return State.rank != null; } }

    public bool TournamentEnded { get { return TournamentJoined && DateTime.UtcNow >= State.endsAt; } }

    public bool TournamentActive { get { return TournamentJoined && !TournamentEnded; } }

    public bool IsTournamentResultReady { get { return TournamentEnded; } }

    public TournamentRank Rank { get { return State.rank.GetValueOrDefault(); } }

    /// False when the server does not answer.
    public bool UpdateStatus() { return State.answers; }

    /// A new tournament of the rank, ending a period from now.
    public void JoinTournament(TournamentRank rank)
    {
        State.rank = rank;
        State.endsAt = DateTime.UtcNow.AddSeconds(State.periodSeconds);
        State.scores.Clear();
        UserSettingsManager.Instance.Save();
    }

    /// Keeps the best score per leaderboard (level index).
    public void SubmitScore(int leaderboard, int score)
    {
        State.scores[leaderboard] = State.scores.TryGetValue(leaderboard, out var best) ? Math.Max(best, score) : score;
        UserSettingsManager.Instance.Save();
    }

    /// Grants the ended tournament's result once: the player leaves the tournament.
    public bool ClaimResult()
    {
        if (!IsTournamentResultReady) return false;
        State.rank = null;
        UserSettingsManager.Instance.Save();
        return true;
    }

    /// Raises TournamentEndedEvent when an active tournament passes its end.
    private IEnumerator Watch()
    {
        while (true)
        {
            bool active = TournamentActive;
            yield return null;
            if (active && TournamentEnded && TournamentEndedEvent != null) TournamentEndedEvent();
        }
    }
}
