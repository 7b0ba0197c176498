/*
 * Loading screen whose progress bar can start from a boxed float passed as the first view
 * parameter; its music starts once the view appears.
 */
using UnityEngine;

public class LoadingView : UIView
{
	[SerializeField]
	private UIFillModifier progressBar;

	public UIFillModifier ProgressBar { get { return progressBar; } }

	protected override void ViewLoad(object[] parameters)
	{
		base.ViewLoad(parameters);
		if (parameters.Length > 0)
		{
			progressBar.FillAmount = (float)parameters[0];
		}
	}

	protected override void ViewDidAppear()
	{
		SingletonAsset<SoundDatabase>.Instance.LoadingViewMusic.Play();
	}
}
