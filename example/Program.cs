// The start: plays the engine's part for the stand-in, builds the scene and runs its frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using FluffyUnderware.Curvy;
using UnityEngine;

public static class Program
{
    // From an empty scene: a straight corridor along +z from -10 to 100, 10 wide, walls tagged "track" on layer 3.
    public static center_test Build()
    {
        Engine.scene.Clear();
        Wall(-6, 45, 2, 114);
        Wall(6, 45, 2, 114);
        Wall(0, -11, 10, 2);
        Wall(0, 101, 10, 2);
        CurvySpline track_line = new GameObject("track_line").AddComponent<CurvySpline>();
        track_line.points = new Vector3[] { new Vector3(0, 0, 0), new Vector3(0, 0, 100) };
        GameObject prefab = new GameObject("car", false);
        prefab.AddComponent<NeuralNetwork>();
        prefab.AddComponent<nearest>();
        Race_Car_center car = prefab.AddComponent<Race_Car_center>();
        car.speed = 1;
        car.rotation = 10;
        prefab.AddComponent<Collider>().size = new Vector3(1, 1, 1);
        center_test center = new GameObject("control_center").AddComponent<center_test>();
        center.prefab = prefab;
        center.birth = new GameObject("birth");
        center.birth.transform.position = new Vector3(1, 0, 0);
        center.track_line = track_line;
        center.prefabs = new List<GameObject>();
        return center;
    }

    static void Wall(float x, float z, float width, float length)
    {
        GameObject wall = new GameObject("wall") { tag = "track", layer = 3 };
        wall.transform.position = new Vector3(x, 0, z);
        wall.AddComponent<Collider>().size = new Vector3(width, 2, length);
    }

    // Runs 50 frames a second for the given number of generations, 3 by default.
    public static void Main(string[] args)
    {
        int generations = args.Length > 0 ? int.Parse(args[0]) : 3;
        center_test center = Build();
        for (int generation = 1; generation <= generations;)
        {
            List<GameObject> cars = center.prefabs.ToList();
            Engine.Frame();
            if (cars.Count > 0 && center.prefabs[0] != cars[0])
            {
                float best = cars.Max(c => c.GetComponent<Race_Car_center>().my_car.distance);
                Console.WriteLine($"generation {generation++}: best distance {best}");
            }
            Thread.Sleep(20);
        }
    }
}
