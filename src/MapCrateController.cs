/*
 * Builds one crate for each configured level on the map's scroll layer and drives their unlock and
 * reveal animations. RefreshMapCrates needs the map view that Initialize supplies. The other
 * methods act on the crates it stored, and each of them returns early when the crate feature is
 * switched off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class MapCrateController : MonoBehaviour
{
    [SerializeField] private MapCrate mapCratePrefab;

    private MainMapView mainMapView;
    private List<MapCrate> mapCrates = new List<MapCrate>();

    private MapCrateManager MapCrateManager {  get { return MapCrateManager.Instance; } }

    public void Initialize(MainMapView mainMapView)
    {
        this.mainMapView = mainMapView;
    }

    public void RefreshMapCrates(bool wantProgressAnimation)
    {
        List<int> showCratesInLevels = MapCrateManager.GetUnlockingLevelNumbers();
        // A null list means the feature is disabled in config.
        if(showCratesInLevels == null || showCratesInLevels.Count == 0)
        {
            return;
        }

        foreach (int levelNumber in showCratesInLevels)
        {
            MapCrate crate = GameObject.Instantiate<MapCrate>(mapCratePrefab);
            crate.Initialize(levelNumber);

            crate.transform.parent = mainMapView.ScrollPanel.ScrollRoot.transform;

            crate.gameObject.SetLayerRecursively(mainMapView.ScrollPanel.gameObject.layer);
            crate.gameObject.name = "MapCrateLevel"+levelNumber.ToString();
            Vector3 position;
            // Dot indices start at 0 while level numbers start at 1, so level 5 uses dot 4. A
            // level without a dot stops the whole refresh with an exception.
            bool successfulRetrieval = mainMapView.mapStreamer.TryGetDotPosition(levelNumber-1, out position);
            if (!successfulRetrieval)
            {
                throw new Exception("Failed to retrieve level dot position!");
            }
            crate.transform.localPosition = position + Vector3.back * 45;
            crate.UpdateUI(wantProgressAnimation, levelNumber);
           
            mapCrates.Add(crate);
        }
    }

    public void HideAll()
    {
        if (!MapCrateManager.Enabled)
        {
            return;
        }

        foreach (MapCrate crate in mapCrates)
        {
            crate.Hide();
        }
    }

    public IEnumerator UnlockMapCrateAtLevel(LevelProxy levelProxy)
    {
        if (!MapCrateManager.Enabled)
        {
            yield break;
        }

        foreach(MapCrate crate in mapCrates)
        {
            // Only the first crate that matches the level animates. UpdateUI with true keeps that
            // crate visible until its open animation runs.
            if(crate.ShowUntilLevelNumber == levelProxy.HumanNumber)
            {
                crate.UpdateUI(true, levelProxy.HumanNumber);
                yield return crate.AnimateUnlocking();
                break;
            }
        }
    }

    public void TriggerRevealAnimationIfHidden()
    {
        if (!MapCrateManager.Enabled)
        {
            return;
        }

        if (UICamera.CurrentCamera == null)
        {
            return;
        }
        foreach(MapCrate crate in mapCrates)
        {
            // Only crates above the lowest 30% of the current UI camera's viewport are revealed,
            // so a crate at viewport y 0.2 stays hidden.
            if (UICamera.CurrentCamera.WorldToViewportPoint(crate.transform.position).y > 0.3f)
            {
                crate.Reveal();
            }
        }
    }
}
