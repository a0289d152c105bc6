/*
 * Exercises the car scene of Program.Build through the stub engine by stepping Engine.Frame by
 * hand and checking network output, sensor distances, stop conditions, track position and the
 * change of generation. Build clears Engine.scene, so each test that calls it starts from a fresh
 * corridor. Car and Neurons are shared helpers: a car's Race_Car_center by index, and every neuron
 * after the first layer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The scene is shared engine state: no test runs beside another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    /// <summary>
    /// Maps 0 to 0 and any input into the open range -0.5 to 0.5; the expected outputs below are
    /// built from it.
    /// </summary>
    static float ShiftedSigmoid(double v) => (float)(1 / (1 + Math.Exp(-v)) - 0.5);

    [Fact]
    public void Forward_gives_the_shifted_sigmoid_of_weights_and_biases()
    {
        NeuralNetwork network = new GameObject("network").AddComponent<NeuralNetwork>();
        network.initial();
        Neural[][] n = network.Neural_list;
        for (int j = 0; j < 3; j++)
        {
            n[1][j].weight = new float[] { 0.1f * (j + 1), 0, 0, 0, -0.2f };
            n[1][j].bias = 0.3f;
        }
        n[2][0].weight = new float[] { 1, 0, 0 };
        n[2][0].bias = 0;
        n[2][1].weight = new float[] { 0, 1, -1 };
        n[2][1].bias = 0.5f;

        float[] output = network.forward(new float[] { 2, 9, 9, 9, 1 });

        // With input {2, 9, 9, 9, 1}, hidden neuron j sums 2 × 0.1(j+1) and 1 × -0.2 plus bias
        // 0.3, the 9s meeting zero weights; for j 0 that is 0.2 - 0.2 + 0.3 = 0.3.
        float h0 = ShiftedSigmoid(0.2 - 0.2 + 0.3), h1 = ShiftedSigmoid(0.4 - 0.2 + 0.3), h2 = ShiftedSigmoid(0.6 - 0.2 + 0.3);
        Assert.Equal(ShiftedSigmoid(h0), output[0], 5);
        // Output 1 weights the hidden values by 0, 1 and -1 and adds its bias of 0.5.
        Assert.Equal(ShiftedSigmoid(h1 - h2 + 0.5), output[1], 5);
    }

    // The scene after two frames: the cars are spawned, started and have driven once.
    static center_test Driving()
    {
        center_test center = Program.Build();
        Engine.Frame();
        Engine.Frame();
        return center;
    }

    static Race_Car_center Car(center_test center, int i) => center.prefabs[i].GetComponent<Race_Car_center>();

    static IEnumerable<Neural> Neurons(GameObject car) => car.GetComponent<NeuralNetwork>().Neural_list.Skip(1).SelectMany(layer => layer);

    [Fact]
    public void Car_senses_the_walls_and_drives_by_its_network()
    {
        center_test center = Driving();
        Race_Car_center car = Car(center, 0);
        float root2 = (float)Math.Sqrt(2);
        // Read from the birth point (1,0,0) facing +z: 100 to the end wall's face at z 100, 4 and
        // 6 straight across to the side faces at x 5 and x -5, and 4√2 and 6√2 along the 45°
        // diagonals to the same faces.
        Assert.Equal(new[] { 100, 4 * root2, 6 * root2, 4, 6 }, car.my_car.sensors_data, (a, b) => Math.Abs(a - b) < 1e-3f);
        float[] output = car.GetComponent<NeuralNetwork>().forward(car.my_car.sensors_data);
        // These hold because the car started at angle 0 and z 0 and moved once: the turn is output
        // 0 times rotation 10, the step is output 1 times speed 1 along the turned forward.
        Assert.Equal(output[0] * car.rotation, car.transform.rotation.angle, 4);
        Assert.Equal(output[1] * car.speed * car.transform.forward.z, car.transform.position.z, 4);
    }

    [Fact]
    public void Car_stops_once_on_entering_a_wall_or_after_15_seconds()
    {
        center_test center = Driving();
        Race_Car_center walled = Car(center, 0), timed = Car(center, 1), both = Car(center, 2);
        // z 101 lies inside the far wall, which spans z 100 to 102, and 15.5 s is past the 15 s
        // limit; the third car meets both conditions yet must add only one to sum.
        walled.transform.position = both.transform.position = new Vector3(0, 0, 101);
        timed.startTime = both.startTime = DateTime.UtcNow.AddSeconds(-15.5);
        Engine.Frame();
        Assert.True(walled.stopgame && timed.stopgame);
        Assert.Equal(3, center.sum);
        Vector3[] stopped = { walled.transform.position, timed.transform.position };
        // A further frame must neither count the stopped cars again nor move them.
        Engine.Frame();
        Assert.Equal(3, center.sum);
        Assert.Equal(stopped, new[] { walled.transform.position, timed.transform.position });
    }

    [Fact]
    public void Spare_sensor_sees_layer_3_walls_only()
    {
        Program.Build();
        GameObject other = new GameObject("other layer");
        other.transform.position = new Vector3(20, 0, 60);
        other.AddComponent<Collider>().size = new Vector3(2, 2, 2);
        distance_sensor sensor = new GameObject("sensor").AddComponent<distance_sensor>();
        sensor.transform.position = new Vector3(20, 0, 50);
        // Turned to face -x, the forward ray meets the right wall's outer face at x 7, 13 away;
        // the ray that read 4 above now points +z at the layer 0 box 9 away, and its 0 shows that
        // box is not seen.
        sensor.transform.Rotate(0, -90, 0);
        float[] distance = sensor.visual_ray();
        Assert.Equal(13, distance[0], 4);
        Assert.Equal(0, distance[3]);
    }

    [Fact]
    public void Nearest_writes_the_track_position()
    {
        center_test center = Driving();
        Race_Car_center car = Car(center, 0);
        // Stopped, the car keeps each placed position; the spline runs from z 0 to 100, so z 3
        // gives 0.03 and z 60 gives 0.6 whatever x is.
        car.stopgame = true;
        foreach (Vector3 point in new[] { new Vector3(1, 0, 3), new Vector3(-2, 0, 60) })
        {
            car.transform.position = point;
            Engine.Frame();
            Assert.Equal(point.z / 100, car.my_car.distance, 4);
        }
    }

    [Fact]
    public void Next_generation_mutates_the_farthest_car()
    {
        center_test center = Program.Build();
        Engine.Frame();
        List<GameObject> cars = center.prefabs.ToList();
        Assert.Equal(center.number, cars.Count);
        Assert.All(cars, c => Assert.Equal(center.birth.transform.position, c.transform.position));
        Assert.All(cars, c => Assert.Same(center.track_line, c.GetComponent<nearest>().track_line));
        // Distinct arrays show each clone holds its own network rather than sharing one.
        Assert.Equal(cars.Count, cars.Select(c => c.GetComponent<NeuralNetwork>().Neural_list).Distinct().Count());
        GameObject winner = cars[7];
        foreach (GameObject car in cars)
        {
            foreach (Neural neural in Neurons(car))
            {
                // Every gene of the winner is 10 and of the others -10, so the next generation's
                // genes show whose network they came from.
                neural.bias = car == winner ? 10 : -10;
                Array.Fill(neural.weight, neural.bias);
            }
        }
        // Placed at z 50 and given a frame, the winner records the farthest track position before
        // every car is timed out.
        winner.transform.position = new Vector3(0, 0, 50);
        Engine.Frame();
        cars.ForEach(c => c.GetComponent<Race_Car_center>().startTime = DateTime.UtcNow.AddSeconds(-15.5));
        Engine.Frame();
        Assert.Equal(center.number, center.prefabs.Count);
        Assert.Empty(Engine.scene.Intersect(cars));
        Assert.Empty(center.prefabs.Intersect(cars));
        List<float> genes = center.prefabs.SelectMany(Neurons).SelectMany(n => n.weight.Append(n.bias)).ToList();
        // All genes within 0.4 of 10 come from the winner, and at least one differing from 10
        // shows a mutation.
        Assert.All(genes, g => Assert.True(g >= 9.6f && g < 10.4f, g.ToString()));
        Assert.Contains(genes, g => g != 10);
    }
}
