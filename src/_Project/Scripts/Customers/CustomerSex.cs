/// <summary>
/// The two customer sexes, with an extension that returns the other one.
/// </summary>
public enum CustomerSex
{
    Male = 0,
    Female = 1
}

public static class CustomerSexExtensions
{
    public static CustomerSex GetOpposite(this CustomerSex sex)
    {
        return sex == CustomerSex.Male ? CustomerSex.Female : CustomerSex.Male;
    }
}
