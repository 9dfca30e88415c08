/*
 * Spawns a random prefab from enemies at a random point inside the box bounded by the points
 * transforms, once every EnemiesTime seconds of scaled time. Update rebuilds the box each frame
 * and does nothing while timeScale is zero.
 */
using UnityEngine;
using System.Linq;

public class AsteroidSpawner : MonoBehaviour
{
    float minX, maxX, minY, maxY, maxZ, minZ;

    [SerializeField]
    Transform[] points;

    [SerializeField]
    GameObject[] enemies;

    [SerializeField]
    float EnemiesTime;

    float time_for_next_enemy;

    // Start is called before the first frame update
    void Start()
    {
        getLimits();
    }

    void getLimits()
    {
        // Linq Max and Min throw on an empty points array, so at least one point must be assigned.
        maxX = points.Max(point => point.position.x);
        minX = points.Min(point => point.position.x);
        maxY = points.Max(point => point.position.y);
        minY = points.Min(point => point.position.y);
        maxZ = points.Max(point => point.position.z);
        minZ = points.Min(point => point.position.z);
    }

    // Update is called once per frame
    void Update()
    {
        // No actualizar si el juego está pausado
        if (Time.timeScale == 0f)
            return;
            
        getLimits();
        time_for_next_enemy += Time.deltaTime;

        if (time_for_next_enemy >= EnemiesTime)
        {
            // Resetting to zero drops any overshoot: with EnemiesTime 2 and 2.03 accumulated, the
            // next spawn waits another full 2 seconds.
            time_for_next_enemy = 0;
            SpawnEnemy();
        }
    }

    void SpawnEnemy()
    {
        // The int overload of Random.Range excludes its upper bound, so the index stays within 0
        // to Length minus one.
        int EnemyType = Random.Range(0, enemies.Length);
        Vector3 randomPosition = new Vector3(Random.Range(minX, maxX), Random.Range(minY, maxY), Random.Range(minZ, maxZ));

        Instantiate(enemies[EnemyType], randomPosition, Quaternion.identity);
    }
}
