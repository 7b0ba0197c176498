using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scene on the theatre's stage, with the actors its prefabs instantiate.
/// </summary>
public abstract class TheatreScene : MonoBehaviour
{
    [SerializeField] protected List<Instantiator> actorsPrefabs = new List<Instantiator>();

    protected Theatre theatre;
    protected GameLogic gameLogic;

    public virtual bool IsBoss { get { return false; } }

    public virtual void Initialize(Theatre theatre, GameLogic gameLogic)
    {
        this.theatre = theatre;
        this.gameLogic = gameLogic;
        BindEvents();
    }

    protected abstract void BindEvents();

    protected abstract void UnbindEvents();

    private void Update()
    {
        Step();
    }

    protected virtual void Step()
    {
    }

    public virtual void PreIntro()
    {
    }

    public virtual void Intro()
    {
    }

    public virtual void EndScene()
    {
        UnbindEvents();
    }

    /// <summary>
    /// The scene ends when it leaves the stage.
    /// </summary>
    private void OnDestroy()
    {
        EndScene();
    }
}
