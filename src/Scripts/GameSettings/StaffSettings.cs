/*
 * Staff prefabs and body materials split by sex, a dice-notation string for contract extension
 * rolls, and personal trainer bonus amounts.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Staff", menuName = "Settings/Staff")]
public class StaffSettings : GymWorld.Settings
{
    public GameObject[] StaffMembersPrefabs;
    public Material[] MaleStaffMembersBodyMaterial;
    public Material[] FemaleStaffMembersBodyMaterial;
    /// <summary>
    /// Standard dice notation; "2d20" reads as two twenty-sided dice.
    /// </summary>
    public string ContractExtensionDiceRoll = "2d20";

    [Header("PersonalTrainerBonuses")] 
    public int PersonalTrainerBonusIntense = 5;
    public int PersonalTrainerBonusHarsh = 10;
}
