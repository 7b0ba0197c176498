/*
 * Keeps inactive prefab instances in a list used as a stack. Instantiate pops the last instance
 * and refills the list with batchSize new ones when it is empty. Destroy deactivates an instance,
 * detaches it and pushes it back.
 */
using UnityEngine;
using System.Collections.Generic;
using Opencoding.Console;

public class GameObjectPool {

    GameObject prefab;
    int batchSize;
    List<GameObject> instances;

    public GameObjectPool(GameObject prefab, int batchSize) {
        this.prefab = prefab;
        this.batchSize = batchSize;
        instances = new List<GameObject>();
    }

    /// Allocate some objects.
    public void Alloc(int amount) {
        for (int i = 0; i < amount; ++i) {
            var obj = Object.Instantiate(prefab);
            Destroy(obj);
        }
    }

    /// Get a pooled cell.
    public GameObject Instantiate() {
        if (instances.Count == 0) {
            Alloc(batchSize);
        }
        GameObject obj;
        // With batchSize zero and an empty pool, back is -1 and the lookup throws.
        int back = instances.Count - 1;
        obj = instances[back];
        instances.RemoveAt(back);
        obj.SetActive(true);
        obj.transform.localScale = Vector3.one;
        return obj;
    }

    /// Put back a pooled cell.
    public void Destroy(GameObject instance) {
        instance.SetActive(false);
        instance.transform.SetParent(null, false);
        instances.Add(instance);
    }
}
