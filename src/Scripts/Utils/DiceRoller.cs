using UnityEngine;

public static class DiceRoller
{
    public static int Roll(string diceData)
    {
        var splited = diceData.Split('d');

        int numberOfRolls = int.Parse(splited[0]);
        int maxValue = int.Parse(splited[1]);

        int rolled = 0;
        for (int i = 0; i < numberOfRolls; ++i)
        {
            rolled += Random.Range(1, maxValue + 1);
        }

        return rolled;
    }
}
