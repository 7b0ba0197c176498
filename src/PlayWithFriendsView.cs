/*
 * Offers Facebook login: the button runs a fiber that waits until login and user registration
 * finish and then closes the view, while Dismiss closes it without logging in.
 */
using System.Collections;
using VelviNia.Foundation;
using VelviNia.FacebookExtras;

public class PlayWithFriendsView : UIView
{
    void Dismiss(UIEvent e)
    {
        Close(0);
    }

    public void ButtonFacebookLoginClicked(UIEvent e)
    {
        FiberCtrl.Pool.Run(DoFacebookLogin());
    }

    public IEnumerator DoFacebookLogin()
    {
        yield return ManagerRepository.Get<FacebookLoginManager>().EnsureLoggedInAndUserRegistered();
        Close(0);
    }
}
