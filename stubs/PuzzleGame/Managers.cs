// Stand-in for the maker's puzzle-game managers: sessions, map popups, lives, leaderboards, achievements, stats and the smaller services that boot registers.
using System;
using System.Collections;
using System.Collections.Generic;
using Fibers;
using Newtonsoft.Json.Linq;
using VelviNia.Foundation;

namespace VelviNia.Foundation
{
    public class GameSessionManagerProvider
    {
    }

    /// A session is a stretch of play; this stand-in starts one at boot.
    public class GameSessionManager
    {
        public static GameSessionManager Instance { get; private set; }

        public event Action NewSessionStarted;

        public static GameSessionManager CreateInstance(GameSessionManagerProvider provider) { return Instance = new GameSessionManager(); }
    }

    /// Runs the popups that want to show on the map, one after another.
    public class MapPopupManager
    {
        public interface IMapPopup
        {
            void TryShowPopup(int unlockedLevelIndex, PopupFlow popupFlow);
        }

        public interface IPopupManagerProvider
        {
            IEnumerator AnimateProgress();
            PopupConfig PopupConfig { get; }
        }

        [Synetro.ConfigProvider("PopupConfig")]
        public class PopupConfig
        {
        }

        public class PopupFlow
        {
            internal readonly List<IEnumerator> popups = new List<IEnumerator>();

            public void AddPopup(IEnumerator popup) { popups.Add(popup); }
        }

        public class PopupResult
        {
            public bool flowBroken;
            public bool shouldShowLevelStartView;
        }

        private readonly List<IMapPopup> popupObjects = new List<IMapPopup>();

        public static MapPopupManager Instance { get; private set; }

        public PopupResult popupResult = new PopupResult();

        public static MapPopupManager CreateInstance(GameSessionManager gameSessionManager) { return Instance = new MapPopupManager(); }

        public void RegisterPopupObject(IMapPopup popup) { popupObjects.Add(popup); }

        /// Animates the progress to a newly unlocked level (index -1: none), then shows the popups that want to show, in turn.
        public IEnumerator Run(IPopupManagerProvider provider, bool wantLevelStartView, int unlockedLevelIndex)
        {
            popupResult = new PopupResult { shouldShowLevelStartView = wantLevelStartView };
            if (unlockedLevelIndex >= 0) yield return provider.AnimateProgress();
            var flow = new PopupFlow();
            foreach (var popup in popupObjects) popup.TryShowPopup(unlockedLevelIndex, flow);
            foreach (var popup in flow.popups) yield return popup;
        }

        /// The new session's popups wait for the next run.
        public void ConsumeNewSession() { }
    }
}

/// <summary>
/// The player's own best score per level; friends' scores come from the cloud, which this stand-in never reaches.
/// </summary>
public class LeaderboardManager
{
    public class PersistableState
    {
        public Dictionary<int, int> scores = new Dictionary<int, int>();
    }

    public static LeaderboardManager Instance { get; private set; }

    public event Action CachedCloudScoresChanged;

    public static LeaderboardManager CreateInstance(CloudClient cloudClient) { return Instance = new LeaderboardManager(); }

    private static Dictionary<int, int> Scores { get { return Synetro.UserSettingsManager.Get<PersistableState>().scores; } }

    public void SubmitScore(int points, int levelIndex)
    {
        if (!Scores.TryGetValue(levelIndex, out var best) || points > best) Scores[levelIndex] = points;
    }

    public int GetNumberOfScores(int levelIndex) { return Scores.ContainsKey(levelIndex) ? 1 : 0; }

    /// <summary>
    /// With only the player's own score known, the player is first whenever there is a score.
    /// </summary>
    public int GetPlacement(int levelIndex) { return GetNumberOfScores(levelIndex); }
}

/// <summary>
/// An achievement counts the amounts of one game event type that it allows, up to its target.
/// </summary>
public class AchievementAsset
{
    public string Id;
    public GameEventType EventType;
    public int Target;

    public virtual bool AllowProgress(GameEvent e) { return true; }
}

public class AchievementsHelper
{
    public static void HandleMissionComplete(AchievementAsset achievement) { }
}

/// <summary>
/// Counts each achievement's progress from the game events; the achievement assets are Resources/Achievements.json, each naming its class.
/// </summary>
public class AchievementsManager
{
    public class PersistableState
    {
        public Dictionary<string, int> progress = new Dictionary<string, int>();
    }

