/*
 * Shows side cloud textures only when the screen is no taller than it is wide, and scrolls their
 * texture offsets with the map for a parallax effect. Visibility is rechecked on enable and on
 * each screen change, and the subscription is dropped on disable.
 */
using UnityEngine;

public class SideCloudController : MonoBehaviour
{
    public float parralaxRatio = 0.003f;
    public UITextureQuad leftSideEffect;
    public UITextureQuad rightSideEffect;
    public UIScrollablePanel ScrollPanel;
    public Transform pivotToParentToMap;
    public float leftOffset;
    public float rightOffset;

    private bool hasParentedPivot = false;

    [HideInInspector]
    public bool cloudsVisible = true;
    
    private void OnEnable()
    {
        UIViewManager.Instance.OnScreenChanged += RefreshClouds;
        RefreshClouds();
    }

    private void OnDisable()
    {
        UIViewManager.Instance.OnScreenChanged -= RefreshClouds;
    }

    public void RefreshClouds()
    {
        // Ratio is height over width: 1920x1080 gives 0.56 and shows the clouds, while 1080x1920
        // gives 1.78 and hides them.
        float screenRatio = (float) Screen.height/ (float)Screen.width;
        if (screenRatio <= 1f)
        {
            ShowClouds();
        }
        else
        {
            HideClouds();
        }
    }

    public void ShowClouds()
    {
        leftSideEffect.gameObject.SetActive(true);
        rightSideEffect.gameObject.SetActive(true);
        cloudsVisible = true;
    }

    public void HideClouds()
    {
        leftSideEffect.gameObject.SetActive(false);
        rightSideEffect.gameObject.SetActive(false);    
        cloudsVisible = false;
    }

    void LateUpdate()
    {
        // Runs once: the pivot is moved under the scroll root at local y 480 so that it scrolls
        // with the map.
        if (!hasParentedPivot && pivotToParentToMap != null)
        {
            hasParentedPivot = true;

            pivotToParentToMap.parent = ScrollPanel.ScrollRoot;

            var pivotLocalPosition = pivotToParentToMap.localPosition;
            pivotLocalPosition.y = 480;
            pivotToParentToMap.localPosition = pivotLocalPosition;
        }

        // Vertical offset follows the scroll root: root y 500, offset 0 and ratio 0.003 give 1.5.
        leftSideEffect.repeatOffset = new Vector2(leftSideEffect.repeatOffset.x,
                                                  (ScrollPanel.ScrollRoot.localPosition.y + leftOffset) * parralaxRatio);
        rightSideEffect.repeatOffset = new Vector2(rightSideEffect.repeatOffset.x,
                                                   (ScrollPanel.ScrollRoot.localPosition.y + rightOffset) * parralaxRatio);

        // Keeping only the fractional part holds offsets within one texture repeat: 1.5 becomes
        // 0.5, and -1.5 becomes -0.5 because % keeps the sign.
        leftSideEffect.repeatOffset = new Vector2(leftSideEffect.repeatOffset.x%1f, leftSideEffect.repeatOffset.y%1f);
        rightSideEffect.repeatOffset = new Vector2(rightSideEffect.repeatOffset.x%1f, rightSideEffect.repeatOffset.y%1f);
    }
}
