using UnityEngine;

/// <summary>
/// Hands out the pieces' objects from a pool of one prefab and takes them back.
/// </summary>
public class PieceSpawner
{
    private const int BatchSize = 16;

    private readonly GameObjectPool pool;

    public PieceSpawner(NormalPiece prefab)
    {
        pool = new GameObjectPool(prefab.gameObject, BatchSize);
    }

    public NormalPiece SpawnPiece(Transform parent)
    {
        var piece = pool.Instantiate();
        piece.transform.SetParent(parent, false);
        return piece.GetComponent<NormalPiece>();
    }

    public void DespawnPiece(Piece piece)
    {
        pool.Destroy(piece.gameObject);
    }
}
