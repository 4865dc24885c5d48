/*
 * Checks the service start-up order once the _Gym scene is running. A service registered with the
 * locator and the time service should get Init on the next frame and LateInit on the frame after.
 * It should also receive unscaled ticks for the whole run.
 */
using UnityEngine;
using Xunit;

public class BootstrapTests : GameTest
{
    /// <summary>
    /// Records the frame of each init call and adds up every tick's delta, so one run can check
    /// both the order and the timing.
    /// </summary>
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
        Open(Scenes.First);
        while (Engine.ActiveScene != "_Gym") Engine.Step(0.1f);
        var probe = new Probe();
        Singleton<ServiceLocator>.Instance.RegisterService(probe);
        Service<ITimeService>().RegisterForTick(probe, TimeGroup.Unscaled);
        // Frame at registration; the expected Init and LateInit frames are counted from it.
        int opened = Time.frameCount;

        Engine.Run(1f, 0.1f);

        Assert.NotNull(Service<ICoinsService>());
        Assert.Equal(opened + 1, probe.InitFrame);
        Assert.Equal(opened + 2, probe.LateInitFrame);
        // The deltas from the one-second run add up to about 1; the range absorbs rounding from
        // adding 0.1 repeatedly.
        Assert.InRange(probe.Ticked, 0.99f, 1.01f);
    }
}
