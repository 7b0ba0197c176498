// Stand-in for the maker's user settings: sections of persistable state kept as JSON in the save folder (settings.json); no cloud. Also the inventory, whose items' metadata is Resources/InventoryItems.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Synetro
{
    public class UserSettingsManager
    {
        private readonly JObject stored;
        private readonly Dictionary<Type, object> sections = new Dictionary<Type, object>();

        public static UserSettingsManager Instance { get; private set; }

        public event Action<UserSettingsManager> SettingsSynced;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "settings.json"); } }

        private UserSettingsManager(JObject stored) { this.stored = stored; }

        /// Reads the save; a new player gets the defaults from defaultSettingsHandler, saved at once.
        public static UserSettingsManager CreateInstance(int dataVersion, CloudClient cloudClient, Action<UserSettingsManager> defaultSettingsHandler)
        {
            bool exists = File.Exists(FilePath);
            Instance = new UserSettingsManager(exists ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject());
            if (!exists)
            {
                defaultSettingsHandler(Instance);
                Instance.Save();
            }
            return Instance;
        }

        public T GetSettings<T>() where T : new()
        {
            if (!sections.TryGetValue(typeof(T), out var section))
            {
                var data = stored[Key(typeof(T))];
                sections[typeof(T)] = section = data != null ? data.ToObject<T>() : new T();
            }
            return (T)section;
        }

        public static T Get<T>() where T : new() { return Instance.GetSettings<T>(); }

        /// Friends' settings come from the cloud, which this stand-in never reaches.
        public static T GetFriend<T>(CloudUser cloudUser) where T : class { return null; }

        public void Save()
        {
            foreach (var pair in sections) stored[Key(pair.Key)] = JToken.FromObject(pair.Value);
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, stored.ToString(Formatting.Indented));
        }

        private static string Key(Type type) { return type.FullName.Replace('+', '.'); }
    }

    public class InventoryManager
    {
        public class PersistableState
        {
            public Dictionary<string, int> items = new Dictionary<string, int>();
        }

        public static InventoryManager Instance { get; private set; }

        public static InventoryManager CreateInstance() { return Instance = new InventoryManager(); }

        private PersistableState State { get { return UserSettingsManager.Get<PersistableState>(); } }

        public int Lives { get { return GetAmount("Life"); } }

        public int GetAmount(InventoryItem item)
        {
            return State.items.TryGetValue((string)item, out var amount) ? amount : 0;
        }

        public void Add(InventoryItem item, int amount, string reason)
        {
            State.items[(string)item] = GetAmount(item) + amount;
            UserSettingsManager.Instance.Save();
        }

        private static Dictionary<string, InventoryItemMetaData> metaData;

        /// Per item id, an object of the metadata class its "type" names, with the fields given.
        private static Dictionary<string, InventoryItemMetaData> MetaData
        {
            get
            {
                if (metaData != null) return metaData;
                metaData = new Dictionary<string, InventoryItemMetaData>();
                foreach (var item in JObject.Parse(Resources.Load<TextAsset>("InventoryItems").text).Properties())
                {
                    var data = (InventoryItemMetaData)item.Value.ToObject(typeof(InventoryItemMetaData).Assembly.GetType((string)item.Value["type"], true));
                    data.Id = item.Name;
                    metaData[item.Name] = data;
                }
                return metaData;
            }
        }

        public T GetMetaData<T>(InventoryItem item) where T : InventoryItemMetaData
        {
            return (T)MetaData[(string)item];
        }

        public List<T> GetAllMetaData<T>() where T : InventoryItemMetaData
        {
            return MetaData.Values.OfType<T>().ToList();
        }
    }

    /// An inventory item's id, as written in configs and saves.
    [Serializable]
    public class InventoryItem
    {
        [SerializeField] private string id;

        public static implicit operator InventoryItem(string id) { return id == null ? null : new InventoryItem { id = id }; }

        public static explicit operator string(InventoryItem item) { return ReferenceEquals(item, null) ? null : item.id; }

        public static bool operator ==(InventoryItem a, InventoryItem b) { return (string)a == (string)b; }

        public static bool operator !=(InventoryItem a, InventoryItem b) { return !(a == b); }

        public override bool Equals(object obj) { return obj is InventoryItem other && other == this; }

        public override int GetHashCode() { return id == null ? 0 : id.GetHashCode(); }

        public override string ToString() { return id; }
    }

    public class InventoryItemMetaData : UnityEngine.Object
    {
        public InventoryItem Id;
    }

    public class ItemAmount
    {
        public string ItemId;
        public int Amount;
    }
}
