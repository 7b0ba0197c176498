/*
 * Plays a two-scene intro before gameplay. A tap on the drink button plays a character animation;
 * when it completes, a page curl leads to a comic strip, and the comic's completion curls into the
 * game board with the theatre and board cameras back on. A skip button jumps straight to gameplay
 * instead. DisableGameplayCameras must run first, because it caches the views, layers and cameras
 * that the later steps and ActivateGameplayCameras use.
 */
using System;
using System.Collections;
using Fibers;
using Spine;
using VelviNia.Foundation;
using UnityEngine;
using AnimationState = Spine.AnimationState;
using EventType = VelviNia.Lasers3.Game.Events.EventType;

public class CinematicIntroView : UIView
{
    [Header("PageCurlFX"), SerializeField]
    private Instantiator pageCurl;

    [Header("FirstScene"), SerializeField]
    private GameObject firstScene;

    [SerializeField]
    private Transform               drinkButton;

    [SerializeField]
    private Transform               backElements;

    [SerializeField]
    private SkeletonAnimation       valvavanDrink;

    [Header("SecondScene"), SerializeField]
    private GameObject              secondScene;

    [SerializeField]
    private GameObject              secondSceneBackground;

    [SerializeField]
    private SkeletonAnimation       comicStrips;

    private Animation               cameraAnimation;
    /// <summary>
    /// theatreCamera and boardCamera stay null until DisableGameplayCameras runs, and
    /// ActivateGameplayCameras dereferences both.
    /// </summary>
    private Camera                  theatreCamera;
    private Camera                  boardCamera;

    private GameObject              cameraAnimationObject;
    private GameObject              cameraObjectSafeArea;
    private GameObject              cameraObjectWithoutSafeArea;

    private GameObject              gameMenuObject;
    private GameObject              gameViewObject;
    private GameObject              tutorialObject;

    private GameMenu                theatreView;
    private GameView                boardView;
    private UIViewLayer             theatreLayer;
    private UIViewLayer             boardLayer;

    private bool                    hasSafeArea;

    /// <summary>
    /// One fiber carries the drink sound, the comic transition and the first strip sound in turn,
    /// started from both the click handler and the animation callbacks.
    /// </summary>
    private Fiber animationFiber = new Fiber();

    protected override void ViewLoad(object[] parameters)
    {
        UIViewManager.Instance.CloseAll();

        float aspectRatio = UIViewManager.Instance.CurrentAspectRatio;

        // Aspect ratios under 1 get the reduced layout; otherwise only the second scene's scale is
        // reset, and the first scene keeps its serialized transforms.
        if(aspectRatio < 1.0f)
        {
            ScaleScenesForLandscape();
        }
        else
        {
            secondScene.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }

        firstScene.SetActive(true);
        secondScene.SetActive(false);
    }

    private void ScaleScenesForLandscape()
    {
        float aspectRatio = UIViewManager.Instance.CurrentAspectRatio;

        if (aspectRatio < 1.0f)
        {
            backElements.localScale = new Vector3(0.5f, 0.5f, 1.0f);

            valvavanDrink.gameObject.transform.localScale = new Vector3(0.255f, 0.255f, 1.0f);
            valvavanDrink.gameObject.transform.localPosition = new Vector3(0.0f, -120.0f, 0.0f);

            drinkButton.localScale = new Vector3(0.5f, 0.5f, 1.0f);
            drinkButton.localPosition = new Vector3(0.0f, 220.0f, -10.0f);

            // Quadratic fits in the aspect ratio: at 0.5 the second scene scales to about 0.361
            // and moves to y ≈ 4.46.
            float scaleValue = (0.31521067f * aspectRatio * aspectRatio + 0.19233814f * aspectRatio + 0.1861408f);
            float offset = (-12.334952f * aspectRatio * aspectRatio + 37.586166f * aspectRatio - 11.251215f);

            secondScene.transform.localScale = new Vector3(scaleValue, scaleValue, 1.0f);
            secondScene.transform.localPosition = new Vector3(secondScene.transform.localPosition.x, offset, secondScene.transform.localPosition.z);
        }
    }

    protected override void ViewDidAppear()
    {
        AudioManager.Instance.SetMusic(SingletonAsset<SoundDatabase>.Instance.MusicBeforeButton, false);
    }

    void DrinkButtonClicked(UIEvent e)
    {
        SingletonAsset<SoundDatabase>.Instance.DrinkButtonClicked.Play();

        AudioManager.Instance.SetMusic(SingletonAsset<SoundDatabase>.Instance.MusicAfterButton, false);
        // Hiding the button stops a second tap from subscribing OnDrinkCompleted again and
        // restarting the sequence.
        drinkButton.gameObject.SetActive(false);

        // Subscribing before playing makes the end of the non-looping Action track hand control to
        // RunComic.
        valvavanDrink.AnimationState.Complete += OnDrinkCompleted;
        valvavanDrink.PlayAnimation(0, "Action", false, false);
       
        animationFiber.Start(PlayValvavanDrinks());
    }

