using System;
using UnityEngine;
using Xunit;

// The scene is shared engine state: no test runs beside another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    static float S(double v) => (float)(1 / (1 + Math.Exp(-v)) - 0.5);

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

        float h0 = S(0.2 - 0.2 + 0.3), h1 = S(0.4 - 0.2 + 0.3), h2 = S(0.6 - 0.2 + 0.3);
        Assert.Equal(S(h0), output[0], 5);
        Assert.Equal(S(h1 - h2 + 0.5), output[1], 5);
    }
}
