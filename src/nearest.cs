/*
 * Each frame, stores the car's nearest position on the spline as a TF value in my_car.distance,
 * which center_test compares to pick the best car.
 */
using UnityEngine;
using FluffyUnderware.Curvy;
using FluffyUnderware.DevTools;

public class nearest : MonoBehaviour
{

    public CurvySpline track_line;
    TimeMeasure Timer = new TimeMeasure(30);

    // Update is called once per frame
    void Update()
    {


        Timer.Start();

        float distance = track_line.GetNearestPointTF(transform.position, Space.World);
        
        Timer.Stop();
        GetComponent<Race_Car_center>().my_car.distance = distance;
        
    }
}
