public class GymBootstrapper : Bootstrapper
{
    protected override void Awake()
    {
        base.Awake();
    }
}
