/*
 * Steps a jar prop through a list of fill stages as boss progress rises. Each stage plays a fill
 * sound, a transition and then an optional idle. Progress is read on a 0 to 100 scale split evenly
 * across the stages, and SetProgress only moves the stage forward.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using System;

public class LemonadeJarController : MonoBehaviour
{
    [Serializable]
    private class FillStage
    {
        [SpineAnimation]
        public string TransitionAnimation;
        [SpineAnimation]
        public string IdleAnimation;
    }

    [SerializeField]
    private SkeletonAnimation spine;

    [SerializeField]
    private List<FillStage> fillStages = new List<FillStage>();

    [SerializeField]
    private SoundReference fillSound;

    int stageIndex;
    float progressPerStage;

    /// <summary>
    /// Each enable starts again with no stage played, so stage 0 plays when it is reached.
    /// </summary>
    private void OnEnable()
    {
        stageIndex = -1;
    }

    private void Start()
    {
        // With four stages, each one covers 25 progress.
        progressPerStage = 100f / fillStages.Count;
    }

    public void SetProgress(float progress)
    {
        float stage = progress / progressPerStage;
        // For example, 4 stages at progress 60 gives 60 / 25 = 2.4, floored to 2, minus 1, which
        // is stage 1. Stage 0 is first reached at 25.
        var newStage = Mathf.FloorToInt(stage) - 1;
        if (newStage <= stageIndex) return;

        SetStage(newStage);
    }

    public void SetStage(int stage)
    {
        stageIndex = stage;
        // Values past the end clamp to the last stage. Progress 125 with 4 stages asks for stage 4
        // and plays stage 3.
        if (stageIndex >= fillStages.Count)
        {
            stageIndex = fillStages.Count - 1;
        }
        PlayStage(fillStages[stageIndex]);
    }

    private void PlayStage(FillStage fillStage)
    {
        if (!spine) return;
        fillSound.Play();
        spine?.PlayAnimation(0, fillStage.TransitionAnimation, false);
        // The idle is queued only when one is set, and it is queued without looping.
        if (!string.IsNullOrEmpty(fillStage.IdleAnimation))
        {
            spine?.AddAnimationInQueue(0, fillStage.IdleAnimation, false);
        }
    }
}
