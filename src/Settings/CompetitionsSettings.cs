/*
 * Competition attempt tunables: first-attempt divider and addition, then gem costs for the second
 * and third attempts.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Competitions", menuName = "Settings/Competitions")]
public class CompetitionsSettings : GymWorld.Settings
{
    public int FirstPlayAttemptDivider = 50;
    public int FirstPlayAttemptAddition = 50;
    public int SecondPlayAttemptGemsCost = 8;
    public int ThirdPlayAttemptGemsCost = 15;
}