    //Called after drink is animated
    void OnDrinkCompleted(AnimationState state, int trackIndex, int loopCount)
    {
       animationFiber.Start(RunComic());
    }

    private IEnumerator RunComic()
    {
        // The scenes swap only after the page curl's coroutine returns.
        yield return pageCurl.GetInstance<PageCurl>().AnimationLogic(false, false);
        firstScene.SetActive(false);
        secondScene.SetActive(true);

        comicStrips.AnimationState.Complete += OnSecondSceneCompleted;
        animationFiber.Start(PlayFirstStripAudio());

    }

    private IEnumerator PlayFirstStripAudio()
    {
        yield return FiberHelper.Wait(0.1f);
        SingletonAsset<SoundDatabase>.Instance.firstComicStrip.Play();
    }

    private IEnumerator PlayValvavanDrinks()
    {
        yield return FiberHelper.Wait(0.46f);
        SingletonAsset<SoundDatabase>.Instance.ValvavanDrinks.Play();
    }

    void OnSecondSceneCompleted(AnimationState state, int trackIndex, int loopCount)
    {
        // This runs on the shared fiber pool rather than animationFiber, so the hand-off to
        // gameplay does not depend on this view's fiber.
        FiberCtrl.Pool.Run(WaitForSecondScene(), false);
    }

    IEnumerator WaitForSecondScene()
    {
        // Requires DisableGameplayCameras to have cached the cameras and boardLayer.
        ActivateGameplayCameras();

        // Depends on hierarchy order: the board layer's third child is the game view, and that
        // view's first child is the tutorial, which stays hidden until the curl finishes.
        gameViewObject = boardLayer.transform.GetChild(2).gameObject;
        tutorialObject = gameViewObject.transform.GetChild(0).gameObject;
        tutorialObject.SetActive(false);

        yield return pageCurl.GetInstance<PageCurl>().AnimationLogic(true, false);

        // The flag is cleared only after the reveal curl; the skip path clears it at once.
        ManagerRepository.Get<FTUEManager>().IsRunning = false;

        tutorialObject.SetActive(true);

        AudioManager.Instance.SetMusic(SingletonAsset<SoundDatabase>.Instance.GameplayMusic, true);

        secondScene.SetActive(false);

        UIViewManager.Instance.CloseAll(theatreView, boardView);

        RunCameraZoom();
    }

    private void RunCameraZoom()
    {
        UIViewManager.Instance.CloseAll(theatreView, boardView);

        cameraAnimation = cameraAnimationObject.GetComponent<Animation>();
    }

    void SkipIntroClicked(UIEvent e)
    {
        JumpToGameplay();
    }

    private void JumpToGameplay()
    {
        // The view looks itself up to find the layer that hosts it, then hides that whole layer
        // rather than closing the view.
        CinematicIntroView cinematicIntroView = UIViewManager.Instance.FindView<CinematicIntroView>();
        UIViewLayer introLayer = UIViewManager.Instance.GetViewLayerWithView(cinematicIntroView);
      

        // Reaches the same end state as WaitForSecondScene, without the page curl, the scene swap
        // or the tutorial toggling.
        ManagerRepository.Get<FTUEManager>().IsRunning = false;

        AudioManager.Instance.SetMusic(SingletonAsset<SoundDatabase>.Instance.GameplayMusic, true);

        introLayer.gameObject.SetActive(false);

        ActivateGameplayCameras();
    }

    /// <summary>
    /// Finds the theatre and board views, caches their layers and cameras, and turns both cameras
    /// off. It then resolves the camera objects by child index: the theatre layer's second child,
    /// then its first child, whose children 0 and 1 are the objects without and with the safe area.
    /// </summary>
    public void DisableGameplayCameras()
    {
        theatreView = UIViewManager.Instance.FindView<GameMenu>();
        theatreLayer = UIViewManager.Instance.GetViewLayerWithView(theatreView);
        theatreCamera = theatreLayer.ViewCamera;
        theatreCamera.gameObject.SetActive(false);

        boardView = UIViewManager.Instance.FindView<GameView>();
        boardLayer = UIViewManager.Instance.GetViewLayerWithView(boardView);
        boardCamera = boardLayer.ViewCamera;
        boardCamera.gameObject.SetActive(false);

        gameMenuObject = theatreLayer.transform.GetChild(1).gameObject;
        cameraAnimationObject = gameMenuObject.transform.GetChild(0).gameObject;
        cameraObjectWithoutSafeArea = cameraAnimationObject.transform.GetChild(0).gameObject;
        cameraObjectSafeArea = cameraAnimationObject.transform.GetChild(1).gameObject;
    }

    public void ActivateGameplayCameras()
    {
        theatreCamera.gameObject.SetActive(true);
        boardCamera.gameObject.SetActive(true);

    }
}
