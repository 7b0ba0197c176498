using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Tactile;
using VelviNia.Foundation;
using Fibers;

/// <summary>
/// Drives the level's tutorial steps in order, one fiber coroutine for the whole run; step progress
/// is only the index into the level asset's step list.
/// </summary>
public class TutorialRunner {

    private GameLogic game;
    private GameMenu gameMenu;
    private LevelSession session;

    private Fibers.Fiber fiber = new Fibers.Fiber();

    private bool waitForMove;
    private bool waitForNextMove;

    private int tutorialStepIndex;

    // used for "real time" tracking the status of Booster State
    // as not to depend on fibers callback (which might not always work)
    private BoosterRunner.BoosterState? lastBoosterState;

    // used for "real time" tracking of the game events (for the same reasons as booster state)
    private GameEventType lastGameEvent;

    // whether the tutorial is running or not
    public bool IsRunning { get; private set; }

    // called when all tutorial steps have been shown
    private System.Action finishedCallback;

    public TutorialRunner(GameLogic game, LevelSession session) {
        this.game = game;
        this.session = session;
        tutorialStepIndex = 0;
    }

    // a shortcut to the level asset of the current level session
    private Level LevelAsset {
        get {
            return session.LevelAsset;
        }
    }

    // shortcut to the background mask overlay
    private GameMaskOverlay Overlay {
        get {
            return GameMaskOverlay.Instance;
        }
    }

    // a shortcut to the current step (returns null when not within given range)
    public TutorialStep CurrentStep {
        get {
            // Guarding the index keeps the getter from throwing once the last step has advanced
            // past the list end; null here is what ends the ShowAllSteps loop.
            if (WantTutorialForThisLevel && tutorialStepIndex < LevelAsset.tutorialSteps.Count) {
                return LevelAsset.tutorialSteps[tutorialStepIndex];
            }
            return null;
        }
    }

    public bool IsBoosterFree {
        get {
            return CurrentStep != null && CurrentStep.dismissType == TutorialDismissType.UseBooster;
        }
    }

    // the tutorial is active when we're running a level that has it
    public bool WantTutorialForThisLevel {
        get {
            // With showTutorialOnce set, a level whose tutorial was already seen yields no steps,
            // even if the list is non-empty.
            if(LevelAsset.showTutorialOnce)
                return !UserSettingsManager.Get<GameStatsManager.PersistableState>().HasTutorialBeenSeen(LevelAsset.name);
            return LevelAsset.tutorialSteps.Count > 0;
        }
    }

    // the tutorial view from where some of the rendering is taking place
    private TutorialView TutorialView {
        get {
            // Reuses an open view or opens one, and always raises its layer to the top, so every
            // read of this property reorders layers.
            var tutorialView = UIViewManager.Instance.FindView<TutorialView>();
            if(tutorialView == null) {
                tutorialView = UIViewManager.Instance.ShowView<TutorialView>().View;
            }
            var viewLayer = UIViewManager.Instance.GetViewLayerWithView(tutorialView);
            UIViewManager.Instance.MoveLayerToTop(viewLayer);
            return tutorialView;
        }
    }

    // restarts the tutorial
    public void Restart() {
        tutorialStepIndex = 0;
    }

    // prepares the tutorial runner (need to be called before executing the
    // RunTutorial method)
    public void Initialize(GameMenu gameMenu, System.Action finishedCallback) {
        this.gameMenu = gameMenu;
        this.finishedCallback = finishedCallback;
        lastBoosterState = null;
        IsRunning = false;
        BindEvents();
    }

    // bind to booster and gameevents
    void BindEvents() {
        // Unbinding first makes repeated Initialize calls idempotent instead of stacking duplicate
        // handlers.
        UnbindEvents();
        ManagerRepository.Get<GameEventManager>().OnGameEvent += HandleGameEvent;
        BoosterRunner.OnBoosterStateChanged += OnBoosterStateChanged;
    }

    // unbind from booster and game events
    void UnbindEvents() {
        ManagerRepository.Get<GameEventManager>().OnGameEvent -= HandleGameEvent;
        BoosterRunner.OnBoosterStateChanged -= OnBoosterStateChanged;
    }

    // collect game events so we can track them where we want
    void HandleGameEvent(GameEvent e) {
        // store latest game event
        lastGameEvent = e.type;

        // Both a finished user action and a finished cascade release the move wait; only a
        // finished game action releases the follow-up wait.
        switch(e.type) {
            case GameEventType.UserActionFinished:
                waitForMove = false;
                break;
            case GameEventType.GameActionFinished:
                waitForNextMove = false;
                break;
            case GameEventType.CascadeFinished:
                waitForMove = false;
                break;
        }
    }

