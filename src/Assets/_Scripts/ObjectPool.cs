/*
 * Pre-instantiates inactive copies of each configured prefab as children and hands them out by tag
 * through the static Inst. A pooled object counts as free while it is inactive in the hierarchy.
 * The caller activates it and must deactivate it to return it.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ObjectPoolItem
{
    public GameObject ObjectToPool;
    public int AmountToPool;
    public bool ShouldExpand;
}

public class ObjectPool : MonoBehaviour
{
    public static ObjectPool Inst; // This is the singleton
    
    public List<ObjectPoolItem> ItemsToPool;
    public List<GameObject> PooledObjects;

    void Start()
    {
        Inst = this;

        PooledObjects = new List<GameObject>();
        foreach (ObjectPoolItem item in ItemsToPool)
        {
            for (int i = 0; i < item.AmountToPool; i++)
            {
                GameObject newObj = Instantiate(item.ObjectToPool);
                newObj.name = item.ObjectToPool.name;
                newObj.transform.parent = this.transform;
                newObj.SetActive(false);
                PooledObjects.Add(newObj);
            }
        }
    }

    public GameObject GetPooledObject(string tag)
    {
        for (int i = 0; i < PooledObjects.Count; i++)
        {
            // The first free object with the tag wins, scanning in insertion order.
            if (!PooledObjects[i].activeInHierarchy && PooledObjects[i].tag == tag)
            {
                return PooledObjects[i];
            }
        }

        // With none free, the first item with this tag and ShouldExpand adds one more inactive
        // copy; copies made here are not parented to the pool. Returns null when no such item
        // exists.
        foreach (ObjectPoolItem item in ItemsToPool)
        {
            if (item.ObjectToPool.tag == tag)
            {
                if (item.ShouldExpand)
                {
                    GameObject newObj = Instantiate(item.ObjectToPool);
                    newObj.name = item.ObjectToPool.name;
                    newObj.SetActive(false);
                    PooledObjects.Add(newObj);
                    return newObj;
                }
            }
        }

        return null;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
