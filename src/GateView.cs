using UnityEngine;

/// <summary>
/// The gate's popup: while the gate is closed its play button plays the gate level; once the gate
/// is complete, Continue goes on past it.
/// </summary>
public class GateView : UIView
{
    public enum PopupButtons
    {
        Continue,
        Close
    }

    [SerializeField] private GameObject playButton;
    [SerializeField] private GameObject continueButton;

    protected override void ViewLoad(object[] parameters)
    {
        bool complete = GateManager.Instance.CurrentGateComplete;
        playButton.SetActive(!complete);
        continueButton.SetActive(complete);
    }

    private void PlayClicked(UIEvent e)
    {
        Close();
        Flow.Start(new GateLevelFlow());
    }

    private void ContinueClicked(UIEvent e)
    {
        Close(PopupButtons.Continue);
    }

    private void CloseClicked(UIEvent e)
    {
        Close(PopupButtons.Close);
    }
}
