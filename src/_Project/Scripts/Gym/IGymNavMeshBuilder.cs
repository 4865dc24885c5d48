/// <summary>
/// Updates the gym navigation mesh, optionally as an asynchronous update.
/// </summary>
public interface IGymNavMeshBuilder : IService
{
    void UpdateNavMesh(bool asyncUpdate = false);
}
