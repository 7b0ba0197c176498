public class OneLifeChallengeMapView : UIView
{
}
