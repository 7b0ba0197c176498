/*
 * Reads a map's JSON, where each dot is an [x, y] position and each decoration has a type name, a
 * position and properties, then spawns prefabs for them as children of this transform. Initialize
 * must run first, since respawning, dot positions and camera focus all read the parsed dots. Every
 * spawned object is recorded so the next respawn can destroy it. Dots report taps back through
 * OnDotClicked, which raises MapDotClicked.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using VelviNia.Foundation;
using UnityEngine;

/// <summary>
/// Spawns the dots and decorations of a map around the camera, from the map's data.
/// </summary>
public class MapStreamer : MonoBehaviour
{
    public interface IDataProvider
    {
        int MaxAvailableLevel { get; }
    }

    public event Action<MapDotBase> MapDotClicked;

    private JArray dots;
    private JToken decorations;
    private IDataProvider dataProvider;
    private readonly List<GameObject> spawned = new List<GameObject>();

    public MapIdentifier Map { get; private set; }

    /// <summary>
    /// The spawned dots, in level order.
    /// </summary>
    public List<MapDotBase> Dots { get; } = new List<MapDotBase>();

    public void Initialize(MapIdentifier map, MapStreamerCollection collection, IDataProvider dataProvider, MapAvatarController.IDataRetriever avatarDataRetriever)
    {
        Map = map;
        var data = collection.GetMapData(map);
        dots = (JArray)data["dots"];
        decorations = data["decorations"];
        this.dataProvider = dataProvider;
        ForceRespawn();
    }

    /// <summary>
    /// Spawns the whole map again, as children of this transform: a dot for each level below the
    /// data provider's MaxAvailableLevel, then the decorations with their serialized properties.
    /// </summary>
    public void ForceRespawn()
    {
        // Destroying the previous spawn first keeps a respawn from stacking duplicate dots and
        // decorations.
        spawned.ForEach(DestroyImmediate);
        spawned.Clear();
        Dots.Clear();
        // The count is capped by both the data and the provider; for example, 50 dots with
        // MaxAvailableLevel 20 gives dots 0 to 19.
        int count = Math.Min(dots.Count, dataProvider.MaxAvailableLevel);
        var levels = ManagerRepository.Get<LevelDatabaseCollection>().GetLevelDatabase<LevelDatabase>(Map);
        for (int i = 0; i < count; i++)
        {
            // The Tournament map always gets TournamentDot; other maps get GateDot when the
            // level's metadata is GateMetaData, else LevelDot.
            var type = Map.Name == "Tournament" ? typeof(TournamentDot) : levels.GetLevel(i).LevelMetaData is GateMetaData ? typeof(GateDot) : typeof(LevelDot);
            var dot = (MapDot)Spawn(type, dots[i]);
            dot.Streamer = this;
            var button = dot.GetComponent<UIButton>();
            // The UIButton sends taps to the dot's private Clicked method by name.
            button.receiver = dot.gameObject;
            button.methodName = "Clicked";
            // LevelId equals the index, so Dots[i] is level i.
            dot.LevelId = i;
            Dots.Add(dot);
        }
        foreach (var decoration in decorations)
        {
            var component = Spawn(typeof(MapStreamer).Assembly.GetType((string)decoration["type"]), decoration["position"]);
            foreach (var property in ((JObject)decoration["properties"]).Properties())
            {
                // Properties are tried before public fields, and each JSON value is converted to
                // the member's type.
                var member = component.GetType().GetProperty(property.Name);
                if (member != null)
                {
                    member.SetValue(component, property.Value.ToObject(member.PropertyType));
                }
                else
                {
                    var field = component.GetType().GetField(property.Name);
                    field.SetValue(component, property.Value.ToObject(field.FieldType));
                }
            }
        }
    }

    private Component Spawn(Type type, JToken position)
    {
        var component = Prefabs.Create(type, transform);
        component.transform.localPosition = Position(position);
        spawned.Add(component.gameObject);
        return component;
    }

    /// <summary>
    /// Moves the map's content so that the level's dot is at the centre.
    /// </summary>
    public void FocusCameraOnLevel(int levelIndex)
    {
        Vector3 position;
        TryGetDotPosition(levelIndex, out position);
        // Negating the dot's position puts that dot at the parent's origin; an out-of-range index
        // yields zero, which leaves the map at the origin.
        transform.localPosition = -position;
    }

    public bool TryGetDotPosition(int dotIndex, out Vector3 position)
    {
        // The range is checked against all dots in the data, not the spawned count, so unspawned
        // levels still have positions.
        bool found = dotIndex >= 0 && dotIndex < dots.Count;
        position = found ? Position(dots[dotIndex]) : Vector3.zero;
        return found;
    }

    private static Vector3 Position(JToken xy)
    {
        return new Vector3((float)xy[0], (float)xy[1], 0);
    }

    /// <summary>
    /// A dot's tap.
    /// </summary>
    public void OnDotClicked(MapDotBase dot)
    {
        if (MapDotClicked != null)
        {
            MapDotClicked(dot);
        }
    }
}
