/*
 * Holds the first-time-user flag and starts the first-time experience. Run sets IsRunning, limits
 * rotation to portrait, shows the cinematic intro and queues a FirstTimeFlow for the level at
 * index 0. CreateInstance must be called exactly once before Instance is read, and each throws
 * when that order is broken.
 */
using System;
using VelviNia.PuzzleGame.MainLevels;
using UnityEngine;

public class FTUEManager 
{
    private static FTUEManager                instance;

    public static FTUEManager Instance {
        get {
            if (instance == null) {
                throw new Exception(
                        "FirstTimeUserExperienceManager not intialized yet! Please call CreateInstance before accessing");
            }
            return instance;
        }
    }

    public bool IsRunning { get; set; }

    public static FTUEManager CreateInstance()
    {
        if (instance == null) {
            instance                    = new FTUEManager();
            return instance;
        }
        throw new Exception("Instance of FirstTimeUserExperienceManager already created!");
    }

    public void Run()
    {
        IsRunning = true;
        ForcePortraitOrientation();

        UIViewManager.Instance.ShowView<CinematicIntroView>();

        LevelProxy firstLevel = MainProgressionManager.Instance.GetDatabase().GetLevel(0);
        Flow.Enqueue(new FirstTimeFlow(firstLevel));
    }
    
    public void DisableGameplayCameras()
    {
        // Needs the intro view to be open, as it is after Run.
        CinematicIntroView cinematicIntroView = UIViewManager.Instance.FindView<CinematicIntroView>();
        cinematicIntroView.DisableGameplayCameras();
    }

    void ForcePortraitOrientation()
    {
        // Auto-rotation with only the two portrait orientations enabled lets the device flip
        // between upright and upside-down portrait but never turn to landscape.
        Screen.orientation                  = ScreenOrientation.AutoRotation;
        Screen.autorotateToPortrait         = true;
        Screen.autorotateToPortraitUpsideDown = true;
        Screen.autorotateToLandscapeLeft    = false;
        Screen.autorotateToLandscapeRight   = false;
    }
}
