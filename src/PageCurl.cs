using System.Collections;
using UnityEngine;

/// <summary>
/// The page turn between the intro's scenes.
/// </summary>
public class PageCurl : MonoBehaviour
{
    /// <summary>
    /// Turns the page, backwards when reverse is set; its art is a blank placeholder that turns
    /// at once.
    /// </summary>
    public IEnumerator AnimationLogic(bool reverse, bool instant)
    {
        yield break;
    }
}
