/*
 * Keeps one registry that maps each pooled prefab GameObject to the ObjectPool serving it. Pools
 * are found by the "ObjectPool" tag and initialized in Awake or later. Callers pass the reference
 * object to get the next instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectPoolManager : MonoBehaviour {
  public static ObjectPoolManager instance;
  public bool initInAwake = true;
  
  public Dictionary<GameObject, ObjectPool> objectPoolLookup {get; private set;}
  
  void Awake()
  {
    if (instance == null)
      instance = this;

    else if (instance != this)
      Destroy(gameObject);

    // The lookup is built before InitPools, which fills it.
    objectPoolLookup = new Dictionary<GameObject, ObjectPool>();
    
    if (initInAwake)
      InitPools();
  }
  
  void InitPools()
  {
    // Every object with this tag needs an ObjectPool component. Two pools with the same
    // pooledObject make Add throw.
    GameObject[] ops = GameObject.FindGameObjectsWithTag("ObjectPool");
    foreach (GameObject pool in ops)
    {
      ObjectPool op = pool.GetComponent<ObjectPool>();
      op.InitPool();
      objectPoolLookup.Add(op.pooledObject, op);
    }
    Debug.Log("Pools Initialized");
  }

  public GameObject GetNextObject(GameObject referenceObject, bool setActive = false)
  {
    ObjectPool objectPool = GetObjectPool(referenceObject);
    if (objectPool == null)
      return null;

    return objectPool.NextPooledObject(setActive);
  }

  /// <summary>
  /// The key must be the exact object registered as some pool's pooledObject. Unknown objects log a
  /// message and yield null, which GetNextObject passes on.
  /// </summary>
  public ObjectPool GetObjectPool(GameObject obj)
  {
    ObjectPool objectPool = null;
    
    if (!objectPoolLookup.TryGetValue(obj, out objectPool))
    {
      Debug.Log("No registered pool for this GameObject");
      return null;
    }
    
    return objectPool;
  }
}
