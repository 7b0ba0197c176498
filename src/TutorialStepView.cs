/*
 * Shows a single tutorial step. Parameters passed to ShowView are read in ViewLoad and applied
 * when the view appears, which sets the message, character, finger and invisible dismiss area. The
 * runner then positions the finger, arrows and message through the public helpers. Dismiss fires
 * the Closed callback once and closes the view.
 */
using System;
using UnityEngine;
using Tactile;

public class TutorialStepView : UIView
{
  public class TutorialViewParameters
  {
    public string message;
    public CCBTutorial.Character character;
    public Vector3? fingerPosition;
    public bool enableInvisibleDismissArea;
    public bool enableInvisibleDismissAreaButton;
    public Action Closed;
  }

  private const string OVERLAY_MASK = "Tutorial";

  [SerializeField] private UIInstantiator speechBubble;
  [SerializeField] private UIInstantiator finger;
  [SerializeField] private GameObject arrow;
  [SerializeField] private Transform boosterButtonArrow;
  [SerializeField] private GameObject downArrow;
  [SerializeField] private GameObject invisibleDismissArea;
  [SerializeField] private UIButton invisibleDismissAreaButton;
  [SerializeField] private UIElement messageArea;

  public UIInstantiator SpeechBubble { get { return speechBubble; } }
  public UIInstantiator Finger { get { return finger; } }
  public GameObject Arrow { get { return arrow; } }
  public Transform BoosterButtonArrow { get { return boosterButtonArrow; } }
  public GameObject DownArrow { get { return downArrow; } }
  public GameObject InvisibleDismissArea { get { return invisibleDismissArea; } }
  public UIButton InvisibleDismissAreaButton { get { return invisibleDismissAreaButton; } }
  public UIElement MessageArea { get { return messageArea; } }

  TutorialViewParameters parameters;

  bool isDismissed = false;

  protected override void ViewLoad(object[] parameters)
  {
    // The first view parameter must be a TutorialViewParameters, because UpdateUI reads every
    // field from it.
    this.parameters = parameters[0] as TutorialViewParameters;

    downArrow.SetActive(false);
  }

  protected override void ViewWillAppear()
  {
    UpdateUI();
  }

  private void UpdateUI()
  {
    // The stored message is a localization key passed through L.Get.
    SetMessage(L.Get(parameters.message));
    if (parameters.fingerPosition != null)
      ShowFinger(parameters.fingerPosition.Value);
    else
      finger.gameObject.SetActive(false);

    arrow.SetActive(false);
    boosterButtonArrow.gameObject.SetActive(false);
    invisibleDismissArea.SetActive(parameters.enableInvisibleDismissArea);
    invisibleDismissAreaButton.enabled = parameters.enableInvisibleDismissAreaButton;

    var speech = SpeechBubble.GetInstance<TutorialSpeechBubble>();
    speech.SetCharacter(parameters.character);
  }

  /// <summary>
  /// isDismissed makes repeated dismisses do nothing, so Closed runs at most once per view.
  /// </summary>
  public void Dismiss()
  {
    if (isDismissed == true)
      return;

    isDismissed = true;

    if (parameters.Closed != null)
      parameters.Closed();

    Close(0);
  }

  void Dismiss(UIEvent e)
  {
    Dismiss();
  }

  public void SetMessage(string message)
  {
    var speech = SpeechBubble.GetInstance<TutorialSpeechBubble>();
    speech.Message = message;
  }

  public void CreateDownArrow(Vector3 worldPosition)
  {
    // Each call adds a new active copy while the template stays hidden. The copy is parented
    // without keeping its world position, then placed at the given one.
    var downArrowInstance = Instantiate(downArrow);
    downArrowInstance.SetActive(true);
    downArrowInstance.transform.SetParent(transform, false);
    downArrowInstance.transform.position = worldPosition;
  }

  public void PositionMessage(float normalizedPosition)
  {
    // At 0 the bubble's bottom edge meets the area's bottom, at 1 its top edge meets the area's
    // top, and at 0.5 it sits in the middle. Values outside 0..1 go beyond those edges. For
    // example, an area 1000 high and a bubble 200 high give -400 at 0 and 400 at 1. Only y
    // changes.
    float localY = Mathf.LerpUnclamped(-messageArea.Size.y * 0.5f + SpeechBubble.GetElementSize().y * 0.5f, messageArea.Size.y * 0.5f - SpeechBubble.GetElementSize().y * 0.5f, normalizedPosition);
    var globalPosition = messageArea.transform.TransformPoint(new Vector3(0, localY, 0));

    var speechPosition = SpeechBubble.transform.position;
    speechPosition.y = globalPosition.y;
    SpeechBubble.transform.position = speechPosition;
  }

  public void ShowFinger(Vector3 position)
  {
    finger.gameObject.SetActive(true);
    finger.transform.position = position;
  }
}
