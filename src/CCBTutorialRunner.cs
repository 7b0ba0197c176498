/*
 * Runs a tutorial as a manually stepped fiber. Initialize builds the mask overlay and a Fiber over
 * Logic, and the owner calls Step each frame to walk tutorial.steps in order through DoStep. Each
 * step shows a TutorialStepView, highlights cells, goals or targets with overlay cutouts, and then
 * waits in a coroutine chosen by the step's dismiss type. Board clicks go through the ClickSystem
 * predicate, which blocks them between interactions. Cutout and pointer placement is stored as
 * positional actions, so RefreshPositions can rebuild it after layout changes. Each step's exit
 * handler clears that list.
 */
#pragma warning disable 649

using System;
using System.Collections;
using System.Collections.Generic;
using Tactile;
using UnityEngine;
using Fibers;
using ECS;

public class CCBTutorialRunner
{
  /// <summary>
  /// Handed to the boosterButtonFlow callback. The runner fills the booster id, dismiss type, view
  /// layer and callbacks, and ButtonSetter is called back with the booster button so the runner can
  /// cut it out of the mask.
  /// </summary>
  public class BoosterFlowInfo
  {
    public InventoryItem BoosterId { get; set; }
    public Action<GameObject> ButtonSetter { get; set; }
    public Action ButtonClicked { get; set; }
    public Action Activated { get; set; }
    public Predicate<Entity> ClickPredicate { get; set; }
    public CCBTutorialStep.DismissType DismissType { get; set; }
    public int TutorialViewLayer { get; set; }
    public int PreviousButtonLayer { get; set; }
    public Vector3 PreviousButtonSize { get; set; }
  }

  private Fiber fiber;
  private CCBTutorial tutorial;
  private LevelSimulation levelSimulation;
  private GameMaskOverlay overlay;
  private ClickSystem clickSystem;
  private CollectGoalCreator collectGoals;
  private Func<BoosterFlowInfo, IEnumerator> boosterButtonFlow;
  private Action<InventoryItem, CCBTutorialStep.DismissType> onTutorialViewClose;

  public Func<bool> GoalsFullyVisibleFunction;
  public Func<IEnumerable<Transform>> GetGoalPositions { get; set; }
  public Func<IEnumerable<Transform>> GetMovesPositions { get; set; }

  /// <summary>
  /// Closures that recreate overlay cutouts and reposition pointers. RefreshPositions removes every
  /// cutout before replaying them, so each closure must build from an empty overlay rather than add
  /// to what exists.
  /// </summary>
  private List<Action> positionalActions;

  public void Initialize(CCBTutorial tutorial, LevelSimulation levelSimulation, CollectGoalCreator collectGoals, Camera camera, Func<BoosterFlowInfo, IEnumerator> boosterButtonFlow, Action<InventoryItem, CCBTutorialStep.DismissType> onTutorialViewClose)
  {
    this.tutorial = tutorial;
    this.levelSimulation = levelSimulation;
    this.boosterButtonFlow = boosterButtonFlow;
    this.onTutorialViewClose = onTutorialViewClose;
    this.collectGoals = collectGoals;
    overlay = new GameMaskOverlay();
    overlay.Initialize(camera, levelSimulation);
    // The fiber is created here but advances only through Step.
    fiber = new Fiber(Logic(), FiberBucket.Manual);

    clickSystem = levelSimulation.World.GetSystem<ClickSystem>();

    positionalActions = new List<Action>();
  }

  /// <summary>
  /// Replays the actions in the order they were added, after removing all cutouts, so the cutouts
  /// are rebuilt at current positions instead of piling up.
  /// </summary>
  public void RefreshPositions()
  {
    overlay.RemoveAllCutouts();
    for (int i = 0; i < positionalActions.Count; i++)
    {
      positionalActions[i]();
    }
  }

  /// <summary>
  /// Passing false only registers the action. The finger uses this because the view already placed
  /// it from its parameters.
  /// </summary>
  void AddPositionalAction(Action positionalAction, bool runAction = true)
  {
    positionalActions.Add(positionalAction);
    if (runAction)
      positionalAction();
  }

