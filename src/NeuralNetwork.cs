/*
 * A fixed 5-3-2 feed-forward network in which each neuron holds its own incoming weights and bias.
 * initial() builds the layers, with input neurons set to zero and all other weights and biases
 * drawn between -0.5 and 0.5. forward() copies the inputs into layer 0 and then fills each later
 * layer from the stored values of the layer before it. initial() must run before forward(),
 * because Neural_list is null until then.
 */
using System.Collections.Generic;
using UnityEngine;


public class Neural
{
    /// <summary>
    /// weight[k] multiplies the value of neuron k in the previous layer; input-layer neurons leave
    /// it null.
    /// </summary>
    public float[] weight;
    public float bias;
    public float value;
}

public class NeuralNetwork : MonoBehaviour
{
    private int[] layers = new int[3] { 5, 3, 2 };
    public Neural[][] Neural_list;

    public void Start()
    {


    }

    public void initial()
    {
        List<Neural[]> temp = new List<Neural[]>();

        for (int i = 0; i < layers.Length; i++)
        {


            temp.Add(new Neural[layers[i]]);

        }

        // A jagged array with one row per layer, so Neural_list[1] has 3 entries.
        Neural_list = temp.ToArray();


        // 인풋 계산
        for (int i = 0; i < layers[0]; i++)
        {
            Neural temp2 = new Neural();
            temp2.value = 0;
            Neural_list[0][i] = temp2;
        }

        for (int i = 1; i < layers.Length; i++)
        {
            for (int j = 0; j < layers[i]; j++)
            {
                Neural neural = new Neural();

                neural.bias = UnityEngine.Random.Range(-0.5f, 0.5f);
                neural.weight = new float[layers[i - 1]];

                for (int k = 0; k < layers[i - 1]; k++)
                {
                    neural.weight[k] = UnityEngine.Random.Range(-0.5f, 0.5f);

                }
                Neural_list[i][j] = neural;

            }


        }
    }

    public float[] forward(float[] input)
    {
        // Sized for the two output neurons; any input shorter than 5 throws in the loop below.
        float[] re = new float[2];
        for (int i = 0; i < layers[0]; i++)
        {
            Neural_list[0][i].value = input[i];
        }
        for (int i = 1; i < layers.Length; i++)
        {
            for (int j = 0; j < layers[i]; j++)
            {
                Neural ne = Neural_list[i][j];

                float value = 0;
                for (int k = 0; k < ne.weight.Length; k++)
                {
                    value += ne.weight[k] * Neural_list[i - 1][k].value;


                }
                // The value is stored on the neuron so that the next layer's loop can read it.
                Neural_list[i][j].value = sigmoid(value + ne.bias);


            }
        }

        for (int i = 0; i < layers[layers.Length - 1]; i++)
        {
            re[i] = Neural_list[layers.Length - 1][i].value;
        }


        return re;
    }

    private float sigmoid(float number)
    {

        // A sigmoid shifted down by 0.5, so results fall in (-0.5, 0.5) and 0 maps to 0; for
        // example, 2 gives 0.881 - 0.5 = 0.381.
        return (1 / (1 + Mathf.Exp(-number))) - 0.5f;

    }

}
