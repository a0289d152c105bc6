/*
 * Data for one car: its drive values, its progress along the track and five sensor distances.
 */
using UnityEngine;


public class Race_Car{
    public int speed;
    public int direction;
    public float distance;
    public float[] sensors_data = new float[5];


}
