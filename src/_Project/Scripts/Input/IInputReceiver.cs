/*
 * Service that supplies the camera used for input.
 */
using UnityEngine;

public interface IInputReceiver : IService
{
    Camera GetCamera();
}
