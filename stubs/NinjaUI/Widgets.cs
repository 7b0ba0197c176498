// Stand-in for the maker's UI toolkit widgets: buttons, input blocking, labels, sprites, fills, panels and instantiators.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class UIEvent
{
}

/// Calls methodName on receiver with a UIEvent, as the views' handlers expect.
public class UIButton : MonoBehaviour
{
    public GameObject receiver;
    public string methodName;

    /// A tap: calls methodName on the receiver's component that has it; nothing while either is unset.
    public void OnClick()
    {
        if (receiver == null || string.IsNullOrEmpty(methodName)) return;
        foreach (var component in receiver.components)
        {
            if (Send(component, methodName)) return;
        }
    }

    /// Calls target's void method(UIEvent); false when it has none.
    public static bool Send(object target, string method)
    {
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, new[] { typeof(UIEvent) }, null);
            if (m == null) continue;
            m.Invoke(target, new object[] { new UIEvent() });
            return true;
        }
        return false;
    }
}

public class UICamera : MonoBehaviour
{
    private static int disabled;

    public static Camera CurrentCamera { get; set; }

    public static bool InputEnabled { get { return disabled == 0; } }

    public static void DisableInput() { disabled++; }

    public static void EnableInput() { if (disabled > 0) disabled--; }
}

public class UIWidget : MonoBehaviour
{
    public Color Color = Color.white;

    public float Alpha
    {
        get { return Color.a; }
        set { Color.a = value; }
    }
}

public class UILabel : UIWidget
{
    public string text = "";
    public FontStyle fontStyle;
    public bool multiLine;
}

public class UISprite : UIWidget
{
    public string SpriteName = "";
}

public class UIFilledSprite : UISprite
{
    public float fillAmount;
}

public class UITextureQuad : UIWidget
{
    public Vector2 repeatOffset;
}

/// Prints each change of its fill, the way the screen would show it.
public class UIFillModifier : MonoBehaviour
{
    private float fillAmount;

    public float FillAmount
    {
        get { return fillAmount; }
        set
        {
            fillAmount = value;
            Debug.Log("[fill] " + name + " " + value.ToString("0.000"));
        }
    }
}

public class UIScrollablePanel : MonoBehaviour
{
    [SerializeField] private Transform scrollRoot;
    public Camera pixelPerfectCamera;

    public Transform ScrollRoot { get { return scrollRoot; } }
}

public class ColorPulsator : MonoBehaviour
{
}

/// Holds one instance of a prefab, created on first use; prefab names the instance's class, blank for the class asked for.
public class Instantiator : MonoBehaviour
{
    [AttributeUsage(AttributeTargets.Property)]
    public class SerializeProperty : Attribute
    {
    }

    [SerializeField] private string prefab;
    private Component instance;

    public T GetInstance<T>() where T : Component
    {
        if (instance == null)
        {
            var type = string.IsNullOrEmpty(prefab) ? typeof(T) : typeof(Instantiator).Assembly.GetType(prefab, true);
            instance = Prefabs.Create(type, transform);
        }
        return instance as T ?? instance.GetComponent<T>();
    }
}

public class UIInstantiator : Instantiator
{
    public Vector2 GetElementSize()
    {
        var element = GetInstance<Component>().GetComponent<UIElement>();
        return element != null ? element.Size : Vector2.zero;
    }
}

public class DialogFrame : MonoBehaviour
{
    public UILabel title;

    public string Title
    {
        get { return title.text; }
        set { title.text = value; }
    }
}

public class ButtonWithTitle : MonoBehaviour
{
    [SerializeField] private UILabel title;

    public string Title
    {
        get { return title.text; }
        set { title.text = value; }
    }
}

/// The toolkit's message box: a title, a message and one or two buttons.
public class MessageBoxView : UIView
{
    public enum ResultCode { ButtonA, ButtonB }

    /// Parameters: title, message, then the titles of button A and, if any, button B.
    protected override void ViewLoad(object[] parameters)
    {
        Debug.Log("[text] " + string.Join(" | ", parameters));
    }

    private void ButtonAClicked(UIEvent e) { Close(ResultCode.ButtonA); }

    private void ButtonBClicked(UIEvent e) { Close(ResultCode.ButtonB); }
}

public class RewardGrid : MonoBehaviour
{
    /// Shows the rewards, with blank art.
    public void Initialize(List<ItemAmount> rewards, bool animate)
    {
    }
}

public static class SingletonAsset<T> where T : class
{
    private static T instance;

    /// A blank asset, with values from Resources/Prefabs/[class name].json if there are any.
    public static T Instance { get { return instance ?? (instance = (T)Prefabs.CreateAsset(typeof(T))); } }
}

public class CurvesDatabase
{
    public AnimationCurve viewScaleIn;
    public AnimationCurve viewSlideIn;
    public AnimationCurve viewSlideOut;
}

public class CommonCurves
{
    public AnimationCurve easeIn;
    public AnimationCurve easeOut;
}

public class HoverAnimation : MonoBehaviour
{
    public float amplitude;
    public float frequency;
}

public class ParticleEffect : MonoBehaviour
{
}
