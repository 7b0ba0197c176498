/*
 * Runs after loading: it blocks requests for the whole flow and releases them on exit, then waits
 * for the age popup. Players who completed level 0 go to the map with landscape allowed; the
 * others get FTUEManager.Run.
 */
using FiberFlow;
using Fibers;
using System.Collections;
using VelviNia.Foundation;
using VelviNia.PuzzleGame.MainLevels;
using UnityEngine;


public class BootFlow : Flow
{
	public enum IntroResult
	{
		Play,
		PlayDeveloper
	}

	protected override IEnumerator Logic()
	{
		RequestControl.isRequestsBlocked += true;
		yield return new Fiber.OnExit(() => { RequestControl.isRequestsBlocked += false; });

		yield return ManagerRepository.Get<VelviNia.AgeInfo.AgeInfoManager>().TryShowPopup();

		var firstLevel = MainProgressionManager.Instance.GetDatabase().GetLevel(0);
		if (firstLevel.IsCompleted)
		{
			AllowLandscapeOrientation();
			MainMapUtils.LoadMainMapAtFarthestUnlockedLevel();
		}
		else
		{
			ManagerRepository.Get<FTUEManager>().Run();
		}
		
	}

	private void AllowLandscapeOrientation()
	{
		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;
		Screen.orientation = ScreenOrientation.AutoRotation;
	}
}
