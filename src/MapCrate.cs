/*
 * Places a crate marker on a map level and animates it. Initialize sets the level, and UpdateUI
 * shows the crate while that level lies beyond the farthest unlocked one. AnimateUnlocking plays
 * the open animation, scales the pivot in and then hides the crate, while Reveal scales a hidden
 * crate in on its own fiber. The spine object's active state is the crate's only visibility state.
 */
using System.Collections;
using UnityEngine;
using Fibers;
using VelviNia.PuzzleGame.MainLevels;

public class MapCrate : MonoBehaviour {

    [SerializeField] private Transform scalePivot;
    [SerializeField] private SkeletonAnimation spine;
    [SerializeField][Spine.Unity.SpineAnimation]private string idleAnimation;
    [SerializeField][Spine.Unity.SpineAnimation]private string openAnimation;
    [SerializeField] private AnimationCurve unlockScaleCurve;
    [SerializeField] private AnimationCurve revealMoveCurve;

    private int showUntilLevelNumber = 1; //Level is shown UNTIL this value is surpassed
    public int ShowUntilLevelNumber { get { return showUntilLevelNumber; } }

    private Fiber revealFiber = new Fiber();

    void Awake()
    {
        spine.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        revealFiber.Terminate();
    }

    public void Initialize(int showUntilLevelNumber)
    {
        this.showUntilLevelNumber = showUntilLevelNumber;
    }

    public void UpdateUI(bool notTheLatestLevel, int levelHumanNumber)
    {
        int farthestUnlockedLevel = MainProgressionManager.Instance.GetFarthestUnlockedLevelHumanNumber();
        //Substract 1 if we want 'on track' crates in the future
        if (notTheLatestLevel)
        {
            // With notTheLatestLevel set, the crate at the newest unlocked level still shows:
            // farthest level 10 and a crate at level 10 give 9 < 10, so it stays visible until its
            // unlock animation runs.
            farthestUnlockedLevel--;
        }

        spine.gameObject.SetActive(farthestUnlockedLevel < levelHumanNumber);
    }

    public void Hide()
    {
        spine.gameObject.SetActive(false);
    }

    public IEnumerator AnimateUnlocking()
    {
        bool animationEnded = false;
        spine.PlayAnimation(0, openAnimation, false, false).Complete += delegate {
            animationEnded = true;
        };
        
        // The open animation's Complete callback sets the flag, and polling once per frame holds
        // back the scale step until that happens.
        while(!animationEnded)
        {
            yield return null;
        }

        yield return FiberAnimation.ScaleTransform(scalePivot, Vector3.zero, Vector3.one, unlockScaleCurve);
        spine.gameObject.SetActive(false);
    }

    public void Reveal()
    {
        if(!spine.gameObject.activeSelf)
        {
            revealFiber.Start(AnimateReveal());
        }
    }

    private IEnumerator AnimateReveal()
    {
        spine.gameObject.SetActive (true);
        yield return FiberAnimation.ScaleTransform(scalePivot, Vector3.zero, Vector3.one, revealMoveCurve);
    }
}
