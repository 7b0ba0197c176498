/*
 * Shows one tutorial message at a time in a reusable view. ViewLoad takes the finger, bouncing
 * finger and speech instances and hides them. ShowMessage replaces any current step with new
 * parameters, and HideMessage or Dismiss ends it. The step's MessageDismissedCallback fires
 * whenever that step is hidden. CloseOnDismiss decides whether dismissing also closes the view.
 */
using System;
using Tactile;
using UnityEngine;

public class TutorialView : UIView
{
  public class TutorialStepParameters
  {
    public bool ShowFinger { get; set; }
    public Transform FingerMoveStart { get; set; }
    public Transform FingerMoveFinish { get; set; }
    public bool ShowBouncingFinger { get; set; }
    public bool TapToDismissMessage { get; set; }
    public bool CloseOnDismiss { get; set; }
    public MessagePivot MessagePivot { get; set; }
    public Action MessageDismissedCallback { get; set; }
    public TutorialSpeech.SpeechParameters SpeechParameters { get; set; }
  }

  public enum MessagePivot
  {
    Top,
    Middle,
    Bottom
  }

  [SerializeField] private UIInstantiator fingerPrefab;
  [SerializeField] private UIInstantiator bouncingFingerPrefab;
  [SerializeField] private UIInstantiator messagePrefab;
  [SerializeField] private GameObject dismissArea;
  [SerializeField] private Transform topPivot;
  [SerializeField] private Transform middlePivot;
  [SerializeField] private Transform bottomPivot;

  private TutorialFinger finger;
  private TutorialFinger bouncingFinger;
  private TutorialSpeech speech;
  private TutorialStepParameters currentStep;

  private bool isDismissed = false;

  protected override void ViewLoad(object[] parameters)
  {
    base.ViewLoad(parameters);

    finger = fingerPrefab.GetInstance<TutorialFinger>();
    bouncingFinger = bouncingFingerPrefab.GetInstance<TutorialFinger>();
    speech = messagePrefab.GetInstance<TutorialSpeech>();

    HideMessage();
  }

  protected override void ViewWillDisappear()
  {
    base.ViewWillDisappear();

    HideMessage();
  }

  //=========================
  // Public methods
  //=========================
  public void ShowMessage(TutorialStepParameters tutorialStepParameters)
  {
    HideMessage();

    // Re-arms dismissal, so each shown message can be dismissed once.
    isDismissed = false;
    currentStep = tutorialStepParameters;

    speech.Initialize(tutorialStepParameters.SpeechParameters);
    SetMessagePivot(tutorialStepParameters.MessagePivot);

    dismissArea.SetActive(tutorialStepParameters.TapToDismissMessage);

    finger.gameObject.SetActive(tutorialStepParameters.ShowFinger);
    // The finger is only animated when both ends are set. Otherwise it stays where it already is.
    if (currentStep.FingerMoveStart != null && currentStep.FingerMoveFinish != null)
    {
      ApplyFingerAnimation();
    }
    bouncingFinger.gameObject.SetActive(tutorialStepParameters.ShowBouncingFinger);
  }

  private void SetMessagePivot(MessagePivot messagePivot)
  {
    // Top is the fallback for any value other than Middle and Bottom.
    var parent = topPivot;
    if (messagePivot == MessagePivot.Middle)
    {
      parent = middlePivot;
    }
    else if (messagePivot == MessagePivot.Bottom)
    {
      parent = bottomPivot;
    }

    speech.transform.SetParent(parent, false);
    // Sits at the pivot, offset 15 units along negative z.
    speech.transform.localPosition = Vector3.zero + Vector3.back * 15f;
  }

  private void ApplyFingerAnimation()
  {
    // Both ends are offset 10 units along negative z, and 0.5 is passed as the animation's
    // duration.
    finger.StartAnimation(currentStep.FingerMoveStart.position + Vector3.back * 10, currentStep.FingerMoveFinish.position + Vector3.back * 10, 0.5f);
  }

  public void HideMessage()
  {
    // The callback runs on every hide, including when one message is replaced by another or when
    // the view disappears. It runs once the step is cleared and hidden, so it may show the next one.
    var step = currentStep;

    if(speech != null)
      speech.Hide();

    currentStep = null;

    finger.gameObject.SetActive(false);
    bouncingFinger.gameObject.SetActive(false);

    dismissArea.SetActive(false);

    if (step != null && step.MessageDismissedCallback != null)
      step.MessageDismissedCallback();
  }

  void Dismiss(UIEvent e)
  {
    Dismiss();
  }

  public void ShowBouncingFinger(Transform pointingTarget)
  {
    bouncingFinger.gameObject.SetActive(true);
    // The finger is offset 1 unit along negative z from the target.
    bouncingFinger.transform.position = pointingTarget.transform.position + Vector3.back;
  }

  public void HideBouncingFinger()
  {
    bouncingFinger.gameObject.SetActive(false);
  }

  public void Dismiss()
  {
    if (isDismissed == true)
      return;

    isDismissed = true;

    // Read before HideMessage clears currentStep, so a dismiss with no current step never closes
    // the view. Further calls do nothing until the next ShowMessage.
    bool closeOnDismiss = currentStep != null ? currentStep.CloseOnDismiss : false;

    HideMessage();

    if (closeOnDismiss == true)
      Close(0);
  }
}
