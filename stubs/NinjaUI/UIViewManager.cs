// Stand-in for the maker's UI toolkit: views in layers, fades, view states, and the trace lines that stand for the screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Fibers;
using UnityEngine;

namespace NinjaUI { }

public class UIView : MonoBehaviour
{
    internal UIViewManager.UIViewState state;

    public event Action OnClosed;

    public dynamic ClosingResult { get { return state != null ? state.ClosingResult : null; } }

    public bool IsClosing { get; internal set; }

    protected virtual void ViewLoad(object[] parameters) { }
    protected virtual void ViewWillAppear() { }
    protected virtual void ViewDidAppear() { }
    protected virtual void ViewWillDisappear() { }
    protected virtual void ViewDidDisappear() { }
    protected virtual void OnAndroidBackButton() { }

    internal void Load(object[] parameters) { ViewLoad(parameters); }
    internal void WillAppear() { ViewWillAppear(); }
    internal void DidAppear() { ViewDidAppear(); }
    internal void BackButton() { OnAndroidBackButton(); }

    internal void Disappear()
    {
        IsClosing = true;
        ViewWillDisappear();
        ViewDidDisappear();
        if (OnClosed != null) OnClosed();
    }

    public void Close(object result = null)
    {
        UIViewManager.Instance.Close(this, result);
    }
}

/// A GameObject per shown view: child 0 is the layer's camera, child 1 the view.
public class UIViewLayer : MonoBehaviour
{
    public UIView View { get; internal set; }

    public Camera ViewCamera { get { return transform.GetChild(0).GetComponent<Camera>(); } }

    public void DoPreFade() { View.WillAppear(); }

    public void DoPostFade() { View.DidAppear(); }
}

/// The toolkit's record of open views, handed to the crash reporter.
public static class NinjaUIDebugData
{
    public static Hashtable DebugData { get; internal set; }
}

public class UIViewManager
{
    public class UIViewState
    {
        public UIView View { get; internal set; }
        public dynamic ClosingResult { get; internal set; }
        public bool IsClosed { get; internal set; }

        public IEnumerator WaitForClose()
        {
            while (!IsClosed) yield return null;
        }
    }

    public class UIViewStateGeneric<T> : UIViewState where T : UIView
    {
        public new T View { get { return (T)base.View; } }
    }

    public static float defaultFadeDuration = 0.5f;

    private readonly List<UIViewLayer> layers = new List<UIViewLayer>();
    private readonly Fiber fadeFiber = new Fiber();
    private readonly Transform unshown = new GameObject("Unshown views").transform;
    private bool fadedDown;

    public static UIViewManager Instance { get; private set; }

    public event Action OnScreenChanged;

    private UIViewManager()
    {
        unshown.gameObject.SetActive(false);
    }

    public static UIViewManager CreateInstance(Func<string, string> localize)
    {
        return Instance = new UIViewManager();
    }

    /// The device's back button goes to the topmost view whose class handles it.
    public void BackButtonPressed()
    {
        var layer = layers.LastOrDefault(l => l.View.GetType().GetMethod("OnAndroidBackButton", BindingFlags.Instance | BindingFlags.NonPublic).DeclaringType != typeof(UIView));
        if (layer != null) layer.View.BackButton();
    }

    /// Height over width.
    public float CurrentAspectRatio { get { return Screen.height / (float)Screen.width; } }

    public UIViewLayer TopLayer { get { return layers.LastOrDefault(); } }

    public UIViewStateGeneric<T> ShowView<T>(params object[] parameters) where T : UIView
    {
        var view = GetView<T>(parameters);
        var layer = ObtainLayer(view);
        layer.DoPreFade();
        layer.DoPostFade();
        return (UIViewStateGeneric<T>)view.state;
    }

    /// Creates and loads a view without showing it; ObtainLayer shows it.
    public T GetView<T>(params object[] parameters) where T : UIView
    {
        var view = Prefabs.Create<T>(unshown);
        view.state = new UIViewStateGeneric<T>();
        view.state.View = view;
        view.Load(parameters ?? new object[0]);
        return view;
    }

    public UIViewLayer ObtainLayer(UIView view)
    {
        var existing = GetViewLayerWithView(view);
        if (existing != null) return existing;
        var layer = new GameObject("Layer " + view.GetType().Name).AddComponent<UIViewLayer>();
        new GameObject("Camera", typeof(Camera)).transform.SetParent(layer.transform, false);
        view.transform.SetParent(layer.transform, false);
        layer.View = view;
        layers.Add(layer);
        UpdateDebugData();
        Debug.Log("[view] " + view.GetType().Name + " shown");
        return layer;
    }

    public T FindView<T>() where T : UIView
    {
        var layer = layers.LastOrDefault(l => l.View is T);
        return layer != null ? (T)layer.View : null;
    }

    public UIViewLayer GetViewLayerWithView(UIView view)
    {
        return layers.FirstOrDefault(l => l.View == view);
    }

    public void MoveLayerToTop(UIViewLayer layer)
    {
        if (layer == null) return;
        layers.Remove(layer);
        layers.Add(layer);
    }

    internal void Close(UIView view, object result)
    {
        if (view.state.IsClosed || view.IsClosing) return;
        view.state.ClosingResult = result;
        view.Disappear();
        view.state.IsClosed = true;
        var layer = GetViewLayerWithView(view);
        layers.Remove(layer);
        UnityEngine.Object.Destroy(layer != null ? layer.gameObject : view.gameObject);
        UpdateDebugData();
        Debug.Log("[view] " + view.GetType().Name + " closed (" + (result ?? "null") + ")");
    }

    /// Closes every open view but those given.
    public void CloseAll(params UIView[] except)
    {
        foreach (var layer in layers.ToArray())
        {
            if (!except.Contains(layer.View)) layer.View.Close(null);
        }
    }

    /// Fades down, closes everything, shows the view and fades up again.
    public void FadeAndSwitchView<T>(params object[] parameters) where T : UIView
    {
        fadedDown = false;
        fadeFiber.Start(FadeAndSwitch<T>(parameters));
    }

    private IEnumerator FadeAndSwitch<T>(object[] parameters) where T : UIView
    {
        yield return FiberHelper.Wait(defaultFadeDuration);
        CloseAll();
        ShowView<T>(parameters);
        fadedDown = true;
        yield return FiberHelper.Wait(defaultFadeDuration);
    }

    public IEnumerator WaitForFadeDown()
    {
        while (!fadeFiber.IsTerminated && !fadedDown) yield return null;
    }

    public IEnumerator WaitForFadeUp()
    {
        while (!fadeFiber.IsTerminated) yield return null;
    }

    /// Fades the camera's front fill to the given alpha after the delay.
    public IEnumerator FadeCameraFrontFill(float alpha, float delay)
    {
        yield return FiberHelper.Wait(delay + defaultFadeDuration);
    }

    private void UpdateDebugData()
    {
        NinjaUIDebugData.DebugData = new Hashtable { { "Views", layers.Select(l => l.View.GetType().Name).ToList() } };
    }
}
