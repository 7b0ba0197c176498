using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// The maps' data, read from Resources/Maps/[map].json.
/// </summary>
public class MapStreamerCollection
{
    private readonly Dictionary<string, JObject> maps = new Dictionary<string, JObject>();

    public MapStreamerCollection(AssetBundleManager assetBundleManager, SynetroAnalytics analytics)
    {
    }

    /// <summary>
    /// Each map's data is read on first use.
    /// </summary>
    public JObject GetMapData(MapIdentifier map)
    {
        if (!maps.TryGetValue(map.Name, out var data))
        {
            maps[map.Name] = data = JObject.Parse(Resources.Load<TextAsset>("Maps/" + map.Name).text);
        }
        return data;
    }
}