  /// <summary>
  /// The fiber is stopped before the overlay it works on is destroyed.
  /// </summary>
  public void Destroy()
  {
    fiber.Terminate();
    overlay.Destroy();

    positionalActions.Clear();
  }

  IEnumerator Logic()
  {
    foreach (CCBTutorialStep step in tutorial.steps)
    {
      yield return DoStep(tutorial, step);
    }
  }
  
  IEnumerator DoStep(CCBTutorial tutorial, CCBTutorialStep step)
  {
    UIViewManager.UIViewState viewState = null;
    // Blocks every board click while the view comes up. The dismiss-type coroutine below loosens
    // the predicate for its own interaction.
    clickSystem.Predicate = (e) => false;
    // When the fiber leaves this step, clicks are unblocked, the overlay and positional actions
    // are cleared, and a still-open view is closed. viewState is captured here but assigned later,
    // so the null check covers an exit before the view is shown.
    yield return new Fiber.OnExit(() =>
    {
      clickSystem.Predicate = null;
      overlay.Clear();

      positionalActions.Clear();

      if (viewState != null && viewState.View != null)
        viewState.View.Close(0);
    });
    // The invisible dismiss area is on for TapToContinue, UseBooster, UseBoosterForced,
    // HighlightGoals and HighlightMoves. Its button is enabled for the same set minus
    // UseBoosterForced.
    TutorialStepView.TutorialViewParameters viewParameters = new TutorialStepView.TutorialViewParameters
    {
      message = step.message,
      character = tutorial.character,
      fingerPosition = step.showFinger ? levelSimulation.WorldPositionFromLocation(step.fingerLocation) : (Vector3?)null,
      enableInvisibleDismissArea = (step.dismissType == CCBTutorialStep.DismissType.TapToContinue || step.dismissType == CCBTutorialStep.DismissType.UseBooster
                          || step.dismissType == CCBTutorialStep.DismissType.UseBoosterForced || step.dismissType == CCBTutorialStep.DismissType.HighlightGoals 
                          || step.dismissType == CCBTutorialStep.DismissType.HighlightMoves),
      enableInvisibleDismissAreaButton = (step.dismissType == CCBTutorialStep.DismissType.TapToContinue || step.dismissType == CCBTutorialStep.DismissType.UseBooster || step.dismissType == CCBTutorialStep.DismissType.HighlightGoals || step.dismissType == CCBTutorialStep.DismissType.HighlightMoves),
      Closed = () =>
      {
        // Called from TutorialStepView.Dismiss, and reports the step's booster id and dismiss type
        // to the owner.
        if (onTutorialViewClose != null)
          onTutorialViewClose.Invoke(step.boosterId, step.dismissType);
      }
    };
    viewState = UIViewManager.Instance.ShowView<TutorialStepView>(viewParameters);
    TutorialStepView view = viewState.View as TutorialStepView;
    // Stops RefreshPositions from recreating cutouts or the finger for a view that has closed.
    view.OnClosed += () => { positionalActions.Clear(); };

    // Booster steps start with the finger hidden. UseBoosterForced may show it again after the
    // booster button is pressed.
    if (step.dismissType == CCBTutorialStep.DismissType.UseBooster || step.dismissType == CCBTutorialStep.DismissType.UseBoosterForced)
      view.Finger.gameObject.SetActive(false);
    else if (step.showFinger)
    {
      AddPositionalAction(() =>
      {
        // Skips the replay once the view is closed or closing.
        if (view != null && view.IsClosing == false)
          view.ShowFinger(levelSimulation.WorldPositionFromLocation(step.fingerLocation));
      }, false);
    }
    view.PositionMessage(step.customMessagePosition);

    if (step.activeCells.Count > 0)
    {
      // Booster steps skip cell highlighting, but the overlay is still enabled below.
      if (step.dismissType != CCBTutorialStep.DismissType.UseBooster && step.dismissType != CCBTutorialStep.DismissType.UseBoosterForced)
      {
          AddPositionalAction(() => {
            for (int i=0; i < step.activeCells.Count; i++)
            {
              overlay.HighlightLocation(step.activeCells[i]);

              Entity foundEntity = null;
              if (LocationHasComponent<Collectable>(step.activeCells[i], out foundEntity))
              {
                Vector3 worldPos = levelSimulation.WorldPositionFromLocation(step.activeCells[i]);
                // For mega elements the arrow points midway between this cell and the cell at x+1.
                // For example, world x 100 and 200 give 150.
                if (foundEntity.GetComponent<CellElement>().IsMega)
                  worldPos = (worldPos + levelSimulation.WorldPositionFromLocation(step.activeCells[i] + new Point(1,0))) * 0.5f;
                view.CreateDownArrow(worldPos);
              }
            }

          }, true);
      }
      overlay.Enable();
    }

    // highlightGoal is 1-based, and 0 or out-of-range values skip the highlight. Each replay sorts
    // the goal characters left to right by world x, so 1 picks the leftmost. The 300x400 cutout is
    // raised 100 units above that character.
    if (step.highlightGoal > 0 && step.highlightGoal <= collectGoals.Characters.Count)
    {
      AddPositionalAction(() => {
        List<CollectGoalCharacter> sortedCharactersList = new List<CollectGoalCharacter>(collectGoals.Characters);
        sortedCharactersList.Sort((a,b) => a.transform.position.x.CompareTo(b.transform.position.x));

        MaskOverlayCutout cutout = overlay.CreateCutout(new Vector2(300, 400));
        cutout.WorldPosition = sortedCharactersList[step.highlightGoal - 1].transform.position + new Vector3(0,100,0);
      }, true);
      overlay.Enable();
    }

    // A dismiss type not listed here ends the wait at once.
    switch(step.dismissType)
    {
      case CCBTutorialStep.DismissType.TapToContinue:
        yield return TapToContinue(step, viewState);
        break;
      case CCBTutorialStep.DismissType.TapCluster:
        yield return TapCluster(step, viewState);
        break;
      case CCBTutorialStep.DismissType.TapPowerPiece:
        yield return TapPowerPiece(step, viewState);
        break;
      case CCBTutorialStep.DismissType.UseBooster:
        yield return UseBooster(step, viewState);
        break;
      case CCBTutorialStep.DismissType.UseBoosterForced:
        yield return UseBoosterForced(step, viewState);
        break;
      case CCBTutorialStep.DismissType.HighlightGoals:
        yield return HighlightTransforms(step, viewState, GetGoalPositions, new Vector2(140, 140));
        break;
      case CCBTutorialStep.DismissType.HighlightMoves:
        yield return HighlightTransforms(step, viewState, GetMovesPositions, new Vector2(200, 200));
        break;
    }
    // Clicks are blocked again and the overlay hidden during the pause before the next step. The
    // exit handler unblocks clicks when DoStep ends.
    clickSystem.Predicate = (e) => false;
    overlay.Disable();

    // A zero or negative delay falls back to half a second.
    if (step.delayAfterDismiss > 0)
    {
      yield return FiberHelper.Wait(step.delayAfterDismiss);
    }
    else
      yield return FiberHelper.Wait(0.5f);
  }

