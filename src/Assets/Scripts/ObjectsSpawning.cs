/*
 * Spawns obstacles into three lanes once the round starts: one right away, then one roll every 0.3
 * to 2.5 seconds. Each roll picks a lane or nothing, takes a random prefab from that lane's array,
 * places it at the lane's anchor and starts its IngameObject movement.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectsSpawning : MonoBehaviour
{
    /// <summary>
    /// Found by scene search on each access, so Game can start spawning without holding a
    /// reference.
    /// </summary>
    public static ObjectsSpawning Current { get { return FindObjectOfType<ObjectsSpawning>(); } }

    public Transform upObjectPos;
    public Transform middleObjectPos;
    public Transform downObjectPos;

    public GameObject[] upObjects;
    public GameObject[] middleObjects;
    public GameObject[] downObjects;

    [Header("Settings")]
    public float speed;

    public static void StartSpawning()
    {
        Current.SpawnObject();
        Current.StartCoroutine(Current.SpawnCycle());
    }

    /// <summary>
    /// Loops until this object is destroyed or the scene unloads.
    /// </summary>
    IEnumerator SpawnCycle()
    {
        while(true)
        {
            float time = Random.Range(0.3f, 2.5f);
            yield return new WaitForSeconds(time);
            SpawnObject();
        }
    }

    /// <summary>
    /// Integer Random.Range excludes 8, so place is one of nine values from -1 to 7: 0 and 7 spawn
    /// top, 1 and 2 bottom, 3 and 5 middle, and -1, 4 and 6 spawn nothing, giving each lane two
    /// chances in nine.
    /// </summary>
    void SpawnObject()
    {
        int place = Random.Range(-1, 8);
        if(place == 0)
        {
            // Each lane array must be non-empty and each prefab needs an IngameObject component,
            // or the instantiation and start fail.
            int index = Random.Range(0, upObjects.Length);
            GameObject newObject = Instantiate(upObjects[index]);
            newObject.transform.position = upObjectPos.position;
            newObject.GetComponent<IngameObject>().StartObject();
        }

        if(place == 1)
        {
            int index = Random.Range(0, downObjects.Length);
            GameObject newObject = Instantiate(downObjects[index]);
            newObject.transform.position = downObjectPos.position;
            newObject.GetComponent<IngameObject>().StartObject();
        }

        if (place == 2)
        {
            int index = Random.Range(0, downObjects.Length);
            GameObject newObject = Instantiate(downObjects[index]);
            newObject.transform.position = downObjectPos.position;
            newObject.GetComponent<IngameObject>().StartObject();
        }

        if(place == 3)
        {
            int index = Random.Range(0, middleObjects.Length);
            GameObject newObject = Instantiate(middleObjects[index]);
            newObject.transform.position = middleObjectPos.position;
            newObject.GetComponent<IngameObject>().StartObject();
        }

        if (place == 5)
        {
            int index = Random.Range(0, middleObjects.Length);
            GameObject newObject = Instantiate(middleObjects[index]);
            newObject.transform.position = middleObjectPos.position;
            newObject.GetComponent<IngameObject>().StartObject();
        }

        if (place == 7)
        {
            int index = Random.Range(0, upObjects.Length);
            GameObject newObject = Instantiate(upObjects[index]);
            newObject.transform.position = upObjectPos.position;
            newObject.GetComponent<IngameObject>().StartObject();
        }

        if (place == 8)
        {
            int index = Random.Range(0, middleObjects.Length);
            GameObject newObject = Instantiate(middleObjects[index]);
            newObject.transform.position = middleObjectPos.position;
            newObject.GetComponent<IngameObject>().StartObject();
        }
    }
}
