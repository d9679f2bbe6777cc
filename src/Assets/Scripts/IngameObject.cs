/*
 * Obstacles slide left at their own speed until they pass x = -50 and then destroy themselves; the
 * spawner calls StartObject once after placing each copy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum ObjType
{
    UP,
    MIDDLE,
    DOWN
}

public class IngameObject : MonoBehaviour
{
    public ObjType objType;
    public float speed;

    public void StartObject()
    {
        StartCoroutine(Move());
    }

    IEnumerator Move()
    {
        while (true)
        {
            // A wait this short resumes on the next frame, so each step scales with
            // Time.deltaTime.
            yield return new WaitForSeconds(0.001f);
            transform.position = new Vector3(transform.position.x - speed * Time.deltaTime, transform.position.y, transform.position.z);
            if (transform.position.x <= -50)
            {
                Destroy(this.gameObject);
                break;
            }
        }
    }
}
