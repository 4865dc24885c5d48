/*
 * Saved sex, equipment position, time left and appearance of a customer.
 */
using UnityEngine;

public class CustomerPersistData
{
    public CustomerSex Sex;
    public Vector3 EquipmentPosition;
    public float TimeLeft;
    public CharacterVisualData VisualData;
}
