/*
 * Data entity holding a single public Exit flag, false by default.
 */
namespace AI
{
    public class ExitGymEntity : IEntity
    {
        public bool Exit;
    }
}
