using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds poolSize inactive copies of pooledObject and hands out the unused ones.
/// </summary>
public class ObjectPool : MonoBehaviour
{
    public GameObject pooledObject;
    public int poolSize = 10;

    private List<GameObject> m_Pool = new List<GameObject>();

    public void InitPool()
    {
        for (int i = 0; i < poolSize; i++)
        {
            GameObject copy = Instantiate(pooledObject);
            copy.SetActive(false);
            copy.transform.SetParent(transform);
            m_Pool.Add(copy);
        }
    }

    /// <summary>
    /// Returns an inactive copy, switched on when setActive is set, or null when every copy is in use.
    /// </summary>
    public GameObject NextPooledObject(bool setActive)
    {
        foreach (GameObject copy in m_Pool)
        {
            if (!copy.activeSelf)
            {
                if (setActive)
                    copy.SetActive(true);
                return copy;
            }
        }
        return null;
    }
}
