/*
 * A staff contract with type, name, value, cost, stars and appearance. It also holds a reactive
 * time left and a cost for each extension length.
 */
using System.Collections.Generic;
using UniRx;

public class StaffContract
{
    public StaffType StaffType;
    public string Name;
    public int Value;
    public CustomerSex Sex;
    public ContractLength ContractLength;
    public ReactiveProperty<double> TimeLeft;
    public int Cost;
    public int StarLevel;
    public CharacterVisualData CharacterVisualData;
    public Dictionary<ContractLength, int> ExtensionCosts;
}
