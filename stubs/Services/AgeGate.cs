// Stand-in for the age gate: the popup step runs and asks nothing.
using System.Collections;

namespace VelviNia.AgeInfo
{
    public class AgeInfoManagerProvider
    {
    }

    public class AgeInfoManager
    {
        public AgeInfoManager(UIViewManager uiViewManager, SynetroAnalytics analytics, AgeInfoManagerProvider provider) { }

        public IEnumerator TryShowPopup()
        {
            yield break;
        }
    }
}
