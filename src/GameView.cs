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
        gameMenu.Theatre.Build(gameLogic);
    }

    protected override void ViewWillDisappear()
    {
        playFiber.Terminate();
        gameLogic.Destroy();
        gameMenu.Close();
    }

    private void Update()
    {
        gameLogic.Simulation.World.Update(Time.deltaTime);
    }

    public void Pause()
    {
        paused = true;
    }

    public void Resume()
    {
        paused = false;
        AudioManager.Instance.SetMusic(SingletonAsset<SoundDatabase>.Instance.GameplayMusic);
        if (parameters.OnGameViewUIReady != null)
        {
            playFiber.Start(parameters.OnGameViewUIReady(gameLogic));
        }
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
    /// After the board settles, a completed level goes through its aftermath, and a level out of
    /// moves offers the extra-moves ad before it fails.
    /// </summary>
    private IEnumerator ResolveMove()
    {
        yield return gameLogic.Resolveboard(false);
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
