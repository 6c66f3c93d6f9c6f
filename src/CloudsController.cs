/*
 * Keeps a moving volume filled with clouds. Each time this object has moved farther than
 * m_spawnRate from the last spawn point, it places one random prefab at a random point inside the
 * middle half of its collider's bounds. It then destroys every spawned cloud farther than
 * m_killDistance from it.
 */
using UnityEngine;
using System.Collections.Generic;

public class CloudsController : MonoBehaviour
{
    //
    // PRIVATE VARIABLES
    //

    [SerializeField]
    GameObject[] m_cloudPrefabs = null;

    [SerializeField]
    float m_spawnRate = 0;

    [SerializeField]
    float m_killDistance = 0;

    Vector3 m_lastSpawnPos;

    List<GameObject> m_spawnedClouds = new List<GameObject>();

    //
    // UNITY CALLBACKS
    //
    void Update()
    {
        // Forces the spawner to stay upright in world space, whatever its parent's rotation.
        transform.up = Vector3.up;

        if (Vector3.Distance(transform.position, m_lastSpawnPos) > m_spawnRate)
        {
            SpawnCloud();
            KillOldClouds();
        }
    }

    //
    // PRIVATE METHODS
    //

    void SpawnCloud()
    {
        int randomCloudIndex = Random.Range(0, m_cloudPrefabs.Length);

        Vector3 spawnPos = collider.bounds.center + new Vector3(
            Random.Range(-collider.bounds.extents.x / 2f, collider.bounds.extents.x / 2f),
            Random.Range(-collider.bounds.extents.y / 2f, collider.bounds.extents.y / 2f),
            Random.Range(-collider.bounds.extents.z / 2f, collider.bounds.extents.z / 2f));

        GameObject cloud = Instantiate(m_cloudPrefabs[randomCloudIndex], spawnPos, Quaternion.identity) as GameObject;

        if (null != cloud)
        {
            m_spawnedClouds.Add(cloud);
            // This is updated only when instantiation succeeds, so a failure retries on the next
            // frame. Before the first spawn the value is the world origin.
            m_lastSpawnPos = transform.position;
        }
        else
            Debug.LogError("Couldn't instantiate cloud");
    }

    void KillOldClouds()
    {
        // The loop walks backwards so that RemoveAt does not shift entries that have not been
        // visited yet.
        for (int i = m_spawnedClouds.Count - 1; i >= 0; i--)
        {
            if (Vector3.Distance(m_spawnedClouds[i].transform.position, transform.position) > m_killDistance)
            {
                Destroy(m_spawnedClouds[i]);
                m_spawnedClouds.RemoveAt(i);
            }
        }
    }
}
