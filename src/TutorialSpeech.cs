using UnityEngine;

/// <summary>
/// The speech bubble that says a tutorial step's message.
/// </summary>
public class TutorialSpeech : MonoBehaviour
{
    public class SpeechParameters
    {
        public string Message;
        public string Title;
        public bool ShowTapToContinue;
        public TutorialFaceType TutorialFaceType;
    }

    public void Initialize(SpeechParameters parameters)
    {
        gameObject.SetActive(true);
        Debug.Log("[text] " + parameters.Message);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
