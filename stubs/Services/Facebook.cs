// Stand-in for Facebook sign-in and requests: sign-in never succeeds and no request is ever sent.
using System;
using System.Collections;

namespace Facebook.Unity { }
namespace VelviNia.FacebookExtras { }

public class FacebookClient
{
    public event Action FacebookLogin;
    public event Action FacebookLogout;

    public FacebookClient(string appId, string appNamespace, string urlSuffix, string graphApiVersion) { }
}

public class FacebookUtilsProvider
{
}

public class FacebookLoginManager
{
    public FacebookLoginManager(FacebookUtilsProvider provider) { }

    public IEnumerator EnsureLoggedInAndUserRegistered()
    {
        yield break;
    }
}

public class FacebookRequestData
{
    public string RequestType;
    public string RequestSenderFacebookId;
}

public class FacebookKeyRequestData : FacebookRequestData
{
}

public class FacebookLifeRequestData : FacebookRequestData
{
}

public class FacebookTournamentLifeRequestData : FacebookRequestData
{
}

public class FacebookRequestProvider
{
}

public class FacebookRequestManager
{
    public FacebookRequestManager(CloudClient cloudClient, FacebookClient facebookClient, Func<bool> isRequestsBlocked, Action<FacebookRequestData> requestSent, FacebookRequestProvider provider, Func<FacebookRequestData, bool> requestFilter) { }

    public void RefreshRequestFilter() { }
}

public class FacebookNotificationManager
{
}
