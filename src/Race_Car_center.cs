/*
 * Drives one car each physics step by feeding five raycast distances through the car's
 * NeuralNetwork. Output 0 turns the car and output 1 moves it forward. The car stops on hitting a
 * "track" trigger or at 15 seconds, and either stop increments center_test.sum once, because
 * stopgame guards both paths.
 */
using System;
using UnityEngine;

public class Race_Car_center : MonoBehaviour
{
    public float speed;
    public Race_Car my_car = new Race_Car();

    public float rotation;
    public bool stopgame;
    public DateTime startTime;

    /// <summary>
    /// Ray angles in radians: ahead, ±45° and ±90°; facing +z, the positive angles point toward +x.
    /// </summary>
    float[] sensors = new float[5] {0, (float)Math.PI / 4, (float)-Math.PI / 4, (float)Math.PI / 2 , (float)-Math.PI / 2 };
    void Start()
    {
        startTime = DateTime.UtcNow;
        stopgame = false;

    }

    void FixedUpdate()
    {
        if (stopgame == false)
        {

            my_car.sensors_data = visual_ray();
            float[] temp = GetComponent<NeuralNetwork>().forward(my_car.sensors_data);
            String m = temp[0].ToString() + " " + temp[1].ToString();
            // temp[0] scales the turn; with temp[0] = 0.2 and rotation = 10, the car yaws 2
            // degrees this step.
            transform.Rotate(0, temp[0] * (rotation), 0);
            transform.position += transform.forward * speed * temp[1];
            // Seconds is the 0–59 part of the elapsed span, so this first holds when between 15
            // and 16 seconds have passed.
            if ((DateTime.UtcNow - startTime).Seconds == 15)
            {
                stopgame = true;
                GameObject.Find("control_center").GetComponent<center_test>().sum++;
            }

        }
    }

    void OnTriggerEnter(Collider other)
    {
        // A wall hit stops the car; a car already stopped adds nothing more to sum.
        if (other.tag == "track" && stopgame == false)
        {
            stopgame = true;
            GameObject.Find("control_center").GetComponent<center_test>().sum++;
        }
    }

    public float[] visual_ray()
    {
        LayerMask layerMask = LayerMask.GetMask("car");
        RaycastHit[] hits = new RaycastHit[5];
        float[] distance = new float[5];
        int point = 0;
        foreach (float i in sensors)
        {

            Vector3 m;
            // Rotates forward about y by angle i; with forward (0,0,1) and i = π/2, m becomes
            // (1,0,0).
            m.x = Mathf.Cos(i) * transform.forward.x + Mathf.Sin(i) * transform.forward.z;
            m.y = 0;
            m.z = Mathf.Cos(i) * transform.forward.z - Mathf.Sin(i) * transform.forward.x;
            Debug.DrawRay(transform.position, m * 80, Color.red);
            // Only colliders on the "car" layer are hit; on a miss, hits[point] keeps the default
            // distance of 0.
            Physics.Raycast(transform.position, m, out hits[point], Mathf.Infinity, layerMask);
            distance[point] = hits[point].distance;
            point++;
        }
        return distance; 
    }
}
