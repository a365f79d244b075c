/*
 * Picks an index at random, with probability proportional to its weight, by building running
 * totals and returning the first total that reaches a random value drawn up to the overall sum.
 */
using UnityEngine;

namespace Turtles
{
    public static class WeighedRandomness
    {
        public static int Get(float[] weights)
        {
            float currentWeight = 0;
            float[] cummulativeWeights = new float[weights.Length];
            for (int i = 0; i < weights.Length; i++)
            {
                currentWeight += weights[i];
                cummulativeWeights[i] = currentWeight;
            }

            float randomValue = UnityEngine.Random.Range(0, currentWeight);
            // Stays -1 only if no total reaches the draw, as with an empty array. Weights {1,3}
            // give totals {1,4}, and a draw of 2.5 returns index 1.
            int output = -1;
            for (int i = 0; i < cummulativeWeights.Length; i++)
            {
                if (randomValue <= cummulativeWeights[i])
                {
                    output = i;
                    break;
                }
            }

            return output;
        }
    }
}
