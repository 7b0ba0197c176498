// Stand-in for the UI toolkit's UIElement: a rectangle of UI space centred on its transform.
using UnityEngine;

public class UIElement : MonoBehaviour
{
    public Vector2 Size;
}
