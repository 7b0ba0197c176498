using VelviNia.Foundation;

public class Constants
{
	public const int USER_SETTINGS_DATA_VERSION = 1;

	private static string Select(string localBuildValue, string adhocBuildValue, string appStoreBuildValue)
	{
#if SYNETRO_ISSUE_AT_LOCALPORT
		return localBuildValue;
#elif SYNETRO_ISSUE_AT_ADHOCPORT
		return adhocBuildValue;
#else
		return appStoreBuildValue;
#endif
	}

	// Cache server
	public static string CACHE_SERVER_IP_ADDRESS = "192.168.2.49";
	public static string CACHE_SERVER_PORT = "5013";

	// iTunes Store account
	public static string ITUNES_ID = "YOUR_ITUNES_ID";

	public static string SHARED_GAME_SECRET = "YOUR_SHARED_GAME_SECRET";
	public static string FACEBOOK_APP_ID = Select("YOUR_FACEBOOK_DEV_APP_ID", "YOUR_FACEBOOK_DEV_APP_ID", "YOUR_FACEBOOK_APP_ID");
	public static string FACEBOOK_APP_DISPLAY_NAME = Select("Sample Puzzle Dev", "Sample Puzzle Dev", "Sample Puzzle");
	public static string FACEBOOK_APP_NAMESPACE = Select("sample-puzzle-dev", "sample-puzzle-dev", "samplepuzzle");
	public static string FACEBOOK_LIFE_OBJECT_ID = Select(string.Empty, string.Empty, string.Empty);
	public static string FACEBOOK_CHALLENGE_HELP_OBJECT_ID = Select(string.Empty, string.Empty, string.Empty);
	public static string FACEBOOK_TOURNAMENT_LIFE_OBJECT_ID = Select(string.Empty, string.Empty, string.Empty);
	public static string FACEBOOK_KEY_OBJECT_ID = Select(string.Empty, string.Empty, string.Empty);
	public static string FACEBOOK_INVITE_OBJECT_ID = Select(string.Empty, string.Empty, string.Empty);
	public static string FACEBOOK_REDIRECT_URL = string.Empty;
	/// <summary>
	/// Set the Facebook Graph Api version to use
	/// </summary>
	public static string FACEBOOK_OPENGRAPH_VERSION = "v2.8";
	public static string FACEBOOK_URL_SUFFIX = Select("local", "inhouse", string.Empty);
	public static string FACEBOOK_CANVAS_PAY_PREFIX = string.Empty;

	public static string APS_ENVIRONMENT = Select("dev", "prod", "prod");
	public static string CROSS_PROMOTION_CAMPAIGN_CONTEXT = "GFT";

	// Cloud uri
	public static string CLOUD_URL = Select("https://sample-puzzle-dev.example", "https://sample-puzzle-dev.example", "https://samplepuzzle.example");

	// Synetro analytics app id
	public static string SYNETRO_ANALYTICS_APP_ID = Select("samplepuzzledev", "samplepuzzledev", "samplepuzzle");

	// One signal app id
	public static string ONESIGNAL_APP_ID = Select(string.Empty, string.Empty, "YOUR_ONESIGNAL_APP_ID");

	// Nanigans app id
	public static string NANIGANS_APP_ID = string.Empty;

	// Android Google service account get one at https://developers.google.com/cloud-messaging/gcm#senderid
	/// <summary>
	/// The "project number" found on the Google developer console.
	/// </summary>
	public static string GCM_SENDER_ID = "YOUR_GCM_SENDER_ID";

	// Android target SDK
	public static string ANDROID_TARGET_SDK = "26";

	// Android compile SDK
	public static string ANDROID_COMPILE_SDK = "26";

	// Android build tools version
	public static string ANDROID_BUILD_TOOLS = "28.0.3";

	// Android public key
	public static string ANDROID_PUBLIC_KEY = "YOUR_ANDROID_PUBLIC_KEY";

	// Hockeyapp
	public static string HOCKEYAPP_APP_ID = Select("YOUR_HOCKEYAPP_DEV_APP_ID", "YOUR_HOCKEYAPP_DEV_APP_ID", "YOUR_HOCKEYAPP_APP_ID");

	// Adjust.io
	public static string ADJUST_IO_APP_TOKEN = "YOUR_ADJUST_APP_TOKEN";
	public static string ADJUST_IO_USER_REGISTERED_EVENT_TOKEN = "YOUR_ADJUST_USER_REGISTERED_TOKEN";
	public static string ADJUST_IO_USER_CHEATED_EVENT_TOKEN = "YOUR_ADJUST_USER_CHEATED_TOKEN";
	public static string ADJUST_IO_IAP_EVENT_TOKEN = "YOUR_ADJUST_IAP_TOKEN";
	public static string ADJUST_IO_USER_IS_PAYING_EVENT_TOKEN = "YOUR_ADJUST_USER_IS_PAYING_TOKEN";
	public static string ADJUST_IO_LEVEL_3_COMPLETED_EVENT_TOKEN = "YOUR_ADJUST_LEVEL_3_TOKEN";
	public static string ADJUST_IO_LEVEL_5_COMPLETED_EVENT_TOKEN = "YOUR_ADJUST_LEVEL_5_TOKEN";
	public static string ADJUST_IO_LEVEL_7_COMPLETED_EVENT_TOKEN = "YOUR_ADJUST_LEVEL_7_TOKEN";
	public static string ADJUST_IO_LEVEL_10_COMPLETED_EVENT_TOKEN = "YOUR_ADJUST_LEVEL_10_TOKEN";
	public static string ADJUST_IO_LEVEL_20_COMPLETED_EVENT_TOKEN = "YOUR_ADJUST_LEVEL_20_TOKEN";
	public static string ADJUST_IO_LEVEL_30_COMPLETED_EVENT_TOKEN = "YOUR_ADJUST_LEVEL_30_TOKEN";
	public static string ADJUST_IO_LEVEL_40_COMPLETED_EVENT_TOKEN = "YOUR_ADJUST_LEVEL_40_TOKEN";
	public static string ADJUST_IO_GATE_1_UNLOCKED_EVENT_TOKEN = "YOUR_ADJUST_GATE_1_TOKEN";
	public static string ADJUST_IO_COINS_USED_EVENT_TOKEN = "YOUR_ADJUST_COINS_USED_TOKEN";
	public static string ADJUST_IO_MISSION_STARTED_EVENT_TOKEN = "YOUR_ADJUST_MISSION_STARTED_TOKEN";

	// Google games
	public static string GOOGLE_GAMES_ID = "YOUR_GOOGLE_GAMES_ID";

	public static string APPLOVIN_KEY = string.Empty;
}