    // booster state changes are stored so we can track them where we want
    void OnBoosterStateChanged(InventoryItem booster, BoosterRunner.BoosterState inputState) {
        lastBoosterState = inputState;
    }

    // waits until booster state reaches a wanted state
    IEnumerator WaitForBoosterState(BoosterRunner.BoosterState boosterState) {
        // A null state (set by Initialize and each booster step) never matches, so a state left over
        // from an earlier run or step cannot satisfy the wait.
        while(!lastBoosterState.HasValue || lastBoosterState.Value != boosterState) {
            yield return null;
        }
    }

    // wait until game event reaches certain value
    IEnumerator WaitForGameEvents(params GameEventType[] eventTypes) {
        // Matches only the most recent event, so an event overwritten within the same frame by a
        // later one is never seen.
        while(true) {
            var found = false;
            foreach(var eventType in eventTypes) {
                if(eventType == lastGameEvent) {
                    found = true;
                    break;
                }
            }
            if(found) {
                break;
            }
            yield return null;
        }
    }

    // shows all the steps of the tutorial
    public void RunTutorial() {
        fiber.Start(ShowAllSteps());
    }

    // shows all steps of the tutorial (needs to be in fiber because of all the waiting)
    IEnumerator ShowAllSteps() {
        // wait until FTUE is not running
        while(ManagerRepository.Get<FTUEManager>().IsRunning) {
            // Polls every 0.1 s rather than each frame while the FTUE flow owns the screen.
            yield return FiberHelper.Wait(0.1f);
        }

        // emit tutorial started event
        ManagerRepository.Get<GameEventManager>().Emit(GameEventType.TutorialStarted);

        IsRunning = true;

        // show all tutorial steps
        var tv = TutorialView;
        while (CurrentStep != null) {
            // Passing false still lets the step's active cells through; only an empty list masks
            // nothing.
            ApplyBoardMask(false);
            var speechParameters = new TutorialSpeech.SpeechParameters {
                Message = CurrentStep.message,
                Title = CurrentStep.title,
                ShowTapToContinue = CurrentStep.dismissType == TutorialDismissType.TapToContinue,
                TutorialFaceType = CurrentStep.tutorialFaceType
            };
            TutorialView.TutorialStepParameters tutorialStep = new TutorialView.TutorialStepParameters {
                SpeechParameters = speechParameters,
            };

            if (CurrentStep.dismissType == TutorialDismissType.TapToContinue) {
                var waitForTap = true;
                tutorialStep.TapToDismissMessage = true;
                // The tap callback clears a captured local, so each step gets its own flag and an
                // old callback cannot release a later step.
                tutorialStep.MessageDismissedCallback = () => waitForTap = false;
                if (CurrentStep.showCollectInfo) {
                    tutorialStep.MessagePivot = TutorialView.MessagePivot.Middle;
                }

                tv.ShowMessage(tutorialStep);

                // show overall mask
                ApplyOverallMask();

                // highlight collectrow
                if (CurrentStep.showCollectInfo) {
                    ApplyMaskOnObject(gameMenu.ScoreBar.CollectBoxRow.transform);
                }

                while(waitForTap) {
                    yield return null;
                }
                tv.HideMessage();
            } else if (CurrentStep.dismissType == TutorialDismissType.UseBooster) {
                lastBoosterState = null;
                var boosterButton = HighlightBoosterButton();
                tutorialStep.ShowBouncingFinger = true;

                tv.ShowMessage(tutorialStep);
                // Finger is shown after the message so it points at the button highlighted just
                // above.
                tv.ShowBouncingFinger(boosterButton.transform);

                // wait until the booster gets selected
                yield return WaitForBoosterState(BoosterRunner.BoosterState.Selecting);
                tv.HideBouncingFinger();

                // apply tile masks based on the tutorial settings (assigned per booster target)
                ApplyBoardMask();

                // and waits for the booster resolve to be done
                yield return WaitForBoosterState(BoosterRunner.BoosterState.Resolving);
                tv.HideMessage();

            } else {
                // Negative swap indices mean no finger guide; the message still waits for a move.
                if (CurrentStep.swapAIndex >= 0 && CurrentStep.swapBIndex >= 0) {
                    // set finger movement
                    tutorialStep.ShowFinger = true;
                    tutorialStep.FingerMoveStart = game.Board.Tiles[CurrentStep.swapAIndex].transform;
                    tutorialStep.FingerMoveFinish = game.Board.Tiles[CurrentStep.swapBIndex].transform;
                }

                tv.ShowMessage(tutorialStep);

                // wait until the user action is done
                waitForMove =  true;
                while(waitForMove) {
                    yield return null;
                }
                tv.HideMessage();
                ClearBoardMask();

                // A second wait lets the board settle after the player's move before the next step
                // is shown.
                waitForNextMove = true;
                while(waitForNextMove) {
                    yield return null;
                }
            }

            ClearBoardMask();
            Overlay.Disable();

            // wait until board is ready to continue
            while(game.BoosterRunner.IsBoosterRunning) {
                yield return null;
            }

            // Input is blocked during the extra delay so the player cannot act between steps; a
            // delay of zero still yields once.
            UICamera.DisableInput();
            yield return FiberHelper.Wait(CurrentStep.additionalDelay);
            UICamera.EnableInput();
            // Advancing here, after all waits, keeps CurrentStep valid for OnScreenSizeChanged
            // throughout the step.
            tutorialStepIndex ++;
        }
        tv.Dismiss();
        // emit tutorial finished event
        ManagerRepository.Get<GameEventManager>().Emit(GameEventType.TutorialFinished);
        IsRunning = false;
        if(finishedCallback != null) {
            finishedCallback();
        }
    }

