// Stand-in for the maker's lives module: a life regenerates every LifeRegenerationSeconds of real time up to the maximum.
using System;
using System.Collections;
using Fibers;

[Synetro.ConfigProvider("LivesConfig")]
public class LivesConfig
{
    [JsonSerializable("NotLoggedInMaxlives")]
    public int NotLoggedInMaxlives { get; set; }

    [JsonSerializable("LifeRegenerationSeconds")]
    public int LifeRegenerationSeconds { get; set; }
}

public class LivesManager
{
    public class PersistableState
    {
        public DateTime? nextLifeAt;
    }

    private readonly Fiber timer = new Fiber();

    public static LivesManager Instance { get; private set; }

    public static LivesManager CreateInstance() { return Instance = new LivesManager(); }

    private static LivesConfig Config { get { return ConfigurationManager.Get<LivesConfig>(); } }

    private static PersistableState State { get { return UserSettingsManager.Get<PersistableState>(); } }

    public void InitRegeneratingItemTimer()
    {
        timer.Start(Regenerate());
    }

    public void UseLife()
    {
        InventoryManager.Instance.Add("Life", -1, "life used");
        Tick(DateTime.UtcNow);
    }

    private IEnumerator Regenerate()
    {
        while (true)
        {
            Tick(DateTime.UtcNow);
            yield return null;
        }
    }

    /// Adds the lives due by now and keeps the time of the next one while below the maximum.
    private static void Tick(DateTime now)
    {
        var state = State;
        var lives = InventoryManager.Instance.Lives;
        if (lives >= Config.NotLoggedInMaxlives)
        {
            if (state.nextLifeAt == null) return;
            state.nextLifeAt = null;
        }
        else if (state.nextLifeAt == null)
        {
            state.nextLifeAt = now.AddSeconds(Config.LifeRegenerationSeconds);
        }
        else if (now >= state.nextLifeAt.Value)
        {
            state.nextLifeAt = state.nextLifeAt.Value.AddSeconds(Config.LifeRegenerationSeconds);
            InventoryManager.Instance.Add("Life", 1, "life regenerated");
            return;
        }
        else return;
        UserSettingsManager.Instance.Save();
    }
}
