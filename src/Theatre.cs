using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The stage above the board where the characters and bosses act.
/// </summary>
public class Theatre : MonoBehaviour
{
    [SerializeField] private UILabel bossCounter;
    [SerializeField] private Instantiator normalScene;
    /// <summary>
    /// One scene for each BossType, in its order.
    /// </summary>
    [SerializeField] private List<Instantiator> bossScenes = new List<Instantiator>();

    private TheatreScene scene;

    /// <summary>
    /// Puts on the level's scene, its boss's or else the characters' own, in place of the one
    /// before.
    /// </summary>
    public void Build(GameLogic gameLogic)
    {
        if (scene != null)
        {
            DestroyImmediate(scene.gameObject);
        }
        bossCounter.gameObject.SetActive(false);
        var bossType = gameLogic.Session.LevelAsset.bossType;
        scene = (bossType.HasValue ? bossScenes[(int)bossType.Value] : normalScene).GetInstance<TheatreScene>();
        scene.Initialize(this, gameLogic);
        if (scene.IsBoss)
        {
            gameLogic.BossRunner.OnBossProgressChanged += OnBossProgressChanged;
        }
        scene.PreIntro();
        scene.Intro();
    }

    /// <summary>
    /// Shows the turns left until the boss acts.
    /// </summary>
    public void SetBossCounterMoves(int moves)
    {
        bossCounter.gameObject.SetActive(true);
        bossCounter.text = moves.ToString();
    }

    private void OnBossProgressChanged(float progress)
    {
        if (progress >= 100f)
        {
            ((BossTheatreScene)scene).OnBossDefeated();
        }
    }
}