  IEnumerator TapToContinue(CCBTutorialStep step, UIViewManager.UIViewState viewState)
  {
    clickSystem.Predicate = (e) => false;
    // This nested handler unblocks clicks when TapToContinue ends. DoStep then blocks them again
    // after the switch.
    yield return new Fiber.OnExit(() =>
    {
      clickSystem.Predicate = null;
    });
    
    yield return viewState.WaitForClose();
  }

  IEnumerator TapCluster(CCBTutorialStep step, UIViewManager.UIViewState viewState)
  {
    // Only entities whose board position is one of the step's active cells are clickable. Clicked
    // just sets the flag polled below.
    clickSystem.Predicate = (e) => e.GetComponent<BoardPosition>() != null && step.activeCells.Contains(e.GetComponent<BoardPosition>().Position);
    bool hasClicked = false;
    clickSystem.Clicked = () => hasClicked = true;


    yield return new Fiber.OnExit(() =>
    {
      clickSystem.Predicate = null;
      clickSystem.Clicked = null;
    });

    while (hasClicked == false)
    {
      yield return null;
    }
    viewState.View.Close(0);
  }

  IEnumerator TapPowerPiece(CCBTutorialStep step, UIViewManager.UIViewState viewState)
  {
    // Any entity with a Power component is clickable, not only the highlighted one.
    clickSystem.Predicate = (e) => e.GetComponent<Power>() != null;
    bool hasClicked = false;
    clickSystem.Clicked = () => hasClicked = true;

    GameObject foundPowerPiece = null;
    MaskOverlayCutout cutout = null;

    yield return new Fiber.OnExit(() =>
    {
      clickSystem.Predicate = null;
      clickSystem.Clicked = null;

      if (cutout != null)
        overlay.RemoveCutout(cutout);
    });

    overlay.Enable();

    TutorialStepView view = viewState.View as TutorialStepView;
    view.Finger.gameObject.SetActive(true);

    // Each frame this looks for the first rendered power piece until one is found, then keeps the
    // cutout and finger on it as it moves.
    while (hasClicked == false)
    {
      if (foundPowerPiece == null)
      {
        for (int i=0; i < levelSimulation.World.Entities.Count; i++)
        {
          Entity e = levelSimulation.World.Entities[i];
          if (e.GetComponent<Power>() != null && e.GetComponent<Renderable>().GameObject != null)
          {
             foundPowerPiece = e.GetComponent<Renderable>().GameObject;

             // RefreshPositions reruns this closure, which reassigns the captured cutout, so the
             // per-frame positioning below follows the new cutout.
             AddPositionalAction(() => {
                cutout = overlay.CreateCutout(new Vector2(200, 200));
             }, true);

            break;
          }
        }
      }

      if (foundPowerPiece != null)
      {
        Vector3 powerPieceWorldPos = foundPowerPiece.transform.position;
        // The cutout is raised 15 units. The finger keeps its own z and copies only x and y.
        cutout.WorldPosition = powerPieceWorldPos + new Vector3(0, 15, 0);
          
        Vector3 fingerWorldPos = view.Finger.transform.position;
        fingerWorldPos.x = powerPieceWorldPos.x;
        fingerWorldPos.y = powerPieceWorldPos.y;
        view.Finger.transform.position = fingerWorldPos;
      }
      yield return null;
    }

    viewState.View.Close(0);
  }

