using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene of a level without a boss: the characters react to the player's moves, the boosters
/// and the win, and now and then play a random animation.
/// </summary>
public class GFTTheatreScene : TheatreScene
{
    /// <summary>
    /// Seconds between two random animations, each by one of the actors.
    /// </summary>
    [SerializeField] private float randomInterval;

    private readonly List<GFTTheatreActor> actors = new List<GFTTheatreActor>();
    private float untilRandom;

    public override void Initialize(Theatre theatre, GameLogic gameLogic)
    {
        foreach (var actorPrefab in actorsPrefabs)
        {
            var actor = actorPrefab.GetInstance<GFTTheatreActor>();
            actor.Initialize(gameLogic);
            actors.Add(actor);
        }
        untilRandom = randomInterval;
        base.Initialize(theatre, gameLogic);
    }

    protected override void BindEvents()
    {
        gameLogic.BoosterUsed += OnBoosterUsed;
        GameEventManager.Instance.OnGameEvent += OnGameEvent;
    }

    protected override void UnbindEvents()
    {
        gameLogic.BoosterUsed -= OnBoosterUsed;
        GameEventManager.Instance.OnGameEvent -= OnGameEvent;
    }

    private void OnBoosterUsed(BoosterPower.BoosterPowerParameters parameters)
    {
        actors.ForEach(a => a.PlayBoosterUsed(parameters));
    }

    /// <summary>
    /// Each move fills an order: the pieces it clears. Once the board settles on a won level the
    /// aftermath begins.
    /// </summary>
    private void OnGameEvent(GameEvent e)
    {
        if (e.type == GameEventType.UserActionFinished)
        {
            actors.ForEach(a => a.PlayOrderCompleted());
        }
        else if (e.type == GameEventType.GameActionFinished && gameLogic.Session.State == LevelSession.SessionState.Completed)
        {
            actors.ForEach(a =>
            {
                a.OnLevelCompleted();
                a.PlayAftermath();
            });
        }
    }

    protected override void Step()
    {
        untilRandom -= Time.deltaTime;
        if (untilRandom > 0f) return;
        untilRandom = randomInterval;
        actors.GetRandom().PlayRandom();
    }

    public override void PreIntro()
    {
        actors.ForEach(a => a.PreIntro());
    }

    public override void Intro()
    {
        actors.ForEach(a => a.Intro());
    }
}
