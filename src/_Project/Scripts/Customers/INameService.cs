/// <summary>
/// Generates names by sex and reserves or releases names.
/// </summary>
public interface INameService : IService
{
    string GenerateName(CustomerSex sex);
    void ReserveName(string name);
    void UnreserveName(string name);
}
