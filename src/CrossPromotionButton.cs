/*
 * Button whose click handler passes its own GameObject to the callback supplied by Init. Start
 * first restores asset bundle references on that object.
 */
#region Using Statements

using System;
using VelviNia.CallaTec.AssetBundles;
using UnityEngine;

#endregion

public class CrossPromotionButton : UIButton
{
	private Action<GameObject> callback;

	private void Start()
	{
		AssetBundleLinkageHelper.RestoreReferences(gameObject);
	}

	public void Init(Action<GameObject> callback)
	{
		this.callback = callback;
		receiver = gameObject;
		// Points the inherited receiver and method name at this object's OnClicked.
		methodName = "OnClicked";
	}

	private void OnClicked(UIEvent e)
	{
		// Clicks before Init do nothing.
		if (callback != null)
			callback(gameObject);
	}
}
