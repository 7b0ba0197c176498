using UnityEngine;

/// <summary>
/// The speech bubble of a step tutorial's character.
/// </summary>
public class TutorialSpeechBubble : MonoBehaviour
{
    private string message;

    public string Message
    {
        get { return message; }
        set
        {
            message = value;
            Debug.Log("[text] " + value);
        }
    }

    /// <summary>
    /// The character's art is a blank placeholder.
    /// </summary>
    public void SetCharacter(CCBTutorial.Character character)
    {
    }
}
