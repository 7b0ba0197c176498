using System;
using System.Collections;
using System.Collections.Generic;
using ECS;
using Fibers;
using UnityEngine;

/// <summary>
/// Plays a level session on its board: moves, boosters, bosses and the resolving of the board.
/// </summary>
public class GameLogic
{
    public const int PointsPerPiece = 10;
    private const float FallDuration = 0.2f;

    private static readonly Point[] neighbours = { new Point(1, 0), new Point(-1, 0), new Point(0, 1), new Point(0, -1) };

    private readonly Transform root;
    private int refillIndex;

    public GameLogic(LevelSession session, Transform root, NormalPiece piecePrefab)
    {
        Session = session;
        this.root = root;
        Simulation = new LevelSimulation(session.LevelAsset);
        Simulation.CameraSystem.Root = root;
        PieceSpawner = new PieceSpawner(piecePrefab);
        Board = new Board(root, Simulation, session.LevelAsset);
        BoosterRunner = new BoosterRunner(this);
        BossRunner = new BossRunner();
        ShowPieces();
    }

    public LevelSession Session { get; private set; }

    public LevelSimulation Simulation { get; private set; }

    public Board Board { get; private set; }

    public BoosterRunner BoosterRunner { get; private set; }

    public BossRunner BossRunner { get; private set; }

    public PieceSpawner PieceSpawner { get; private set; }

    /// <summary>
    /// A booster took effect on the board: a pre-game power has no booster id.
    /// </summary>
    public event Action<BoosterPower.BoosterPowerParameters> BoosterUsed;

    private List<Entity> Pieces { get { return Simulation.World.Entities.FindAll(e => e.GetComponent<CellElement>() != null); } }

    /// <summary>
    /// A tap on a tile: when the tap is allowed and the piece there has a group to clear, clears it
    /// and uses a move; false when the tap makes no move.
    /// </summary>
    public bool TryMove(Tile tile)
    {
        var piece = Simulation.World.GetSystem<ClickSystem>().Click(tile.Location);
        if (piece == null)
        {
            return false;
        }
        var group = GetGroup(piece);
        if (group.Count < 2 && piece.GetComponent<Power>() == null)
        {
            return false;
        }
        Session.UseMove();
        ClearPieces(group);
        GameEventManager.Instance.Emit(GameEventType.UserActionFinished);
        return true;
    }

    /// <summary>
    /// What a tap on the piece clears: a power piece its whole row, any other piece the pieces of
    /// its colour connected to it side by side.
    /// </summary>
    public List<Entity> GetGroup(Entity piece)
    {
        Point start = piece.GetComponent<BoardPosition>().Position;
        if (piece.GetComponent<Power>() != null)
        {
            return Pieces.FindAll(e => e.GetComponent<BoardPosition>().Position.y == start.y);
        }
        int type = piece.GetComponent<CellElement>().Type.Id;
        var group = new List<Entity> { piece };
        for (int i = 0; i < group.Count; i++)
        {
            foreach (var step in neighbours)
            {
                var next = Simulation.PieceAt(group[i].GetComponent<BoardPosition>().Position + step);
                if (next != null && next.GetComponent<Collectable>() != null && next.GetComponent<CellElement>().Type.Id == type && !group.Contains(next))
                {
                    group.Add(next);
                }
            }
        }
        return group;
    }

    /// <summary>
    /// Takes the pieces off the board, scoring PointsPerPiece for each.
    /// </summary>
    public void ClearPieces(List<Entity> pieces)
    {
        foreach (var piece in pieces)
        {
            PieceSpawner.DespawnPiece(piece.GetComponent<Renderable>().GameObject.GetComponent<Piece>());
            Simulation.World.RemoveEntity(piece);
            GameEventManager.Instance.Emit(GameEventType.PieceCleared, piece.GetComponent<CellElement>().Type);
        }
        Session.AddPoints(pieces.Count * PointsPerPiece);
        ShowPieces();
    }

    /// <summary>
    /// A booster takes effect with the pieces tapped for it; the announcement names no booster for
    /// a pre-game one.
    /// </summary>
    public void UseBooster(InventoryItem boosterId, List<Entity> pieces)
    {
        var power = boosterId == BoosterManager.ExtraMovesBooster ? new PregameExtraMovesPower() : new BoosterPower(boosterId);
        power.Apply(this, pieces);
        if (BoosterUsed != null) BoosterUsed(new BoosterPower.BoosterPowerParameters { BoosterId = BoosterManager.Instance.IsPreGameBooster(boosterId) ? null : boosterId, BoosterPower = power });
    }

    /// <summary>
    /// Lets the pieces fall into the empty cells below them, fills the cells left empty at the top
    /// from the level's refill colours, and completes the session once its points reach the first
    /// star threshold. After the player's move the bosses take their turn.
    /// </summary>
    public IEnumerator ResolveBoard(bool afterBossMove)
    {
        yield return FiberHelper.Wait(FallDuration);
        var cells = Simulation.World.Entities.FindAll(e => e.GetComponent<Cell>() != null).ConvertAll(e => e.GetComponent<BoardPosition>().Position);
        cells.Sort((a, b) => a.x != b.x ? a.x.CompareTo(b.x) : a.y.CompareTo(b.y));
        int cell = 0;
        while (cell < cells.Count)
        {
            var column = cells.FindAll(p => p.x == cells[cell].x);
            var fallen = column.ConvertAll(Simulation.PieceAt).FindAll(e => e != null);
            for (int i = 0; i < column.Count; i++)
            {
                if (i < fallen.Count)
                {
                    fallen[i].GetComponent<BoardPosition>().Position = column[i];
                }
                else
                {
                    Simulation.AddPiece(column[i], Session.LevelAsset.refill[refillIndex++ % Session.LevelAsset.refill.Length]);
                }
            }
            cell += column.Count;
        }
        ShowPieces();
        GameEventManager.Instance.Emit(GameEventType.CascadeFinished);
        if (Session.Points >= Session.Level.StarThresholds[0])
        {
            Session.Complete();
        }
        GameEventManager.Instance.Emit(GameEventType.GameActionFinished);
        if (!afterBossMove) yield return BossRunner.RunTurn(this);
    }

    /// <summary>
    /// Gives every piece an object on its tile.
    /// </summary>
    private void ShowPieces()
    {
        foreach (var tile in Board.Tiles)
        {
            tile.Piece = null;
        }
        foreach (var piece in Pieces)
        {
            var renderable = piece.GetComponent<Renderable>();
            if (renderable.GameObject == null)
            {
                renderable.GameObject = PieceSpawner.SpawnPiece(root).gameObject;
            }
            var tile = Board.TileAt(piece.GetComponent<BoardPosition>().Position);
            tile.Piece = renderable.GameObject.GetComponent<Piece>();
            tile.Piece.transform.localPosition = tile.transform.localPosition;
        }
    }

    public void Destroy()
    {
        Simulation.World.Destroy();
    }
}
