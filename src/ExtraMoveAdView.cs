/*
 * Plays a video through AdManager when the watch button is clicked. The view closes with result 1
 * if the callback reports completion and with 0 otherwise. Dismissing also closes with 0.
 */
using System.Collections;
using System.Collections.Generic;
using Fibers;
using Tactile.Lasers3.Game.Pets;
using VelviNia.Foundation;
using VelviNia.PuzzleGame.ExtraMoveAds;
using VelviNia.PuzzleGame.FreePackage;
using UnityEngine;

public class ExtraMoveAdView : UIView
{
	public GameObject pivotPlayVideoButton;
	public GameObject pivotLoadingVideoButton;

	/// <summary>
	/// Set when a video starts and never cleared, so any later watch click is ignored until the
	/// view closes.
	/// </summary>
	private bool	userInputBlocked;
	private bool	gotFreeBee;

	private Fiber	startupFiber = new Fiber();

	protected override void ViewDidAppear()
	{
		startupFiber.Start(Startup());
	}

	private IEnumerator Startup()
	{
		if (!pivotLoadingVideoButton.activeInHierarchy && pivotPlayVideoButton.activeInHierarchy)
		{
		}
		yield break;
	}

	private void OnDisable()
	{
		// Stops whichever startup or video coroutine the fiber is running when the view is
		// disabled.
		startupFiber.Terminate();
	}

	private void OnWatchAdButtonClick(UIEvent e)
	{
		if (userInputBlocked)
		{
			return;
		}

		startupFiber.Start(ShowVideo());
	}

	private IEnumerator ShowVideo()
	{
		userInputBlocked = true;

		yield return ManagerRepository.Get<AdManager>().ShowVideo(delegate(bool didComplete)
		{
			gotFreeBee = didComplete;
		}, true);
		Close(gotFreeBee ? 1 : 0);
	}

	private void DismissClicked(UIEvent e)
	{
		Close(0);
	}
}
