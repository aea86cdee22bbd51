/*
 * Builds pooledAmount inactive copies of one prefab in Start and hands out inactive copies for
 * callers to activate. When every copy is in use, it creates a new copy and keeps it in the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPooler : MonoBehaviour {
    public GameObject pooledObjcet;
    public int pooledAmount;

    List<GameObject> pooledObjects;

    void Start() {
        pooledObjects = new List<GameObject>();
        for(int index = 0; index < pooledAmount; index += 1) {
            GameObject newObject = (GameObject) Instantiate(pooledObjcet);
            newObject.SetActive(false);
            pooledObjects.Add(newObject);
        }
    }

    /// <summary>
    /// Start must run first, because the list is null until then.
    /// </summary>
    public GameObject GetPooledObject() {
        for(int index = 0; index < pooledObjects.Count; index += 1) {
            if(!pooledObjects[index].activeInHierarchy) {
                return pooledObjects[index];
            }
        }
        GameObject newObject = (GameObject) Instantiate(pooledObjcet);
        newObject.SetActive(false);
        pooledObjects.Add(newObject);
        return newObject;
    }
}
