/*
 * Starts the services through the ServiceLocator singleton in a fixed order: register in Awake,
 * initialise in Start, late-initialise one frame after that, and destroy in OnDestroy.
 */
using MEC;
using System.Collections.Generic;
using UnityEngine;

public class Bootstrapper : MonoBehaviour
{
    private TimeService _timeService;


    protected virtual void Awake()
    {
        var serviceLocator = Singleton<ServiceLocator>.Instance;

        // The TimeService is created here so that Update has an instance to tick every frame.
        _timeService = new TimeService();
        serviceLocator.RegisterService(_timeService);
    }

    protected virtual void Start()
    {
        Singleton<ServiceLocator>.Instance.InitServices();

        Timing.RunCoroutine(LateInit());
    }

    private IEnumerator<float> LateInit()
    {
        // The one-frame wait lets every service finish InitServices before LateInitServices runs.
        yield return Timing.WaitForOneFrame;
        Singleton<ServiceLocator>.Instance.LateInitServices();
    }

    private void OnDestroy()
    {
        Singleton<ServiceLocator>.Instance.DestroyServices();
    }

    private void Update()
    {
        _timeService.Tick();
    }
}
