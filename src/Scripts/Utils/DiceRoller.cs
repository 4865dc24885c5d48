/*
 * Rolls dice written as "NdM" and returns the sum: "3d6" makes three rolls of 1 to 6, for a total
 * of 3 to 18.
 */
using UnityEngine;

public static class DiceRoller
{
    public static int Roll(string diceData)
    {
        var parts = diceData.Split('d');

        int numberOfRolls = int.Parse(parts[0]);
        int maxValue = int.Parse(parts[1]);

        int rolled = 0;
        for (int i = 0; i < numberOfRolls; ++i)
        {
            rolled += Random.Range(1, maxValue + 1);
        }

        return rolled;
    }
}
