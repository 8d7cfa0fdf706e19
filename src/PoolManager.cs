/*
 * Holds named pools of pre-created, inactive clones and hands them out by name. Spawn finds the
 * pool, activates its first inactive clone and applies per-kind handling: axe clones leave the
 * pool's list, and pieces are tracked in activeList and tinted. Despawn picks its action by the
 * object's tag, and returnObjectToPool puts an axe back in its list before despawning it. Pools
 * are built in Awake, so Spawn is ready for other scripts from Start onward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PoolManager : MonoBehaviour
{
    public List<Transform> activeList;
    public List<Transform> axeList;
    public List<ObjectPool> pools;
    
    public static PoolManager Instance;
    
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
        
        // Every pool is filled up front; Spawn never creates new clones.
        for (int i = 0; i < pools.Count; i++)
        {
            pools[i].InitializePool();
        }
        Debug.Log("====> PoolManager.Spawn此处修改了垃圾的大小");
    }

    public GameObject Spawn(string poolName)
    {
        
        ObjectPool pool = GetObjectPool(poolName);
        if (pool == null)
        { return null; }
        
        // Null means every listed clone is active, so maximumInstances acts as a cap.
        GameObject nextObject = pool.GetNextObject();

        if (nextObject == null)
        {
            Debug.LogError("Scene contains maximum number of instances.");
            return null;
        }


        nextObject.SetActive(true);
        // Axe clones are removed from the pool's list, so they are not handed out again even after
        // deactivation until returnObjectToPool adds them back. The check reads the clone's name,
        // which Instantiate derives from the prefab name.
        if (nextObject.name.Contains("Axe"))
        {
            pool.removeFromPool(nextObject);
        }

        // Piece clones are tracked in activeList until Despawn removes them, and get a random
        // ninja color on every spawn.
        if (poolName == "Piece")
        {
            activeList.Add(nextObject.transform);
            nextObject.GetComponent<SpriteRenderer>().color = GameManager.Instance.getRandomNinjaColor();
        }

        return nextObject;
    }

    /// <summary>
    /// The axe is added back to its pool's list and reparented under the pool holder before Despawn
    /// deactivates it by tag; the pool name must exist.
    /// </summary>
    public void returnObjectToPool(string poolName, GameObject returningObject)
    {
        ObjectPool pool = GetObjectPool(poolName);
        pool.returnToPool(returningObject);
        Despawn(returningObject);
    }

    public GameObject Spawn(string poolName, Vector3 position, Quaternion rotation)
    {
        GameObject nextObject = Spawn(poolName);
        // Pieces are set to scale 3 on this path, while the plain Spawn(poolName) overload leaves
        // their scale unchanged.
        if(nextObject != null && poolName.Equals("Piece")){nextObject.transform.localScale = new Vector3(3f,3f,3f); }

        if (nextObject != null)
        {
            nextObject.transform.position = position;
            nextObject.transform.rotation = rotation;

            return nextObject;
        }

        return null;
    }

    public GameObject Spawn(string poolName, Vector3 minVector, Vector3 maxVector, Quaternion rotation)
    {

        // Each axis is drawn independently and uniformly between the two corners.
        float x = Random.Range(minVector.x, maxVector.x);
        float y = Random.Range(minVector.y, maxVector.y);
        float z = Random.Range(minVector.z, maxVector.z);
        Vector3 randomVector = new Vector3(x, y, z);
        return Spawn(poolName, randomVector, rotation);
    }

    public void Despawn(GameObject obj)
    {
        // The action depends on tag: pieces leave activeList and deactivate, axes deactivate, and
        // objects with any other tag are left untouched.
        if (obj.tag == "Piece")
        {
            activeList.Remove(obj.transform);
            obj.SetActive(false);



        }
        else if (obj.tag == "Ninja")
        {
            // Toggling off then on keeps the ninja active but makes Unity call OnDisable and
            // OnEnable on its components, so their reset code runs again.
            obj.SetActive(false);
            obj.SetActive(true);
        }
        else if (obj.tag == "Axe")
        {
            obj.SetActive(false);
        }
    }

    public void Despawn(GameObject obj, float delay)
    {
        StartCoroutine(DespawnAfterDelay(obj, delay));
    }

    private IEnumerator DespawnAfterDelay(GameObject obj, float delay)
    {
        yield return new WaitForSeconds(delay);
        // Unity objects destroyed during the wait compare equal to null, so they are skipped.
        if (obj != null)
        {
            Despawn(obj);
        }
    }

    private ObjectPool GetObjectPool(string poolName)
    {
        for (int i = 0; i < pools.Count; i++)
        {
            // Ordinal, case-sensitive match: the first pool with that name wins, and an unknown
            // name returns null.
            if (pools[i].PoolName.Equals(poolName))
            {
                return pools[i];
            }
        }

        return null;
    }

    [System.Serializable]
    public class ObjectPool
    {
        public GameObject prefab;
        public int maximumInstances;
        public string poolName;

        /// <summary>
        /// Clones this pool can hand out; axes leave the list while spawned.
        /// </summary>
        List<GameObject> objectList;

        public string PoolName
        {
            get { return poolName; }
            set { poolName = value; }
        }

        public int MaximumInstances
        {
            get { return maximumInstances; }
        }

        public void InitializePool()
        {
            objectList = new List<GameObject>();

            // Clones are created inactive and parented under an empty holder object named after
            // the pool.
            GameObject poolHolder = new GameObject("[" + poolName + "]");
            GameObject clone;

            for (int i = 0; i < maximumInstances; i++)
            {
                clone = GameObject.Instantiate(prefab);
                clone.SetActive(false);
                clone.transform.parent = poolHolder.transform;
                objectList.Add(clone);
            }
        }

        public GameObject GetNextObject()
        {
            for (int i = 0; i < objectList.Count; i++)
            {
                // Picks the first inactive clone in list order; activeInHierarchy also treats a
                // clone as free when its parent is inactive.
                if (!objectList[i].activeInHierarchy)
                {
                    return objectList[i];
                }
            }

            return null;
        }

        public void removeFromPool(GameObject poolObject)
        {
            if (objectList.Contains(poolObject))
            {
                objectList.Remove(poolObject);
            }
        }

        public void returnToPool(GameObject poolObject)
        {
            if (!objectList.Contains(poolObject))
            {
                objectList.Add(poolObject);
            }
            // Reparents under the parent of the list's first entry, which is the pool holder as
            // long as that entry stays there; the list must not be empty, and duplicates are never
            // added.
            poolObject.transform.parent = objectList[0].transform.parent;
        }
    }
}
