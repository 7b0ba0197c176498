using System;
using System.Collections;
using Fibers;
using UnityEngine;

/// <summary>
/// The board view of a level being played.
/// </summary>
public class GameView : UIView
{
    public class GameParameters
    {
        public LevelSession Session;
        public bool ShowLevelResult;
        public FlowHelper.PostLevelAction PostLevelAction;
        public Func<GameLogic, IEnumerator> OnGameViewUIReady;
        public bool DisableAftermath;
    }

    /// <summary>
    /// The moves a watched extra-moves ad gives.
    /// </summary>
    private const int ExtraMovesFromAd = 5;

    [SerializeField] private UIElement boardArea;
    [SerializeField] private NormalPiece piecePrefab;

    private GameParameters parameters;
    private GameLogic gameLogic;
    private GameMenu gameMenu;
    private Transform boardRoot;
    private bool paused;
    private TutorialRunner tutorialRunner;
    private CCBTutorialRunner ccbTutorialRunner;
    private readonly Fiber playFiber = new Fiber();

    public event Action PlayEnded;

    private LevelSession Session { get { return parameters.Session; } }

    protected override void ViewLoad(object[] parameters)
    {
        this.parameters = (GameParameters)parameters[0];
        piecePrefab.gameObject.SetActive(false);
        BuildLevel();
    }

    protected override void ViewWillAppear()
    {
        gameMenu = UIViewManager.Instance.ShowView<GameMenu>(gameLogic).View;
        // The layer's child 2 holds the tutorial object at its child 0.
        var overlay = new GameObject("Overlay").transform;
        overlay.SetParent(transform.parent, false);
        new GameObject("Tutorial").transform.SetParent(overlay, false);
        foreach (string boosterId in BoosterManager.InGameBoosters) gameMenu.GetBoosterButton(boosterId).Tapped += BoosterClicked;
        UIViewManager.Instance.OnScreenChanged += ScreenChanged;
        gameMenu.Theatre.Build(gameLogic);
    }

    protected override void ViewWillDisappear()
    {
        playFiber.Terminate();
        if (ccbTutorialRunner != null) ccbTutorialRunner.Destroy();
        UIViewManager.Instance.OnScreenChanged -= ScreenChanged;
        gameLogic.Destroy();
        gameMenu.Close();
    }

    private void Update()
    {
        gameLogic.Simulation.World.Update(Time.deltaTime);
        if (ccbTutorialRunner != null) ccbTutorialRunner.Step();
    }

    public void Pause()
    {
        paused = true;
    }

    public void Resume()
    {
        paused = false;
        // Under the first-time intro, the intro's music plays until it hands over to the game.
        if (!FTUEManager.Instance.IsRunning)
        {
            AudioManager.Instance.SetMusic(SingletonAsset<SoundDatabase>.Instance.GameplayMusic);
        }
        playFiber.Start(StartPlay(parameters.OnGameViewUIReady));
    }

    /// <summary>
    /// The session's pre-game boosters take effect, then what the flow runs at the start; the board
    /// settles if they left it holes.
    /// </summary>
    private IEnumerator StartPlay(Func<GameLogic, IEnumerator> onGameViewUIReady)
    {
        StartTutorial();
        foreach (var booster in Session.StartingBoosters)
        {
            yield return gameLogic.BoosterRunner.RunBooster(booster.BoosterId, true);
        }
        if (onGameViewUIReady != null)
        {
            yield return onGameViewUIReady(gameLogic);
        }
        if (gameLogic.Board.Tiles.Exists(t => t.Piece == null))
        {
            yield return ResolveMove();
        }
    }

    /// <summary>
    /// Runs the level's tutorial, if it has one: its step tutorial, or its tutorial steps, which a
    /// level showing them once remembers as seen when they end.
    /// </summary>
    private void StartTutorial()
    {
        var camera = UIViewManager.Instance.GetViewLayerWithView(this).ViewCamera;
        if (ccbTutorialRunner != null) ccbTutorialRunner.Destroy();
        ccbTutorialRunner = null;
        if (Session.LevelAsset.ccbTutorial != null)
        {
            ccbTutorialRunner = new CCBTutorialRunner();
            ccbTutorialRunner.Initialize(Session.LevelAsset.ccbTutorial, gameLogic.Simulation, new CollectGoalCreator(), camera, BoosterButtonFlow, null);
        }
        tutorialRunner = new TutorialRunner(gameLogic, Session);
        if (tutorialRunner.WantTutorialForThisLevel)
        {
            new GameMaskOverlay().Initialize(camera, gameLogic.Simulation);
            tutorialRunner.Initialize(gameMenu, () => UserSettingsManager.Get<GameStatsManager.PersistableState>().SetTutorialSeen(Session.LevelAsset.name));
            tutorialRunner.RunTutorial();
        }
    }

