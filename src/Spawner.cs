/*
 * Spawns one enemy immediately and then one every spawnRate seconds, at a random x just below the
 * bottom of the view, until StopSpawn is called. RemoveAllEnemies clears the field between rounds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Spawner : MonoBehaviour
{


    static Spawner _instance;
    public static Spawner instance{
	get{ 
        if (_instance == null) {
                _instance = FindObjectOfType<Spawner>();
            }
        return _instance;
		}
	}
	

    public float spawnRate = 1.0f;

    WaitForSeconds spawnInterval;
    Coroutine spawnRoutine;
    public GameObject Enemy;

    void SpawnEnemy()
    {
        // Depth 20 fixes the plane whose corners bound the random x. The enemy is placed 1 unit
        // below the bottom edge, at z 0.
        Vector3 upperCorner = Camera.main.ViewportToWorldPoint(new Vector3(1,1,20));
        Vector3 bottomCorner = Camera.main.ViewportToWorldPoint(new Vector3(0,0,20));

        float randomX = Random.Range(bottomCorner.x, upperCorner.x);
        float randomY = Random.Range(bottomCorner.y, upperCorner.y);
        Vector3 position = new Vector3(randomX,bottomCorner.y - 1.0f,0);
        Instantiate(Enemy, position, Quaternion.identity);

    }

    public void StartSpawn()
    {
        // Built once per start and reused on every pass of the loop, so a change to spawnRate
        // takes effect on the next StartSpawn.
        spawnInterval = new WaitForSeconds(spawnRate);
        spawnRoutine = StartCoroutine(RepeatedSpawn());

    }


    public void StopSpawn()
    {
        if(spawnRoutine != null)
        {
            StopCoroutine(spawnRoutine);
        }

    }

    public void RemoveAllEnemies()
    {
        // Finds only active objects tagged "Enemy", and each one is destroyed at the end of the
        // frame.
        GameObject[] enemiesToDestroy = GameObject.FindGameObjectsWithTag("Enemy");
        foreach(GameObject enemy in enemiesToDestroy)
        {
            Destroy(enemy);
        }


    }

    IEnumerator RepeatedSpawn()
    {
        for(;;)
        {
            SpawnEnemy();
            yield return spawnInterval;
        }

    } 
}
