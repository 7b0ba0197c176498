/*
 * Keeps the level a flow plays, set at construction, and the level-type strings that subclasses
 * can report as LevelType; LevelStartResult carries whether the player wants to play and the
 * boosters chosen.
 */
using System.Collections.Generic;

/// <summary>
/// A flow that plays one level from its start view.
/// </summary>
public abstract class LevelFlowBase : Flow
{
    public const string LEVEL_TYPE_NORMAL = "normal";
    public const string LEVEL_TYPE_ONE_LIFE_CHALLENGE = "one-life-challenge";
    public const string LEVEL_TYPE_TOURNAMENT = "tournament";

    public class SelectedBooster
    {
        public InventoryItem BoosterId;
    }

    public class LevelStartResult
    {
        public bool wantToPlay;
        /// <summary>
        /// Starts empty rather than null, so a result with no boosters chosen can still be
        /// iterated.
        /// </summary>
        public List<SelectedBooster> selectedBoosters = new List<SelectedBooster>();
    }

    protected LevelProxy levelToPlay;

    protected LevelFlowBase(LevelProxy levelProxy)
    {
        levelToPlay = levelProxy;
    }

    public abstract string LevelType { get; }
}
