// Stand-in for the maker's feature manager and its timed features (level rush, treasure hunt, star tournament, hard levels, level release, level dash, hot streak, surveys): the server that would activate them is out of reach, so none is ever active.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using VelviNia.FeatureManager.DataClasses;
using VelviNia.FeatureManager.Interfaces;
using VelviNia.Foundation;

namespace VelviNia.FeatureManager.Interfaces
{
    public interface IFeatureTypeHandler
    {
    }
}

namespace VelviNia.FeatureManager.DataClasses
{
    public class FeatureData
    {
        public string Type;
    }

    public class ActivatedFeatureInstanceData
    {
        public FeatureData FeatureData;
    }
}

namespace VelviNia.FeatureManager
{
    public class FeatureManager
    {
        private IFeatureTypeHandler[] handlers = new IFeatureTypeHandler[0];

        public static FeatureManager Instance { get; private set; }

        public event Action<ActivatedFeatureInstanceData> OnFeatureDeactivated;

        public static FeatureManager CreateInstance(CloudClient cloudClient, TimeStampManager timeStampManager, global::Analytics analytics, AdManager adManager, FeatureManagerProvider provider)
        {
            return Instance = new FeatureManager();
        }

        public static T GetFeatureHandler<T>() where T : IFeatureTypeHandler
        {
            return Instance.handlers.OfType<T>().FirstOrDefault();
        }

        public void RegisterFeatureHandlers(IFeatureTypeHandler[] featureHandlers)
        {
            handlers = featureHandlers;
        }
    }
}

namespace VelviNia.PuzzleGame.HotStreak
{
    public class HotStreakManager : IFeatureTypeHandler
    {
        public HotStreakManager(VelviNia.FeatureManager.FeatureManager featureManager, HotStreakProvider provider) { }

        /// The bonus boosters of the current tier; none while the feature is inactive.
        public List<ItemAmount> CurrentTierBonus { get; } = new List<ItemAmount>();

        public void IncreaseProgress(int levelHumanNumber) { }

        public void ResetProgress(int levelHumanNumber) { }
    }

    public class HotStreakRewards
    {
        public HotStreakRewards(HotStreakManager manager) { Bonus = manager.CurrentTierBonus; }

        /// The boosters the current tier gives for free at a level's start.
        public List<ItemAmount> Bonus { get; private set; }
    }
}

namespace VelviNia.PuzzleGames.StarTournament
{
    public class StarTournamentManager : IFeatureTypeHandler
    {
        public StarTournamentManager(VelviNia.FeatureManager.FeatureManager featureManager, StarTournamentProvider provider, CloudClient cloudClient) { }
    }
}

namespace VelviNia.PuzzleGames.LevelDash
{
    public class LevelDashManager : IFeatureTypeHandler
    {
        public LevelDashManager(VelviNia.FeatureManager.FeatureManager featureManager, CloudClientBase cloudClient, LevelDashDataProvider dataProvider) { }
    }

    public class LevelDashViewController
    {
        public LevelDashViewController(LevelDashManager manager, LevelDashDataProvider dataProvider, LevelDashViewProvider viewProvider) { }
    }
}

namespace VelviNia.PuzzleGames.LevelDash.Popups
{
    public class LevelDashPopup : MapPopupManager.IMapPopup
    {
        public LevelDashPopup(LevelDashManager manager, LevelDashViewController viewController) { }

        public void TryShowPopup(int unlockedLevelIndex, MapPopupManager.PopupFlow popupFlow) { }
    }

    public class LevelDashStartPopup : LevelDashPopup
    {
        public LevelDashStartPopup(LevelDashManager manager, LevelDashViewController viewController) : base(manager, viewController) { }
    }

    public class LevelDashStartSessionPopup : LevelDashPopup
    {
        public LevelDashStartSessionPopup(LevelDashManager manager, LevelDashViewController viewController) : base(manager, viewController) { }
    }

    public class LevelDashEndPopup : LevelDashPopup
    {
        public LevelDashEndPopup(LevelDashManager manager, LevelDashViewController viewController, GameSessionManager gameSessionManager) : base(manager, viewController) { }
    }

    public class LevelDashPreviousEndPopup : LevelDashPopup
    {
        public LevelDashPreviousEndPopup(LevelDashManager manager, LevelDashViewController viewController) : base(manager, viewController) { }
    }
}

public class FeatureManagerProvider
{
}

public class HotStreakProvider
{
}

public class StarTournamentProvider
{
    public StarTournamentProvider(GameEventManager gameEventManager, GameSessionManager gameSessionManager) { }
}

public class LevelDashDataProvider
{
}

public class LevelDashViewProvider
{
}

public class LevelRushManagerProvider
{
    public void DestroyAllPresents() { }
}

public class LevelRushManager : IFeatureTypeHandler
{
    public LevelRushManager(VelviNia.FeatureManager.FeatureManager featureManager, LevelRushManagerProvider provider)
    {
        Provider = provider;
    }

    public string FeatureType { get { return "level-rush"; } }

    public LevelRushManagerProvider Provider { get; private set; }

    public void RefreshPlayerProgress() { }

    public void SpawnPresentsIfNeeded() { }
}

public class HardLevelsProvider
{
}

public class HardLevelsManager : IFeatureTypeHandler
{
    public HardLevelsManager(VelviNia.FeatureManager.FeatureManager featureManager, HardLevelsProvider provider, MainProgressionManager mainProgressionManager) { }

    public string FeatureType { get { return "hard-levels"; } }
}

public class TreasureHuntProvider
{
}

public class TreasureHuntManager : IFeatureTypeHandler
{
    public TreasureHuntManager(VelviNia.FeatureManager.FeatureManager featureManager, TreasureHuntProvider provider) { }
}

public class LevelReleaseManagerProvider
{
}

public class LevelReleaseManager : IFeatureTypeHandler
{
    public LevelReleaseManager(VelviNia.FeatureManager.FeatureManager featureManager, MainProgressionManager mainProgressionManager, LevelReleaseManagerProvider provider) { }
}

public class SurveyManagerProvider
{
}

public class SurveyManager
{
    public SurveyManager(VelviNia.FeatureManager.FeatureManager featureManager, MapPopupManager mapPopupManager, SurveyManagerProvider provider) { }

    public IEnumerable<IFeatureTypeHandler> GetSurveyHandlers()
    {
        return new IFeatureTypeHandler[0];
    }
}
