/*
 * Runs generations of number cars. Update calls create() whenever sum equals number. That happens
 * first because Start sets it, and again once every car has reported stopping. The first
 * generation gets random networks. Each later one comes from the car with the largest
 * my_car.distance: all cars are destroyed and respawned, and each new network copies that car's
 * biases and weights, where each value has an 8% chance of extra noise. Setting sum back to 0
 * keeps create() from running again until the new cars report.
 */
using FluffyUnderware.Curvy;
using System.Collections.Generic;
using UnityEngine;


public class center_test : MonoBehaviour
{

    public List<float> distance;
    /// <summary>
    /// This is both the population size and the count of stops that sum must reach.
    /// </summary>
    public int number = 100;
    private int[] layers = new int[3] { 5, 3, 2 };
    public Neural[][][] nerual_list = new Neural[10][][];
    public GameObject prefab;
    public GameObject birth;
    public int sum;
    public float chance;
    public float val;
    public List<GameObject> prefabs;
    public CurvySpline track_line;
    int iteration = 0;

    private void Start()
    {
        sum = number;
    }
    // Update is called once per frame
    void Update()
    {
        if (sum == number)
        {
            create();

        }

    }

    void create()
    {

        if (iteration == 0)
        {
            for (int i = 0; i < number; i++)
            {
                GameObject temp = Instantiate(prefab, birth.transform.position, birth.transform.rotation);
                temp.GetComponent<NeuralNetwork>().initial();
                temp.GetComponent<nearest>().track_line = track_line;
                prefabs.Add(temp);

            }
            iteration++;
            sum = 0;
            return;
        }
        // 다음 리스트 찾기
        Neural[][] tem = prefabs[0].GetComponent<NeuralNetwork>().Neural_list;
        float max = prefabs[0].GetComponent<Race_Car_center>().my_car.distance;

        // The strict < keeps the earlier car on ties; with distances 0.3, 0.7 and 0.7, index 1
        // wins.
        for (int i = 1; i < number; i++)
        {
            if (max < prefabs[i].GetComponent<Race_Car_center>().my_car.distance)
            {
                max = prefabs[i].GetComponent<Race_Car_center>().my_car.distance;
                tem = prefabs[i].GetComponent<NeuralNetwork>().Neural_list;
            }
        }


        // 이전 리스트 정리

        for (int i = 0; i < number; i++)
        {
            Destroy(prefabs[i]);

        }
        prefabs.Clear();


        // 만들고 mutation 시키고 넣기


        for (int i = 0; i < number; i++)
        {
            // initial() gives the new network the same shape as tem, and its random values are
            // then overwritten.
            GameObject temp = Instantiate(prefab, birth.transform.position, birth.transform.rotation);
            // Every gene takes the winner's value; the roughly 8% picked for mutation add noise.
            temp.GetComponent<NeuralNetwork>().initial();
            temp.GetComponent<nearest>().track_line = track_line;
            prefabs.Add(temp);


           


            
            // j starts at 1 because input neurons have no weights or bias to copy.
            for (int j = 1; j < layers.Length; j++)
            {
                for (int k = 0; k < layers[j]; k++)
                {
                    // mutation발생 확률

                    prefabs[i].GetComponent<NeuralNetwork>().Neural_list[j][k].bias = tem[j][k].bias;
                    if (Random.Range(0f, 100f) < 8f)
                    {
                        // Noise is added to the winner's value; for example, a bias of 0.1 with a
                        // draw of 0.3 becomes 0.4.
                        prefabs[i].GetComponent<NeuralNetwork>().Neural_list[j][k].bias = tem[j][k].bias + Random.Range(-0.4f, 0.4f);

                    }



                    // Both networks use the 5-3-2 shape, so this length matches the previous layer
                    // size in the new network.
                    for (int l = 0; l < tem[j][k].weight.Length; l++)
                    {
                        prefabs[i].GetComponent<NeuralNetwork>().Neural_list[j][k].weight[l] = tem[j][k].weight[l];
                        if (UnityEngine.Random.Range(0f, 100f) < 8f)
                        {
                            prefabs[i].GetComponent<NeuralNetwork>().Neural_list[j][k].weight[l] = tem[j][k].weight[l] + Random.Range(-0.4f, 0.4f);

                        }

                    }

                }


            }
        }

        iteration++;
        // Reset so that Update waits until each new car increments sum.
        sum = 0;
    }
}
