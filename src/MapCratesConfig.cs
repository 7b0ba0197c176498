/*
 * Config read by MapCrateManager: Enabled switches the crate feature off entirely, and
 * TargetLevels lists the human level numbers, starting at 1, that receive a crate.
 */
using System.Collections.Generic;

[Synetro.ConfigProvider("MapCratesConfig")]
public class MapCratesConfig
{

    [JsonSerializable("Enabled")]
    [ConfigSchema.Description("Kill switch button")]
    public bool Enabled { get; set; }

    [ConfigSchema.ArrayFormat(ConfigSchema.ArrayFormatAttribute.ArrayFormat.table)]
    [JsonSerializable("TargetLevels", typeof(int))]
    [ConfigSchema.Description("List of levels numbers where crates are placed. Be sure to match them with unlocking values (Boosters, DailyQuest, Tournament, etc")]
    public List<int> TargetLevels { get; set; }
}
