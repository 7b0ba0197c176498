public static class MainMapUtils
{
    /// <summary>
    /// Switches to the main map, focused on the farthest level the player may play.
    /// </summary>
    public static void LoadMainMapAtFarthestUnlockedLevel()
    {
        var initData = new MapViewBase.MapViewInitData
        {
            levelToFocus = MainProgressionManager.Instance.GetFarthestUnlockedLevelProxy()
        };
        UIViewManager.Instance.FadeAndSwitchView<MainMapView>(initData);
    }
}
