/*
 * Spawns a random cloud prefab every spawnInterval seconds, starting immediately, at the spawner's
 * x and a random height.
 */
using UnityEngine;

public class CloudSpawner : MonoBehaviour
{
    public GameObject[] cloudPrefabs;
    public float spawnInterval = 3f;
    public float Ysmall;
    public float Ylarge;

    // Start is called before the first frame update
    void Start()
    {
        InvokeRepeating("SpawnCloud", 0f, spawnInterval);
    }

    void SpawnCloud()
    {
        GameObject cloudPrefab = cloudPrefabs[Random.Range(0, cloudPrefabs.Length)];
        // The offset lies between -Ysmall and Ylarge, so Ysmall 1 and Ylarge 2 put clouds from 1
        // below to 2 above the spawner.
        float Yposition = Random.Range(-Ysmall, Ylarge);
        Vector2 spawnPosition = new Vector2(transform.localPosition.x, transform.localPosition.y + Yposition);
        Instantiate(cloudPrefab, spawnPosition, Quaternion.identity);
    }
}