    private void ScreenChanged()
    {
        if (tutorialRunner != null) tutorialRunner.OnScreenSizeChanged();
        if (ccbTutorialRunner != null) ccbTutorialRunner.RefreshPositions();
    }

    /// <summary>
    /// A step tutorial's booster step: the tutorial points at the booster's button, free for the
    /// step, and once it is tapped the booster takes only the pieces the step allows.
    /// </summary>
    private IEnumerator BoosterButtonFlow(CCBTutorialRunner.BoosterFlowInfo info)
    {
        var button = gameMenu.GetBoosterButton(info.BoosterId);
        button.Free = true;
        info.ButtonSetter(button.gameObject);
        while (!gameLogic.BoosterRunner.IsBoosterRunning)
        {
            yield return null;
        }
        info.ButtonClicked();
        gameLogic.Simulation.World.GetSystem<ClickSystem>().Predicate = info.ClickPredicate;
        while (gameLogic.BoosterRunner.IsBoosterRunning)
        {
            yield return null;
        }
        info.Activated();
    }

    /// <summary>
    /// A fresh board from the level's data.
    /// </summary>
    public void RebuildLevel()
    {
        gameLogic.Destroy();
        Destroy(boardRoot.gameObject);
        BuildLevel();
        gameMenu.Theatre.Build(gameLogic);
    }

    /// <summary>
    /// Plays the session again from its start.
    /// </summary>
    public void RestartLevel()
    {
        Session.Restart();
        paused = false;
        playFiber.Start(StartPlay(null));
    }

    private void BuildLevel()
    {
        boardRoot = new GameObject("Board").transform;
        boardRoot.SetParent(transform, false);
        gameLogic = new GameLogic(Session, boardRoot, piecePrefab);
        gameLogic.Simulation.CameraSystem.BoardArea = boardArea;
        gameLogic.Board.TileClicked += TileClicked;
    }

    /// <summary>
    /// A move is taken while the level is played and the last one is resolved.
    /// </summary>
    private void TileClicked(Tile tile)
    {
        if (paused || !playFiber.IsTerminated || Session.State != LevelSession.SessionState.Playing)
        {
            return;
        }
        if (gameLogic.TryMove(tile))
        {
            playFiber.Start(ResolveMove());
        }
    }

    /// <summary>
    /// A booster button's tap, taken while the level waits for a move and no tutorial's overlay
    /// masks the button.
    /// </summary>
    private void BoosterClicked(BoosterButton button)
    {
        var overlay = GameMaskOverlay.Instance;
        if (!paused && playFiber.IsTerminated && Session.State == LevelSession.SessionState.Playing && (overlay == null || overlay.Allows(button.transform)))
        {
            playFiber.Start(UseBooster(button));
        }
    }

    /// <summary>
    /// With none left and the button not free, the booster is for sale; otherwise it takes effect,
    /// a free one only this once, and the board settles as after a move.
    /// </summary>
    private IEnumerator UseBooster(BoosterButton button)
    {
        if (!button.Free && InventoryManager.Instance.GetAmount(button.BoosterId) <= 0)
        {
            yield return BoosterManager.Instance.BuyBooster(new BoosterManager.BuyBoosterParams { BoosterId = button.BoosterId });
        }
        else
        {
            yield return gameLogic.BoosterRunner.RunBooster(button.BoosterId, !button.Free);
            button.Free = false;
            yield return ResolveMove();
        }
    }

    /// <summary>
    /// After the board settles, a completed level goes through its aftermath, and a level out of
    /// moves offers the extra-moves ad before it fails.
    /// </summary>
    private IEnumerator ResolveMove()
    {
        yield return gameLogic.ResolveBoard(false);
        if (Session.State == LevelSession.SessionState.Completed)
        {
            yield return UIViewManager.Instance.ShowView<AftermathView>(parameters).WaitForClose();
            if (!parameters.DisableAftermath && !Session.AftermathDisabled)
            {
                yield return Aftermath.Run(gameLogic);
            }
            EndPlay();
        }
        else if (Session.MovesLeft <= 0)
        {
            var vs = UIViewManager.Instance.ShowView<ExtraMoveAdView>();
            yield return vs.WaitForClose();
            if (vs.ClosingResult is int result && result == 1)
            {
                Session.AddMoves(ExtraMovesFromAd);
            }
            else
            {
                Session.Fail();
                EndPlay();
            }
        }
    }

    private void EndPlay()
    {
        paused = true;
        if (PlayEnded != null) PlayEnded();
    }

    /// <summary>
    /// A tap on the board while the moves left turn into points hurries them along.
    /// </summary>
    private void SkipClicked(UIEvent e)
    {
        Aftermath.Skip();
    }
}
