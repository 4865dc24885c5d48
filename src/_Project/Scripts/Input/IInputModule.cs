/*
 * Contracts for input handlers, each with a priority and its game object. They cover click by ray,
 * press and hold, stationary hold, drag, and a two-pointer pinch. Drag reports a minimum distance
 * and the allowed axes. IHoldPointerStationary and IDraggable both extend the hold contract.
 */
using UnityEngine;

public interface IInputModule
{
    InputModulePriority Priority { get; }
    GameObject GetGameObject();
}

public interface IClickable : IInputModule
{
    bool OnClick(Ray ray);
}

public interface IHoldPointerDown : IInputModule
{
    bool OnHoldStarted(Vector2 mousePos);
    bool OnHoldEnded();
}

public interface IHoldPointerStationary : IHoldPointerDown
{
    void OnHoldStationary();
    void OnStationaryToMoving();
}

public interface IDraggable : IHoldPointerDown
{
    void OnHoldMoving(Vector2 mousePos);
    float GetMinDragDistance();
    DragDirections GetDragDirections();
}

public interface IPinchable : IInputModule
{
    void OnPinchBegin(Vector2 mousePos1, Vector2 mousePos2);
    void OnPinchMove(Vector2 mousePos1, Vector2 mousePos2);
    void OnPinchEnd();
}

public struct DragDirections
{
    public bool x;
    public bool y;
    public bool z;
}
