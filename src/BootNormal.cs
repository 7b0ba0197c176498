using System.Collections;
using FiberFlow;
using VelviNia.AgeInfo;


public class BootNormal : Boot
{
	private LoadingView loadingView;
	private const int numLoadingSteps = 31;
	private int loadingStepCounter;

	protected override IEnumerator LoadingStarted()
	{
		var viewLayer = UIViewManager.Instance.ShowView<LoadingView>();
		this.loadingView = viewLayer.View;
		// Blocks requests while loading; LoadingCompleted removes this block.
		RequestControl.isRequestsBlocked += true;
		yield return null;
	}

	protected override void LoadingProgress()
	{
		loadingStepCounter++;
		// Each step fills 1/31, one per ShowProgress call in Boot, so the last call fills the bar.
		loadingView.ProgressBar.FillAmount = loadingStepCounter / (float)numLoadingSteps;
	}

	protected override void LoadingCompleted()
	{
		// Forces a full bar, however many progress steps ran.
		loadingView.ProgressBar.FillAmount = 1;
		RequestControl.isRequestsBlocked += false;
		Flow.Start(new BootFlow());
	}
}
