using UnityEngine;
using Xunit;

public class BootstrapTests : GameTest
{
    private class Probe : IService, IInitializable, ILateInitializable, ITickable
    {
        public int InitFrame = -1, LateInitFrame = -1;
        public float Ticked;
        public void Init() => InitFrame = Time.frameCount;
        public void LateInit() => LateInitFrame = Time.frameCount;
        public void Tick(float deltaTime) => Ticked += deltaTime;
    }

    [Fact]
    public void GymSceneBootstrapperInitsThenLateInitsAndTicks()
    {
        Engine.LoadScene("_Gym");
        var probe = new Probe();
        Singleton<ServiceLocator>.Instance.RegisterService(probe);
        Service<ITimeService>().RegisterForTick(probe);

        Engine.Run(1f, 0.1f);

        Assert.Equal(1, probe.InitFrame);
        Assert.Equal(2, probe.LateInitFrame);
        Assert.InRange(probe.Ticked, 0.99f, 1.01f);
    }
}
