// Stand-in for the maker's foundation modules: boot, the manager repository, request blocking, localisation, events and small helpers.
using System;
using System.Collections;
using System.Collections.Generic;
using Fibers;
using UnityEngine;

namespace VelviNia { }
namespace VelviNia.Lasers.Animations { }
namespace VelviNia.Lasers3.Game.Events.EventType { }
namespace VelviNia.LiveVersion { }
namespace VelviNia.PuzzleGame.Boost { }
namespace VelviNia.PuzzleGame.DailyQuests { }
namespace VelviNia.PuzzleGame.ExtraMoveAds { }
namespace VelviNia.PuzzleGame.FreePackage { }
namespace VelviNia.PuzzleGame.Gameboard { }
namespace VelviNia.PuzzleGame.Level { }
namespace VelviNia.PuzzleGame.MainLevels { }
namespace VelviNia.PuzzleGame.Merging { }
namespace VelviNia.PuzzleGame.Shop { }
namespace VelviNia.PuzzleGame.Tournament { }
namespace VelviNia.InventoryV2.Inventory { }
namespace Zenject { }

namespace VelviNia.Foundation
{
    public class ManagerRepository
    {
        private static readonly Dictionary<Type, object> managers = new Dictionary<Type, object>();

        /// <summary>
        /// The table is static, so every repository shares it; registering a type again replaces
        /// the earlier manager, and Get on a type never registered gives default, null for a class.
        /// </summary>
        public T Register<T>(T manager)
        {
            managers[typeof(T)] = manager;
            return manager;
        }

        public static T Get<T>()
        {
            return managers.TryGetValue(typeof(T), out var manager) ? (T)manager : default(T);
        }
    }

    public interface IApplicationLifeCycleEvents
    {
    }

    /// Registers the managers on a fiber from Start, then completes the boot.
    public abstract class BootBase : MonoBehaviour, IApplicationLifeCycleEvents
    {
        private readonly Fiber fiber = new Fiber();

        protected abstract IEnumerator RegisterManagers(ManagerRepository repository, IApplicationLifeCycleEvents applicationLifeCycleEvents);

        protected abstract void BootCompleted();

        protected abstract void RegisterCloudSynchronizables();

        private void Start()
        {
            fiber.Start(Run());
            fiber.Step();
        }

        /// Requests are blocked while loading; the game's registration undoes this block at its end.
        private IEnumerator Run()
        {
            Synetro.RequestControl.isRequestsBlocked += true;
            yield return RegisterManagers(new ManagerRepository(), this);
            RegisterCloudSynchronizables();
            BootCompleted();
        }
    }

    public struct AdGroupContext
    {
        public readonly string Name;

        private AdGroupContext(string name) { Name = name; }

        public static explicit operator AdGroupContext(string name) { return new AdGroupContext(name); }
    }
}

namespace SynetroAds
{
    public class RequestControl
    {
        /// Counts blocks: += true adds one, += false removes one; blocked while any remain.
        public static BlockCount isRequestsBlocked;
        public static bool isInterstitialEnabled;
    }

    public struct BlockCount
    {
        private readonly int count;

        private BlockCount(int count) { this.count = count; }

        /// <summary>
        /// Example: from the default count of zero, += true then += false gives zero again, not
        /// blocked; one more += false makes it -1, and two += true are then needed to block.
        /// </summary>
        public static BlockCount operator +(BlockCount b, bool block) { return new BlockCount(b.count + (block ? 1 : -1)); }

        public static implicit operator bool(BlockCount b) { return b.count > 0; }
    }
}

namespace Synetro
{
    public class RequestControl : SynetroAds.RequestControl
    {
    }

    /// Localisation: the game's own language is the one the texts are written in.
    public static class L
    {
        public static string Get(string text) { return text; }
    }

    public class LocalizationManager
    {
        public LocalizationManager(AssetBundleManager assetBundleManager) { }
    }

    public static class SynetroPlayerPrefs
    {
        public static bool GetBool(string key, bool defaultValue = false)
        {
            return UserSettingsManager.Get<PlayerPrefsState>().bools.TryGetValue(key, out var value) ? value : defaultValue;
        }

        public class PlayerPrefsState
        {
            public Dictionary<string, bool> bools = new Dictionary<string, bool>();
        }
    }

    public static class RandomHelper
    {
        public static List<Texture2D> PortraitList { get; set; }
    }

    public static class AndroidRotationLockHelper
    {
        public static void Initialize() { }
    }

    public class GameEvent
    {
        public static class Type
        {
            public const GameEventType ResetGame = GameEventType.ResetGame;
        }

        public GameEventType type;
        public object context;
        public int amount;
    }

    public class GameEventManager
    {
        public static GameEventManager Instance { get; private set; }

        public event Action<GameEvent> OnGameEvent;

        public static GameEventManager CreateInstance() { return Instance = new GameEventManager(); }

        public void Emit(GameEventType type, object context = null, int amount = 1)
        {
            if (OnGameEvent != null) OnGameEvent(new GameEvent { type = type, context = context, amount = amount });
        }
    }

    /// The maker's puzzle game frame: the game hands in its implementation at boot.
    public static class PuzzleGame
    {
        private static PuzzleGameImplementation implementation;

        public static void Initialize<T>() where T : PuzzleGameImplementation, new() { implementation = new T(); }

        public class PlayerState : global::PlayerState
        {
        }
    }
}

/// The maker's extension methods.
public static class MakerExtensions
{
    /// Width over height.
    public static float Aspect(this Vector2 v)
    {
        return v.x / v.y;
    }

    public static T GetRandom<T>(this List<T> list)
    {
        // The int overload of Random.Range leaves out the upper bound, so any index from 0 to
        // Count - 1 can come up; an empty list throws.
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    public static void SetLayerRecursively(this GameObject go, int layer)
    {
        go.layer = layer;
        for (int i = 0; i < go.transform.childCount; i++) go.transform.GetChild(i).gameObject.SetLayerRecursively(layer);
    }

    public static string toJson(this Hashtable table)
    {
        return Newtonsoft.Json.JsonConvert.SerializeObject(table);
    }
}