    // masks everything, not revealing anything to the player
    void ApplyOverallMask() {
        Overlay.Clear();
        MaskAllBoard();
        Overlay.Enable();
    }

    // clears mask on the board to be able to interact
    void ClearBoardMask() {
        game.Board.ClearInteractionMask();
        Overlay.Clear();
    }

    // applies the board mask (so the active cells will be interactible)
    void ApplyBoardMask(bool allowAll = false) {
        ClearBoardMask();

        // highlight everything if we want to
        if(allowAll || CurrentStep.activeCells.Count > 0) {
            var activeTiles = new List<Tile>();
            foreach(var idx in CurrentStep.activeCells) {
                var tile = game.Board.Tiles[idx];
                activeTiles.Add(tile);
                Overlay.HighlightLocation(tile.transform);
            }
            game.Board.SetInteractionMask(activeTiles, true);
            Overlay.Enable();
        } else {
            // clear highlights
            game.Board.ClearInteractionMask();
            Overlay.Disable();
        }
    }

    // masks everything from interaction
    void MaskAllBoard() {
        ClearBoardMask();
        game.Board.MaskAllTiles();
        Overlay.Enable();
    }

    // highlights the booster button (of the one that we need to use)
    BoosterButton HighlightBoosterButton() {
        MaskAllBoard();
        var boosterButton = gameMenu.GetBoosterButton(CurrentStep.boosterId);
        // The required booster is forced enabled and free so the step can be finished regardless
        // of inventory.
        boosterButton.Disabled = false;
        boosterButton.Free = true;

        ApplyMaskOnObject(boosterButton.transform);

        return boosterButton;
    }

    // masks and highlights game menu item
    void ApplyMaskOnObject(Transform target) {
        Overlay.HighlightLocation(target);
        Overlay.Enable();
    }


    /// <summary>
    /// React to change of the screen size.
    /// When screen size changes, UI root is updated in the next frame.
    /// Then, nothing changes until the new message is shown; so we patch
    /// the mask and finger position to the most recent version to avoid
    /// the flicker.
    /// </summary>
    public void OnScreenSizeChanged() {
        // During the follow-up wait the mask is already cleared, so nothing is re-applied.
        if(!IsRunning || CurrentStep == null || waitForNextMove) {
            return;
        }

        if(CurrentStep.dismissType == TutorialDismissType.UseBooster) {
            // No booster state yet means the player has not picked the booster, so the button
            // highlight and finger are redone.
            if (!lastBoosterState.HasValue) {
                var boosterButton = HighlightBoosterButton();
                TutorialView.ShowBouncingFinger(boosterButton.transform);
            } else if (lastBoosterState == BoosterRunner.BoosterState.Selecting) {
                ApplyBoardMask();
            } else {
                ClearBoardMask();
            }
        } else if(CurrentStep.dismissType == TutorialDismissType.MakeSwap) {
            ApplyBoardMask();
        } else {
            ApplyOverallMask();
        }
    }
}
