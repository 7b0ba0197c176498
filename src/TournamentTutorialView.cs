using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the steps' messages one at a time; continuing past the last closes the view.
/// </summary>
public class TournamentTutorialView : UIView
{
    [SerializeField] private UILabel message;

    private List<TournamentSetup.TutorialStep> steps;
    private int step;

    protected override void ViewLoad(object[] parameters)
    {
        steps = (List<TournamentSetup.TutorialStep>)parameters[0];
        message.text = L.Get(steps[0].message);
    }

    private void ContinueClicked(UIEvent e)
    {
        if (++step < steps.Count)
        {
            message.text = L.Get(steps[step].message);
        }
        else
        {
            Close(0);
        }
    }
}