  IEnumerator UseBooster(CCBTutorialStep step, UIViewManager.UIViewState viewState)
  {
    TutorialStepView view = viewState.View as TutorialStepView;
    overlay.Enable();

    BoosterFlowInfo flowInfo = new BoosterFlowInfo
    {
      BoosterId = step.boosterId,
      ButtonSetter = (button) => {
            AddPositionalAction(() => {
          MaskOverlayCutout cutout = overlay.CreateCutout(new Vector2(140,140));
          cutout.WorldPosition = button.transform.position;
          view.BoosterButtonArrow.gameObject.SetActive(true);
          view.BoosterButtonArrow.position = cutout.WorldPosition;
        }, true);
      },
      ButtonClicked = () => 
      {
        overlay.Disable(); 
        view.BoosterButtonArrow.gameObject.SetActive(false);
        view.Close(0);
        view = null;
      }, 
      Activated = () => { },
      ClickPredicate = (e) => true,
      DismissType = step.dismissType,
      TutorialViewLayer = view.gameObject.layer
    };
    // The flow runs on a private manual fiber stepped once per frame. It stops when the flow ends
    // or the open view reports a closing result, and Terminate then ends the flow.
    Fiber fiber = new Fiber(FiberBucket.Manual);
    fiber.Start(boosterButtonFlow(flowInfo));
    while (fiber.Step())
    {
      if (view != null && view.ClosingResult != null)
        break;
    
      yield return null;
    }
    fiber.Terminate();
  }

