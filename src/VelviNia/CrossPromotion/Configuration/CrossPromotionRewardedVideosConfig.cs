/*
 * Configuration read from JSON under the key "Enabled", holding the kill switch for the rewarded
 * video subsystem; the schema marks every property as required.
 */
#region Using Statements

using JetBrains.Annotations;

#endregion

namespace VelviNia.CrossPromotion.Configuration
{
	[ConfigSchema.RequireAll]
	public class CrossPromotionRewardedVideosConfig
	{
		#region Json configuration

		[JsonSerializable("Enabled", null)]
		[ConfigSchema.Description("Kill switch for the Rewarded Video sub system")]
		public bool Enabled { get; [UsedImplicitly] set; }

		#endregion
	}
}
