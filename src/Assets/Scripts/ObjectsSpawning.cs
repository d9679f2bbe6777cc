using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectsSpawning : MonoBehaviour
{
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

    IEnumerator SpawnCycle()
    {
        while(true)
        {
            float time = Random.Range(0.3f, 2.5f);
            yield return new WaitForSeconds(time);
            SpawnObject();
        }
    }

    void SpawnObject()
    {
        int ido = Random.Range(-1, 8);
        if(ido == 0)
        {
            int ido_2 = Random.Range(0, upObjects.Length);
            GameObject newObject = Instantiate(upObjects[ido_2]);
            newObject.transform.position = upObjectPos.position;
            newObject.GetComponent<IngameObject>().StartObject();
        }

        if(ido == 1)
        {
            int ido_2 = Random.Range(0, downObjects.Length);
            GameObject newObject = Instantiate(downObjects[ido_2]);
            newObject.transform.position = downObjectPos.position;
            newObject.GetComponent<IngameObject>().StartObject();
        }

        if (ido == 2)
        {
            int ido_2 = Random.Range(0, downObjects.Length);
            GameObject newObject = Instantiate(downObjects[ido_2]);
            newObject.transform.position = downObjectPos.position;
            newObject.GetComponent<IngameObject>().StartObject();
        }

        if(ido == 3)
        {
            int ido_2 = Random.Range(0, middleObjects.Length);
            GameObject newObject = Instantiate(middleObjects[ido_2]);
            newObject.transform.position = middleObjectPos.position;
            newObject.GetComponent<IngameObject>().StartObject();
        }

        if (ido == 5)
        {
            int ido_2 = Random.Range(0, middleObjects.Length);
            GameObject newObject = Instantiate(middleObjects[ido_2]);
            newObject.transform.position = middleObjectPos.position;
            newObject.GetComponent<IngameObject>().StartObject();
        }

        if (ido == 7)
        {
            int ido_2 = Random.Range(0, upObjects.Length);
            GameObject newObject = Instantiate(upObjects[ido_2]);
            newObject.transform.position = upObjectPos.position;
            newObject.GetComponent<IngameObject>().StartObject();
        }

        if (ido == 8)
        {
            int ido_2 = Random.Range(0, middleObjects.Length);
            GameObject newObject = Instantiate(middleObjects[ido_2]);
            newObject.transform.position = middleObjectPos.position;
            newObject.GetComponent<IngameObject>().StartObject();
        }
    }
}