    private readonly List<AchievementAsset> achievements = new List<AchievementAsset>();

    public event Action<AchievementAsset> OnAchievementCompleted;

    public AchievementsManager(GameEventManager gameEventManager, AchievementsHelper helper)
    {
        foreach (JObject data in JArray.Parse(UnityEngine.Resources.Load<UnityEngine.TextAsset>("Achievements").text))
        {
            achievements.Add((AchievementAsset)data.ToObject(typeof(AchievementAsset).Assembly.GetType((string)data["type"], true)));
        }
        gameEventManager.OnGameEvent += HandleGameEvent;
    }

    private void HandleGameEvent(GameEvent e)
    {
        var progress = Synetro.UserSettingsManager.Get<PersistableState>().progress;
        foreach (var achievement in achievements)
        {
            progress.TryGetValue(achievement.Id, out var done);
            if (achievement.EventType != e.type || done >= achievement.Target || !achievement.AllowProgress(e)) continue;
            progress[achievement.Id] = done + e.amount;
            if (done + e.amount >= achievement.Target && OnAchievementCompleted != null) OnAchievementCompleted(achievement);
        }
    }
}

public class GameStatsManager
{
    public class PersistableState
    {
        public List<string> tutorialsSeen = new List<string>();

        public bool HasTutorialBeenSeen(string levelName) { return tutorialsSeen.Contains(levelName); }

        public void SetTutorialSeen(string levelName) { if (!HasTutorialBeenSeen(levelName)) tutorialsSeen.Add(levelName); }
    }
}

public class DailyQuestManagerProvider
{
}

/// A map popup: DailyQuestWelcomeView, once, when the farthest unlocked level reaches the one daily quests need.
public class DailyQuestManager : MapPopupManager.IMapPopup
{
    public class PersistableState
    {
        public bool welcomeShown;
    }

    public static DailyQuestManager CreateInstance(DailyQuestManagerProvider provider, LevelDatabaseCollection levelDatabaseCollection)
    {
        var manager = new DailyQuestManager();
        MapPopupManager.Instance.RegisterPopupObject(manager);
        return manager;
    }

    public void TryShowPopup(int unlockedLevelIndex, MapPopupManager.PopupFlow popupFlow)
    {
        if (!UserSettingsManager.Get<PersistableState>().welcomeShown && PlayerState.FarthestUnlockedLevelHumanNumber >= ConfigurationManager.Get<DailyQuestConfig>().LevelRequiredForDailyQuests)
        {
            popupFlow.AddPopup(ShowWelcome());
        }
    }

    private IEnumerator ShowWelcome()
    {
        UserSettingsManager.Get<PersistableState>().welcomeShown = true;
        UserSettingsManager.Instance.Save();
        yield return UIViewManager.Instance.ShowView<DailyQuestWelcomeView>().WaitForClose();
    }
}

[Synetro.ConfigProvider("DailyQuestConfig")]
public class DailyQuestConfig
{
    [JsonSerializable("LevelRequiredForDailyQuests")]
    public int LevelRequiredForDailyQuests { get; set; }
}

public class VipManager
{
    public static VipManager Instance { get; private set; }

    public static VipManager CreateInstance() { return Instance = new VipManager(); }

    private bool isVip;

    /// Only a bought subscription makes the player VIP, and nothing is ever paid for here.
    public void UserBoughtVipSubscription() { isVip = true; }

    public bool UserIsVip() { return isVip; }
}

[Synetro.ConfigProvider("VipProgramConfig")]
public class VipProgramConfig
{
    [JsonSerializable("LevelRequiredForVip")]
    public int LevelRequiredForVip { get; set; }
}

public class PublicUserSettings
{
    public bool UserIsVip;
}

public class LikeUsManager
{
    public static LikeUsManager CreateInstance(MainProgressionManager mainProgressionManager) { return new LikeUsManager(); }
}

public class BonusDropManager
{
    public static BonusDropManager CreateInstance() { return new BonusDropManager(); }
}

public class EffectPool
{
    public static EffectPool CreateInstance() { return new EffectPool(); }
}

public class SendLivesAtStartManager
{
}

public static class LiveVersionSystemBuilder
{
    public static void Build(ConfigurationManager configurationManager, MapPopupManager mapPopupManager, UIViewManager uiViewManager, VelviNia.Foundation.IApplicationLifeCycleEvents events) { }
}

