/// <summary>
/// Five staff roles numbered 0 to 4, from Barista to Janitor.
/// </summary>
public enum StaffType
{
    Barista,
    Masseuse,
    PersonalTrainer,
    Receptionist,
    Janitor
}
