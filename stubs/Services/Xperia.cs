// Stand-in for the device maker's games club: not on this device.
namespace Synetro.XperiaGamesClub
{
    public class XperiaGamesClubManager
    {
    }

    public class XperiaClubProvider
    {
    }

    public class XperiaGiftPopupManager
    {
        public XperiaGiftPopupManager(XperiaGamesClubManager manager, XperiaClubProvider provider) { }
    }
}