  IEnumerator UseBoosterForced(CCBTutorialStep step, UIViewManager.UIViewState viewState)
  {
    // Unlike UseBooster, the view stays open after the button is pressed. The message changes,
    // ClickPredicate limits target tiles, and Activated closes the view. The flow runs inline as a
    // nested coroutine.
    TutorialStepView view = viewState.View as TutorialStepView;
    overlay.Enable();

    BoosterFlowInfo flowInfo = new BoosterFlowInfo
    {
      BoosterId = step.boosterId,
      ButtonSetter = (button) => {
        AddPositionalAction(() => {
          MaskOverlayCutout cutout = overlay.CreateCutout(new Vector2(140,140));
          cutout.WorldPosition = button.transform.position;
          view.BoosterButtonArrow.gameObject.SetActive(true);
          view.BoosterButtonArrow.position = cutout.WorldPosition;
        }, true);
      },
      ButtonClicked = () => 
      {
        overlay.Disable();
        if (step.showFinger)
        view.Finger.gameObject.SetActive(true);
        view.InvisibleDismissArea.SetActive(false);
        view.SetMessage(L.Get("Now tap the tile you want to clear!"));
        view.BoosterButtonArrow.gameObject.SetActive(false);
      }, 
      Activated = () => 
      {
        view.Finger.gameObject.SetActive(false);
        view.Close(0);
      },
      ClickPredicate = (e) => 
      {
        // With no active cells, any tile may be targeted.
        if (step.activeCells.Count == 0)
          return true;
        
        return e.GetComponent<BoardPosition>() != null && step.activeCells.Contains(e.GetComponent<BoardPosition>().Position);
      },
      DismissType = step.dismissType,
      TutorialViewLayer = view.gameObject.layer
    };
    yield return boosterButtonFlow(flowInfo);
  }

  IEnumerator HighlightTransforms(CCBTutorialStep step, UIViewManager.UIViewState viewState, Func<IEnumerable<Transform>> transformsFunction, Vector2 cutoutSize)
  {
    // If the positions function is unset, the step ends at once.
    if (transformsFunction == null)
      yield break;

    // GoalsFullyVisibleFunction must be set before such a step runs. Cutouts are only placed once
    // it reports true.
    while (GoalsFullyVisibleFunction() == false)
    {
      yield return null;
    }
    
    TutorialStepView view = viewState.View as TutorialStepView;

    AddPositionalAction(() => 
    {
      // Targets are fetched again on each replay, so moved transforms get fresh cutouts.
      IEnumerable<Transform> targets = transformsFunction();
      foreach (var target in targets)
      {
        MaskOverlayCutout cutout = overlay.CreateCutout(cutoutSize);
        cutout.WorldPosition = target.position;
      }
    }, true);
    // Moves the speech bubble 300 units down, which clears space for the highlighted targets.
    view.SpeechBubble.transform.localPosition += new Vector3(0, -300, 0);
    overlay.Enable();
    yield return TapToContinue(step, viewState);
    overlay.Disable();
  }

  //=========================
  // Public methods
  //=========================
  public bool Step()
  {
    // Returns the fiber's own Step result, which is true while steps remain, as UseBooster relies
    // on for its own fiber.
    return fiber.Step();
  }

  /// <summary>
  /// Scans all entities and returns the first one at the location that has T. Several entities can
  /// share a cell, so entities without T are skipped rather than ending the search. Returns false
  /// with foundEntity null when nothing matches.
  /// </summary>
  bool LocationHasComponent<T>(Point location, out Entity foundEntity) where T : Component<T>
  {
    foundEntity = null;
    foreach (var entity in levelSimulation.World.Entities)
    {
      var boardPosition = entity.GetComponent<BoardPosition>();
      if (boardPosition != null && boardPosition.Position == location)
      {
        var component = entity.GetComponent<T>();
        if (component != null)
        {
          foundEntity = entity;
          return true;
        }
      }
    }
    return false;
  }
}
