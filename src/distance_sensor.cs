/*
 * Casts the same five horizontal rays as Race_Car_center and returns their hit distances, with 0
 * for a miss. It differs in using layer mask 1 << 3, which is layer index 3, and a range of
 * 100000.
 */
using System;
using UnityEngine;

public class distance_sensor : MonoBehaviour
{
    float[] sensors = new float[5] { 0, (float)Math.PI / 4, (float)-Math.PI / 4, (float)Math.PI / 2, (float)-Math.PI / 2 };

    public float[] visual_ray()
    {
        RaycastHit[] hits = new RaycastHit[5];
        float[] distance = new float[5];
        int point = 0;
        foreach (float i in sensors)
        {
            Vector3 m;
            m.x = Mathf.Cos(i) * transform.forward.x + Mathf.Sin(i) * transform.forward.z;
            m.y = 0;
            m.z = Mathf.Cos(i) * transform.forward.z - Mathf.Sin(i) * transform.forward.x; 
            Debug.DrawRay(transform.position, m * 80, Color.red);
            Physics.Raycast(transform.position, m, out hits[point], 100000,1 << 3);
            distance[point] = hits[point].distance;
            point++;
        }

        return distance;
    }
}
