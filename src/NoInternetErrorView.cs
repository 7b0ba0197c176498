/*
 * Shows an error dialog whose title, message and button label come from optional positional
 * parameters, keeping the prefab's own text for any that are missing; Dismiss closes it with
 * result 0.
 */
using UnityEngine;

public class NoInternetErrorView : UIView
{
    [SerializeField] private UIInstantiator dialog = null;
    [SerializeField] private UILabel message = null;
    [SerializeField] private UIInstantiator button0 = null;

    protected override void ViewLoad(params object[] parameters)
    {
        if (parameters.Length > 0)
        {
            // The title label is switched to multiline so a long title can wrap.
            dialog.GetInstance<DialogFrame>().title.multiLine = true;
            dialog.GetInstance<DialogFrame>().Title = parameters[0].ToString();
        }

        if (parameters.Length > 1)
        {
            message.text = parameters[1].ToString();
        }

        // A null third parameter keeps the button's existing label.
        if (parameters.Length > 2 && parameters[2] != null)
        {
            button0.GetInstance<ButtonWithTitle>().Title = parameters[2].ToString();
            button0.gameObject.SetActive(true);
        }
        else
        {
            button0.gameObject.SetActive(true);
        }
    }

    void Dismiss(UIEvent e)
    {
        Close(0);
    }
}
