/*
 * Pre-creates pooledAmount inactive copies of pooledObject under this transform. GetPooledObject
 * returns the first inactive entry, refills a destroyed slot, or, when willGrow is set, adds a new
 * copy; otherwise it returns null. Availability is judged only by activeInHierarchy, so callers
 * must activate what they take and deactivate it to give it back.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectPoolScript : MonoBehaviour
{
    public GameObject pooledObject;
    public List<GameObject> pooledObjects;
    public int pooledAmount = 20;
    public bool willGrow = true;

    void Start()
    {
        pooledObjects = new List<GameObject>();
        for (int i = 0; i < pooledAmount; i++)
        {
            GameObject obj = (GameObject) Instantiate(pooledObject);
            obj.SetActive(false);
            pooledObjects.Add(obj);
            obj.transform.parent = transform;
        }
    }

    public GameObject GetPooledObject()
    {
        for (int i = 0; i < pooledObjects.Count; i++)
        {
            // Unity's overloaded == makes destroyed objects compare equal to null, so slots
            // destroyed elsewhere are refilled here.
            if(pooledObjects[i] == null)
            {
                var obj = (GameObject)Instantiate(pooledObject);
                obj.SetActive(false);
                pooledObjects[i] = obj;
                return pooledObjects[i];
            }

            if (!pooledObjects[i].activeInHierarchy)
            {
                return pooledObjects[i];
            }
        }

        if (willGrow)
        {
            GameObject obj = (GameObject)Instantiate(pooledObject);
            pooledObjects.Add(obj);
            return obj;
        }

        return null;
    }
}
